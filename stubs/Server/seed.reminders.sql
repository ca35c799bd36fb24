-- Reminders seed: the pra-SBE and cleansing reminders and their settings, the SBE
-- page's WhatsApp and Non Booking actions, a few units of the sales user (and one of another
-- sales), their services and numbers, the follow-up and cleansing choices. Sales may give a
-- Non Booking reason (NEWREASON).

INSERT OR IGNORE INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('NEWREASON', 'Alasan non booking', 'sales', 'Sales', 30);

INSERT INTO MasterReport (Kode, Keterangan, QueryReport, Type, DetailReport, Urutan, GroupReport, Jabatan) VALUES
    ('RM-PRASBE', 'Reminder PRA-SBE', 'reminderprasbe', 'PAGE', 'Pra booking servis berkala', 5, 'REMINDER', '%'),
    ('RM-CLEANSING', 'Reminder Cleansing Unit', 'cleansingunit', 'GRID', 'Follow up nomor pemilik unit', 6, 'REMINDER', '%');

INSERT INTO ReportAction (KodeReport, IsMaster, Kode, Keterangan, KodeLinked, Type, Data, LinkDetail, Urutan, IsSetting) VALUES
    ('RPT-SBE', '1', 'RM_SBE_WA', 'WhatsApp', 'RPT-SBE', 'SENDWHATSAPP', '', 'Column1', '2', '1'),
    ('REMINDERSBE', '1', 'RM_NONBOOKING', 'NonBooking', 'REMINDERSBE', 'ACTIONINPUT', 'Alasan#Catatan', 'Column1', '1', '0'),
    ('RM-CLEANSING', '1', 'RM_CLEANSING_FU', 'Cleansing', 'RM-CLEANSING', 'PAGE', 'fucleasingunit', 'Column1', '1', '0'),
    ('TESTDRIVE', '1', 'RM_TESTDRIVE', 'AddTestDrive', 'TESTDRIVE', 'ACTIONINPUT', 'Unit#Tanggal', 'Column1', '1', '0');

-- Due in 5, 10, 45 and 20 days; the last one is another sales' (STF005).
INSERT INTO UnitSBE (NoRangka, NOPOL, NamaCust, NoTelpn, TypeUnit, OdooMeter, KodeStaff, LastSBE, TglSBE) VALUES
    ('MHRM0000000000001', 'N1001RM', 'Rudi Hartono', '081355500001', 'AVANZA 1.3 E MT', '9500', 'STF003', '1000 km saja', date('now', 'localtime', '+10 days')),
    ('MHRM0000000000002', 'N1002RM', 'Sari Wulandari', '081355500002', 'INNOVA 2.0 G AT', '8900', 'STF003', '1000 km saja', date('now', 'localtime', '+45 days')),
    ('MHRM0000000000003', 'N1003RM', 'Tono Prasetyo', '081355500003', 'RUSH 1.5 S AT', '700', 'STF003', 'Belum 1K', date('now', 'localtime', '+5 days')),
    ('MHRM0000000000004', 'N1004RM', 'Umi Kalsum', '081355500004', 'AVANZA 1.5 G CVT', '19000', 'STF005', '10K km saja', date('now', 'localtime', '+20 days'));

INSERT INTO UnitService (NoRangka, Tanggal, Jenis, Kilometer, Bengkel) VALUES
    ('MHRM0000000000001', date('now', 'localtime', '-200 days'), 'SBE 1.000 KM', '1000', 'Malang Kota'),
    ('MHRM0000000000001', date('now', 'localtime', '-90 days'), 'GANTI BAN', '6200', 'Malang Blimbing');

INSERT INTO FollowUpKeterangan (Kode, Keterangan, Urutan) VALUES
    ('FU1', 'Minta dihubungi lagi', 1), ('FU2', 'Masih di luar kota', 2), ('FU3', 'Sedang sibuk', 3);

INSERT INTO CleansingPilihan (Type, Keterangan, Urutan) VALUES
    ('StTelp', 'Tidak Aktif', 1), ('StTelp', 'Tidak Terhubung', 2), ('StTelp', 'Terhubung', 3),
    ('StCust', 'Masih Dipakai', 1), ('StCust', 'Mobil DiJual', 2), ('StCust', 'DiLuar Jangkauan SOLVENO', 3),
    ('StMilik', 'Pemilik', 1), ('StMilik', 'Driver', 2), ('StMilik', 'Saudara', 3);

INSERT INTO UnitKontak (NoRangka, Sumber, KodeCust, Nama, NoTelpn) VALUES
    ('MHRM0000000000001', 'STNK', 'RM-CUST01', 'Rudi Hartono', '081355500001'),
    ('MHRM0000000000001', 'Debitur', 'RM-CUST01', 'Rudi Hartono', '081355500011');
