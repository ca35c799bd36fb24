-- Discount requests: the sales's customers Pak Hendra (plan SPK on, no request yet), Bu Rina (no
-- plan), Pak Wahyu (a request within the supervisor's limit, discussed) and Bu Sari (a request
-- over it).
-- Unit matching: Avanza stock (one matched, one without RRN, one free) and their SPKs, a Rush
-- SPK with its unit and a Sienta SPK whose only unit has no RRN; the reports that list them.

INSERT OR IGNORE INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('PENGAJUANDISKONBARU', 'Form pengajuan diskon baru', 'sales', 'Sales', 30),
    ('PENGAJUANKESM', 'Ajukan diskon ke SM', 'sales', 'Sales', 31),
    ('PENGAJUANKEKACAB', 'Ajukan diskon ke Kacab', 'sales', 'Sales', 32),
    ('APPROVEPENGAJUANDISKON', 'Approve pengajuan diskon', 'supervisor', 'Supervisor', 30),
    ('UPDATEPENGAJUANDISKON', 'Update pengajuan diskon', 'supervisor', 'Supervisor', 31),
    ('SHOWHISTORYDISKON', 'History diskon', 'supervisor', 'Supervisor', 34),
    ('APPROVEPENGAJUANDISKON', 'Approve pengajuan diskon', 'administrator', 'Administrator', 30),
    ('SPECIALAPPROVEDISC', 'Special approve diskon', 'administrator', 'Administrator', 31),
    ('SHOWHISTORYDISKON', 'History diskon', 'administrator', 'Administrator', 32),
    ('ADDJANJIBAYARMACHING', 'Tambah janji bayar', 'administrator', 'Administrator', 33),
    ('ADDMACHINGUNIT', 'Matching unit', 'administrator', 'Administrator', 34);

INSERT OR IGNORE INTO MasterCustomer (Kode, KodeStaff, Nama, Status, TanggalStatus, StatusAwal, NoTelpn, Alamat, Kecamatan, Kota, Propinsi, Kelurahan, demografi, CreateBy, CreateDate, Operator, TglEntry) VALUES
    ('DK001', 'STF003', 'Pak Hendra', 'HOT', datetime('now', 'localtime', '-3 days'), 'PROSPEK', '081300000001', 'Jl. Tidar 10', 'Sukun', 'KOTA MALANG', 'Jawa Timur', 'Pisang Candi', 'ADD', 'sales', datetime('now', 'localtime', '-20 days'), 'sales', datetime('now', 'localtime', '-3 days')),
    ('DK002', 'STF003', 'Bu Rina', 'WARM', datetime('now', 'localtime', '-5 days'), 'PROSPEK', '081300000002', 'Jl. Dieng 20', 'Klojen', 'KOTA MALANG', 'Jawa Timur', 'Gading Kasri', 'FIRST', 'sales', datetime('now', 'localtime', '-12 days'), 'sales', datetime('now', 'localtime', '-5 days')),
    ('DK003', 'STF003', 'Pak Wahyu', 'HOT', datetime('now', 'localtime', '-1 days'), 'PROSPEK', '081300000003', 'Jl. Kawi 30', 'Klojen', 'KOTA MALANG', 'Jawa Timur', 'Bareng', 'REPLACE', 'sales', datetime('now', 'localtime', '-30 days'), 'sales', datetime('now', 'localtime', '-1 days')),
    ('DK004', 'STF003', 'Bu Sari', 'HOT', datetime('now', 'localtime', '-2 days'), 'PROSPEK', '081300000004', 'Jl. Ijen 40', 'Klojen', 'KOTA MALANG', 'Jawa Timur', 'Oro-oro Dowo', 'ADD', 'sales', datetime('now', 'localtime', '-15 days'), 'sales', datetime('now', 'localtime', '-2 days'));

UPDATE MasterCustomer SET BolehPengajuanDiskon = '1' WHERE Kode IN ('DK001', 'DK003', 'DK004');

INSERT OR IGNORE INTO DetailCustLastUnit (Kode, KodeCust, Model, Keterangan, TahunUnit) VALUES
    ('DK001_1', 'DK001', 'Honda', 'Jazz RS', '2016'),
    ('DK003_1', 'DK003', 'Toyota', 'Avanza G', '2015');

