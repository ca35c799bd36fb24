-- Server stand-in seed, customer detail part: three customers of Nina, the inactive
-- salesperson, entered by the supervisor and now followed up by the sales user (so they stay out
-- of the sales user's own lists): Rina, a hot prospect paying cash, with a photo and a car; Agus,
-- with an SPK on credit; Dewi, with an SPK paid in cash. Their answers, history and units; leasing
-- companies, SPKs, billing promises and the detail's module access. Shared tables take their rows
-- with INSERT OR IGNORE.

INSERT OR IGNORE INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('UPDATEDETAIL', 'Ubah jawaban customer', 'administrator', 'Administrator', 20),
    ('UPDATESPK', 'Ubah / batal SPK', 'administrator', 'Administrator', 21),
    ('UPDATEPHONEADDRESS', 'Ubah telepon dan alamat', 'administrator', 'Administrator', 22),
    ('SETPLANTSPK', 'Plan SPK', 'administrator', 'Administrator', 23),
    ('STOPSUSPEND', 'Suspend / stop follow up', 'administrator', 'Administrator', 24),
    ('UPDATEDETAIL', 'Ubah jawaban customer', 'sales', 'Sales', 20),
    ('UPDATESPK', 'Ubah / batal SPK', 'sales', 'Sales', 21),
    ('UPDATEPHONEADDRESS', 'Ubah telepon dan alamat', 'sales', 'Sales', 22),
    ('SETPLANTSPK', 'Plan SPK', 'sales', 'Sales', 23),
    ('STOPSUSPEND', 'Suspend / stop follow up', 'sales', 'Sales', 24);

INSERT OR IGNORE INTO MasterCustomer (Kode, KodeStaff, Nama, Status, Photo, TanggalStatus, TanggalLastFollowUP, StatusAwal, NoTelpn, Alamat, Kecamatan, Kota, Propinsi, Kelurahan, NotaSPK, demografi, CreateBy, CreateDate, Operator, TglEntry) VALUES
    ('CD001', 'STF004', 'Rina Wijaya', 'HOTPROSPECT HIGH', 'CD001_PROFILE.jpg', '2024-01-10 09:00:00.000', '2024-01-10 09:00:00.000', 'PROSPECT', '081355500001', 'Jl. Bromo 7', 'KLOJEN', 'KOTA MALANG', 'JAWA TIMUR', 'ORO-ORO DOWO', '', 'ADD', 'supervisor', '2024-01-05 10:00:00.000', 'sales', '2024-01-10 09:00:00.000'),
    ('CD002', 'STF004', 'Agus Salim', 'SPK', '', '2024-02-01 11:00:00.000', '2024-02-01 11:00:00.000', 'HOTPROSPECT HIGH', '081355500002', 'Jl. Ijen 20', 'KLOJEN', 'KOTA MALANG', 'JAWA TIMUR', '', '00001/01/000101', 'FIRST', 'supervisor', '2024-01-08 10:00:00.000', 'sales', '2024-02-01 11:00:00.000'),
    ('CD003', 'STF004', 'Dewi Lestari', 'SPK', '', '2024-02-03 10:00:00.000', '2024-02-03 10:00:00.000', 'PROSPECT', '081355500003', 'Jl. Kawi 3', 'KLOJEN', 'KOTA MALANG', 'JAWA TIMUR', '', '00001/01/000303', 'FIRST', 'supervisor', '2024-01-20 10:00:00.000', 'sales', '2024-02-03 10:00:00.000');

-- The questions and answers are the customers part's rows; a look-up of leasing companies is added
-- to its Leasing question.
INSERT OR IGNORE INTO DetailPertanyaan (Kode, Keterangan, KodePertanyaan, LoadQuery, NextProses) VALUES
    ('J0006_01_Q', 'SELECT Kode, Keterangan FROM MasterLeasing WHERE Keterangan <> <petiksatu><petiksatu> ORDER BY Keterangan', 'S0006_01', '1', '');

INSERT OR IGNORE INTO MasterLeasing (Kode, Keterangan) VALUES ('LS01', 'Mandala Finance'), ('LS02', 'Sinar Leasing');

INSERT OR IGNORE INTO SoalWajibStatus (Status, KodeSoal) VALUES ('HOTPROSPECTHIGH', 'S0003_01');

INSERT OR IGNORE INTO DetailCustomer (Kode, KodeCust, KodeSoal, Keterangan, CreateBy, Operator, CreateDate, TglEntry) VALUES
    ('CD001_S0002_01', 'CD001', 'S0002_01', 'Wiraswasta', 'sales', 'sales', '2024-01-05 10:00:00.000', '2024-01-05 10:00:00.000'),
    ('CD001_S0002_02', 'CD001', 'S0002_02', 'Tunai', 'sales', 'sales', '2024-01-05 10:00:00.000', '2024-01-05 10:00:00.000'),
    ('CD002_S0002_01', 'CD002', 'S0002_01', 'Guru', 'sales', 'sales', '2024-01-08 10:00:00.000', '2024-01-08 10:00:00.000'),
    ('CD002_S0002_02', 'CD002', 'S0002_02', 'Kredit', 'sales', 'sales', '2024-01-08 10:00:00.000', '2024-01-08 10:00:00.000'),
    ('CD003_S0002_02', 'CD003', 'S0002_02', 'Tunai', 'sales', 'sales', '2024-01-20 10:00:00.000', '2024-01-20 10:00:00.000');

INSERT OR IGNORE INTO DetailStatusCust (Kode, Tgl, Status, Keterangan, KodeCust, CreateBy, Operator) VALUES
    ('sales_CD001_1', '2024-01-05 10:00:00.000', 'PROSPECT', 'Bertemu di pameran', 'CD001', 'sales', 'sales'),
    ('sales_CD001_2', '2024-01-10 09:00:00.000', 'HOTPROSPECT HIGH', 'Minta simulasi kredit', 'CD001', 'sales', 'sales'),
    ('sales_CD002_1', '2024-02-01 11:00:00.000', 'SPK', 'SPK Toyota Rush', 'CD002', 'sales', 'sales');

INSERT OR IGNORE INTO DetailCustLastUnit (Kode, KodeCust, Model, Keterangan, TahunUnit, CreateBy, Operator) VALUES
    ('CD001_1', 'CD001', 'TOYOTA', 'Avanza G', '2015', 'sales', 'sales');

INSERT OR IGNORE INTO DataSPK (KodeNota, NamaSTNK, NamaDebitur, KodeStaff, NamaUnit, Lunas) VALUES
    ('00001/01/000101', 'Agus Salim', 'Agus Salim', 'STF003', 'Toyota Rush 1.5 S', 0),
    ('00001/01/000202', 'Rina Wijaya', 'Rina Wijaya', 'STF003', 'Toyota Avanza 1.3 G', 0),
    ('00001/01/000303', 'Dewi Lestari', 'Dewi Lestari', 'STF003', 'Toyota Yaris 1.5 G', 1);

INSERT OR IGNORE INTO Penagihan (KodeCust, Status, Keterangan, Tgl, CreateBy, CreateDate) VALUES
    ('CD002', 'SEBAGIAN PEMBAYARAN DP', 'DP pertama', '2024-02-15', 'sales', '2024-02-01 11:30:00.000');
