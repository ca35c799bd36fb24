-- Server stand-in seed, customers part: the dashboard tiles and filter modules per role; the
-- statuses, questions, regions and units of the add-customer wizards; a few customers of the
-- sales user and of the administrator (two of them made today, for the date filter; two whose
-- birthday is today and one in three days); the dashboard's reminder reports (the birthdays'
-- one over a date range); spare parts and service kinds. OR IGNORE: other parts may seed the
-- same shared rows.

INSERT OR IGNORE INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('SBE', 'Tile SBE', 'sales', 'Sales', 11), ('SUSPECTPROSPECT', 'Tile status', 'sales', 'Sales', 12),
    ('PENAGIHAN', 'Tile penagihan', 'sales', 'Sales', 13), ('BOOKINGH-1', 'Tile booking', 'sales', 'Sales', 14),
    ('ULANGTAHUN', 'Tile ulang tahun', 'sales', 'Sales', 15), ('PELAPORAN-SPK', 'Tile SPK', 'sales', 'Sales', 16),
    ('SUSPECTPROSPECT', 'Tile status', 'administrator', 'Administrator', 12),
    ('PENGAJUANDISKON', 'Ajukan diskon', 'administrator', 'Administrator', 17),
    ('SHOWPHONEADDRESS', 'Lihat telepon dan alamat', 'administrator', 'Administrator', 18);

INSERT OR IGNORE INTO MasterStatusCust (Kode, Keterangan, NextProses, LinkedCode, Urutan) VALUES
    ('SUSPECT', 'SUSPECT', 'S0002', '1', 1),
    ('PROSPECT', 'PROSPECT', 'S0003', '1', 2),
    ('HOTPROSPECT HIGH', 'HOTPROSPECT HIGH', 'S0004', '1', 3),
    ('HOTPROSPECT MEDIUM', 'HOTPROSPECT MEDIUM', 'S0007', '1', 4),
    ('HOTPROSPECT LOW', 'HOTPROSPECT LOW', 'S0008', '1', 5);

-- Each status starts its own questions (its NextProses): S0002 suspect, S0003 prospect, model
-- and more, then the payment, which branches to S0005 (cash) or S0006 (credit); S0004, S0007,
-- S0008 the hot prospects.
INSERT OR IGNORE INTO MasterPertanyaan (Kode, Keterangan, Type, Proses, GroupPage, Urutan, NextProses) VALUES
    ('S0002_20200330182916', 'Model yang diminati', 'SEARCH', 'S0002', 1, 1, ''),
    ('S0002_01', 'Pekerjaan', 'FREETEXT', 'S0002', 1, 2, ''),
    ('S0002_02', 'Cara Bayar', 'RADIOBUTTON', 'S0002', 2, 1, ''),
    ('S0003_20200205212437', 'Model yang diminati', 'SEARCH', 'S0003', 1, 1, ''),
    ('S0003_01', 'Pekerjaan', 'FREETEXT', 'S0003', 1, 2, ''),
    ('S0003_02', 'Cara Bayar', 'RADIOBUTTON', 'S0003', 2, 1, ''),
    ('S0004_01', 'Rencana SPK', 'FREETEXT', 'S0004', 1, 1, ''),
    ('S0005_01', 'Rencana beli (bulan)', 'FREETEXT', 'S0005', 1, 1, ''),
    ('S0006_01', 'Leasing', 'RADIOBUTTON', 'S0006', 1, 1, ''),
    ('S0007_01', 'Rencana SPK', 'FREETEXT', 'S0007', 1, 1, ''),
    ('S0008_01', 'Rencana SPK', 'FREETEXT', 'S0008', 1, 1, '');

INSERT OR IGNORE INTO DetailPertanyaan (Kode, Keterangan, KodePertanyaan, LoadQuery, NextProses) VALUES
    ('J0002_MODEL', 'SELECT DISTINCT Model AS Kode, Model AS Keterangan FROM MasterUnit', 'S0002_20200330182916', '1', ''),
    ('J0003_MODEL', 'SELECT DISTINCT Model AS Kode, Model AS Keterangan FROM MasterUnit', 'S0003_20200205212437', '1', ''),
    ('J0002_02_1', 'Tunai', 'S0002_02', '0', 'S0005'),
    ('J0002_02_2', 'Kredit', 'S0002_02', '0', 'S0006'),
    ('J0003_02_1', 'Tunai', 'S0003_02', '0', 'S0005'),
    ('J0003_02_2', 'Kredit', 'S0003_02', '0', 'S0006'),
    ('J0006_01_1', 'Adira Finance', 'S0006_01', '0', '');

INSERT OR IGNORE INTO MasterWilayah (Kode, Keterangan, KodeMaster) VALUES
    ('3573', 'KOTA MALANG', '2'), ('3507', 'KAB. MALANG', '2'),
    ('357301', 'KLOJEN', '3573'), ('357302', 'BLIMBING', '3573'), ('350701', 'SINGOSARI', '3507'),
    ('3573011001', 'KAUMAN', '357301'), ('3573011002', 'ORO-ORO DOWO', '357301'),
    ('3573021001', 'POLEHAN', '357302'), ('3507011001', 'ARDIMULYO', '350701');