INSERT OR IGNORE INTO MasterLeasing (Kode, Keterangan) VALUES ('ACC', 'Astra Credit Companies'), ('TAF', 'Toyota Astra Finance'), ('BCAF', 'BCA Finance');
INSERT OR IGNORE INTO LimitDiskon (Jabatan, MaxDiskon) VALUES ('supervisor', 5000000), ('administrator', 7500000);

INSERT INTO PengajuanDiskon (KodeCust, KodeStaff, NominalDiskon, NominalTandaJadi, TandaJadiMethod, Keterangan, Wilayah, Bonus, NominalKomisi, KomisiName, TglJanjiBayar, DownPaymentCustomer, Demografi, PaymentMethod, NamaLeasing, TDP, JmlAngsuran, AdaKTP, AdaKK, AdaNPWP, AdaRek, AdaKepemilikanRumah, JadwalSurvey, TglPelunasan, NoSPK, TglEntry) VALUES
    ('DK003', 'STF003', '3000000', '1000000', 'TRANSFER', 'Tukar tambah Avanza lama', 'KOTA MALANG', 'Kaca film', '500000', 'Pak Joko', date('now', 'localtime', '+5 days'), '20', 'REPLACE', 'KREDIT', 'Toyota Astra Finance', '60000000', '4500000', 'ADA', 'ADA', 'ADA', 'TIDAK', 'ADA', date('now', 'localtime', '+2 days'), date('now', 'localtime', '+6 days'), 'SPK-0303', datetime('now', 'localtime', '-1 days')),
    ('DK004', 'STF003', '8000000', '2000000', 'TUNAI', 'Minta diskon besar', 'KAB. MALANG', '', '0', '', date('now', 'localtime', '+4 days'), '30', 'ADD', 'TUNAI', '', '', '', '', '', '', '', '', '', '', 'SPK-0404', datetime('now', 'localtime', '-2 days'));

INSERT INTO DetailPengajuanDiskon (KodeCust, KodeStaff, Pesan, TglEntry) VALUES
    ('DK003', 'STF003', 'Pengajuan diskon Rp 3000000: Tukar tambah Avanza lama', datetime('now', 'localtime', '-1 days')),
    ('DK003', 'STF002', 'Bonus kaca film boleh, komisi dicek dulu', datetime('now', 'localtime', '-20 hours')),
    ('DK004', 'STF003', 'Pengajuan diskon Rp 8000000: Minta diskon besar', datetime('now', 'localtime', '-2 days'));

INSERT INTO HistoryPengajuanDiskon (KodeCust, Aksi, NominalDiskon, NominalKomisi, Bonus, KodeStaff, TglEntry) VALUES
    ('DK003', 'Pengajuan', '3500000', '500000', '', 'STF003', datetime('now', 'localtime', '-2 days')),
    ('DK003', 'Update', '3000000', '500000', 'Kaca film', 'STF003', datetime('now', 'localtime', '-1 days')),
    ('DK004', 'Pengajuan', '8000000', '0', '', 'STF003', datetime('now', 'localtime', '-2 days'));

INSERT OR IGNORE INTO StokUnit (NoRangka, RRN, Katashiki, Suffix, Tahun, Warna, StatusUnit, PosisiUnit, TglWS, NoSPK) VALUES
    ('MHKA1BA1JFK000111', 'RRN0111', 'F653RM-GMDFJ', 'OM', '2024', 'Hitam', 'READY', 'Gudang Malang', date('now', 'localtime', '-40 days'), '00001/01/SPK009'),
    ('MHKA1BA1JFK000222', '', 'F653RM-GMDFJ', 'OM', '2024', 'Putih', 'INTRANSIT', 'Kapal', date('now', 'localtime', '-5 days'), ''),
    ('MHKA1BA1JFK000333', 'RRN0333', 'F653RM-GMDFJ', 'OM', '2024', 'Silver', 'READY', 'Showroom', date('now', 'localtime', '-20 days'), ''),
    ('MHKE8FB3JNK000444', 'RRN0444', 'B401RA-GQVFJ', 'OM', '2024', 'Merah', 'READY', 'Gudang Malang', date('now', 'localtime', '-15 days'), ''),
    ('MHKM1BA3JNK000555', '', 'NSP170R-MWXNJ', 'OM', '2024', 'Abu-abu', 'INTRANSIT', 'Kapal', date('now', 'localtime', '-3 days'), '');