INSERT OR IGNORE INTO MasterUnit (Model, Type, Warna) VALUES
    ('AVANZA', 'AVANZA 1.3 E MT', 'PUTIH'), ('AVANZA', 'AVANZA 1.3 E MT', 'HITAM'),
    ('AVANZA', 'AVANZA 1.5 G CVT', 'SILVER'), ('INNOVA', 'INNOVA 2.0 G AT', 'HITAM'),
    ('RUSH', 'RUSH 1.5 S AT', 'MERAH');

INSERT OR IGNORE INTO MerekMobil (Kode, Keterangan) VALUES
    ('TOYOTA', 'TOYOTA'), ('HONDA', 'HONDA'), ('SUZUKI', 'SUZUKI');

INSERT OR IGNORE INTO MasterCustomer (Kode, KodeStaff, Nama, Status, TanggalStatus, StatusAwal, NoTelpn, Alamat, Kecamatan, Kota, Propinsi, Kelurahan, demografi, CreateBy, CreateDate, Operator, TglEntry, SudahPengajuanDiskon, BolehPengajuanDiskon, TglLahir) VALUES
    ('CST000001', 'STF003', 'Rina Suspect', 'SUSPECT', '2024-03-01 09:00:00.000', 'SUSPECT', '081234500001', 'Jl. Kawi 10', 'KLOJEN', 'KOTA MALANG', 'JAWA TIMUR', 'KAUMAN', 'FIRST', 'sales', '2024-03-01 09:00:00.000', 'sales', '2024-03-01 09:00:00.000', '0', '0', date('now', 'localtime', '+3 days', '-40 years')),
    ('CST000002', 'STF003', 'Joko Suspect', 'SUSPECT', '2024-03-05 10:00:00.000', 'SUSPECT', '081234500002', 'Jl. Ijen 20', 'KLOJEN', 'KOTA MALANG', 'JAWA TIMUR', 'ORO-ORO DOWO', 'FIRST', 'sales', '2024-03-05 10:00:00.000', 'sales', '2024-03-05 10:00:00.000', '0', '0', ''),
    ('CST000003', 'STF003', 'Dewi Prospect', 'PROSPECT', '2024-04-02 11:00:00.000', 'SUSPECT', '081234500003', 'Jl. Borobudur 3', 'BLIMBING', 'KOTA MALANG', 'JAWA TIMUR', 'POLEHAN', 'ADD', 'sales', '2024-02-01 08:00:00.000', 'sales', '2024-04-02 11:00:00.000', '0', '0', date('now', 'localtime', '-28 years')),
    ('CST000004', 'STF003', 'Agus Hotprospect', 'HOTPROSPECT HIGH', strftime('%Y-%m-%d %H:%M:%f','now','localtime'), 'PROSPECT', '081234500004', 'Jl. Tumapel 4', 'SINGOSARI', 'KAB. MALANG', 'JAWA TIMUR', 'ARDIMULYO', 'FIRST', 'sales', strftime('%Y-%m-%d %H:%M:%f','now','localtime'), 'sales', '2024-01-10 08:00:00.000', '0', '1', ''),
    ('CST000005', 'STF001', 'Hendra Admin', 'PROSPECT', strftime('%Y-%m-%d %H:%M:%f','now','localtime'), 'PROSPECT', '081234500005', 'Jl. Merdeka 5', 'KLOJEN', 'KOTA MALANG', 'JAWA TIMUR', 'KAUMAN', 'FIRST', 'admin', strftime('%Y-%m-%d %H:%M:%f','now','localtime'), 'admin', strftime('%Y-%m-%d %H:%M:%f','now','localtime'), '0', '1', date('now', 'localtime', '-32 years'));

INSERT OR IGNORE INTO MasterReport (Kode, Keterangan, QueryReport, Type, Urutan, Jabatan, GroupReport, useRangeDate) VALUES
    ('RPT-SBE', 'Reminder SBE', 'remindersbe', 'PAGE', 1, '%', 'REMINDER', ''),
    ('RPT-BOOKINGH1', 'Booking Konfirmasi H-1', 'bookingkonfirmasih1', 'REMINDER', 2, '%', 'REMINDER', ''),
    ('RPT-ULTAH', 'Reminder Ultah', 'reminderultah', 'REMINDER', 3, '%', 'REMINDER', '1'),
    ('RPT-SPK', 'Report Pelaporan SPK', 'pelaporanspk', 'REMINDER', 4, '%', 'REMINDER', '');

-- The SBE reminder grid offers six months of range.
INSERT OR IGNORE INTO ReportAction (KodeReport, IsMaster, Kode, Keterangan, KodeLinked, Type, Data, IsSetting) VALUES
    ('RPT-SBE', '1', 'SBE-RANGE', 'Range bulan', 'RPT-SBE', 'FILTERDATA', '6', '1');

INSERT OR IGNORE INTO JenisSBE (Kode, Keterangan) VALUES
    ('SBE1000', 'SBE 1.000 KM'), ('SBE10000', 'SBE 10.000 KM'), ('SBE20000', 'SBE 20.000 KM');

INSERT OR IGNORE INTO MasterSparepart (Brg, NamaBarang) VALUES
    ('BRG-001', 'Oli Mesin 4L'), ('BRG-002', 'Filter Oli'), ('BRG-003', 'Kampas Rem Depan');