INSERT OR IGNORE INTO MasterSPK (KodeNota, NamaDebitur, NamaSales, JenisPembayaran, Katashiki, TglSPK, TglJanjiBayar, KetJanjiBayar, NoRangka) VALUES
    ('00001/01/SPK001', 'Pak Hendra', 'Budi Sales', 'KREDIT', 'F653RM-GMDFJ', date('now', 'localtime', '-10 days'), '', '', ''),
    ('00001/01/SPK002', 'Bu Rina', 'Budi Sales', 'TUNAI', 'F653RM-GMDFJ', date('now', 'localtime', '-8 days'), date('now', 'localtime', '+7 days'), 'Transfer minggu depan', ''),
    ('00001/01/SPK009', 'Pak Budi', 'Budi Sales', 'TUNAI', 'F653RM-GMDFJ', date('now', 'localtime', '-30 days'), date('now', 'localtime', '+2 days'), 'Lunas', 'MHKA1BA1JFK000111'),
    ('00001/01/SPK003', 'Pak Wahyu', 'Budi Sales', 'KREDIT', 'B401RA-GQVFJ', date('now', 'localtime', '-6 days'), '', '', ''),
    ('00001/01/SPK004', 'Bu Sari', 'Budi Sales', 'TUNAI', 'NSP170R-MWXNJ', date('now', 'localtime', '-4 days'), date('now', 'localtime', '+5 days'), 'DP minggu ini', '');

-- The stock and SPK reports (administrator) whose rows open the unit's and the SPK's matching.
INSERT OR IGNORE INTO MasterReport (Kode, Keterangan, QueryReport, Type, DetailReport, Urutan, useRangeDate, GroupReport, KeteranganGroup, KodeWarna, Jabatan) VALUES
    ('RPT_STOKUNIT', 'Stok Unit', 'stokunit', 'GRID', 'Unit stok dan SPK-nya', 1, '0', 'UN', 'Unit', '#f3e5f5', 'ADMINISTRATOR'),
    ('RPT_SPKUNIT', 'SPK Unit', 'reportfilter#2#REPORTSPKUNIT#NO', 'PAGE', 'SPK dan unit-nya', 2, '0', 'UN', 'Unit', '#f3e5f5', 'ADMINISTRATOR');

INSERT OR IGNORE INTO ReportAction (KodeReport, IsMaster, Kode, Keterangan, KodeLinked, Type, Data, LinkDetail, Urutan, IsSetting, HakAkses) VALUES
    ('RPT_STOKUNIT', '1', 'ACT_STOK_MATCHING', 'Matching', 'RPT_STOKUNIT', 'PAGE', 'detailmachingunit', 'Column1', '1', '0', '%'),
    ('RPT_SPKUNIT', '1', 'RPT_SPKUNIT_HIDESALES', '', 'RPT_SPKUNIT', 'HIDE', 'SALES', '', '1', '1', '%'),
    ('RPT_SPKUNIT', '1', 'RPT_SPKUNIT_HIDEDATE', '', 'RPT_SPKUNIT', 'HIDE', 'RANGEDATE', '', '1', '1', '%'),
    ('RPT_SPKUNIT', '1', 'RPT_SPKUNIT_FILTER', '', 'RPT_SPKUNIT', 'FILTERDATA', 'SEMUA#BELUM_MATCHING#SUDAH_MATCHING', '', '1', '1', '%'),
    ('RPT_SPKUNIT', '1', 'RPT_SPKUNIT_NORMAL', '', 'RPT_SPKUNIT', 'NORMALCOLUMN', 'SPK#Debitur#Sales#Bayar#Katashiki#TglSPK#NoRangka', '', '1', '1', '%'),
    ('RPT_SPKUNIT', '1', 'ACT_SPK_MATCHING', 'Matching', 'RPT_SPKUNIT', 'PAGE', 'pagematchingspk', 'Column1', '1', '0', '%');

-- Twelve past matchings of the matched Avanza, latest the SPK it is on now.
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 12)
INSERT INTO HistoryMatchingUnit (NoRangka, KodeNota, Keterangan, Operator, TglEntry)
SELECT 'MHKA1BA1JFK000111', CASE WHEN i = 12 THEN '00001/01/SPK009' WHEN i % 2 = 1 THEN '00001/01/SPK00' || (i % 7) ELSE '' END,
       CASE WHEN i = 12 THEN 'MATCHING FROM SUGGEST UNIT' WHEN i % 2 = 1 THEN 'MATCHING UNIT' ELSE 'CLEAR MATCHING UNIT' END,
       'admin', datetime('now', 'localtime', '-' || (13 - i) || ' days')
  FROM n;
