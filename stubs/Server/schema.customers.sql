-- Server stand-in store, customers part: customers (TglLahir the birthday, yyyy-MM-dd) and their
-- answers, status history and owned units (shared with the customer-detail part, so IF NOT
-- EXISTS and the column names of the app's own SQL and of Service/Respons/Customer.cs); the
-- questions of the add-customer wizard; statuses, regions, units; the dashboard's reports and
-- grid settings; call logs and the sparepart SOLVENO forms.

CREATE TABLE IF NOT EXISTS MasterCustomer (
    Kode TEXT PRIMARY KEY, KodeStaff TEXT, Nama TEXT, Status TEXT, Photo TEXT NOT NULL DEFAULT '',
    TanggalStatus TEXT, TanggalLastFollowUP TEXT, StatusAwal TEXT, NoTelpn TEXT, Alamat TEXT,
    Kecamatan TEXT, Kota TEXT, Propinsi TEXT, Kelurahan TEXT, NotaSPK TEXT NOT NULL DEFAULT '',
    demografi TEXT, CreateBy TEXT, CreateDate TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    Operator TEXT, TglEntry TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    NamaCustAltius TEXT NOT NULL DEFAULT '', SudahPengajuanDiskon TEXT NOT NULL DEFAULT '0',
    BolehPengajuanDiskon TEXT NOT NULL DEFAULT '0', TglLahir TEXT NOT NULL DEFAULT ''
);

-- A customer's answers: KodeSoal a question of MasterPertanyaan, Keterangan the answer.
CREATE TABLE IF NOT EXISTS DetailCustomer (
    Kode TEXT PRIMARY KEY, KodeCust TEXT NOT NULL, KodeSoal TEXT NOT NULL, Keterangan TEXT,
    CreateBy TEXT, Operator TEXT,
    CreateDate TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    TglEntry TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime'))
);

-- A customer's status history.
CREATE TABLE IF NOT EXISTS DetailStatusCust (
    Kode TEXT PRIMARY KEY, KodeCust TEXT NOT NULL, Tgl TEXT, Status TEXT, Keterangan TEXT,
    NextFUSUSPEND TEXT, CreateBy TEXT, Operator TEXT,
    CreateDate TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    TglEntry TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime'))
);

-- The cars a customer already owns: Model the brand, Keterangan the car, TahunUnit its year.
CREATE TABLE IF NOT EXISTS DetailCustLastUnit (
    Kode TEXT PRIMARY KEY, KodeCust TEXT NOT NULL, Model TEXT, Keterangan TEXT, TahunUnit TEXT,
    CreateBy TEXT, Operator TEXT,
    CreateDate TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    TglEntry TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime'))
);

-- The profile questions (grouped by Proses and GroupPage) and their answers; LoadQuery '1'
-- marks an answer whose choices come from a look-up (getJawabanQuery2).
CREATE TABLE IF NOT EXISTS MasterPertanyaan (
    Kode TEXT PRIMARY KEY, Keterangan TEXT, Type TEXT, Proses TEXT, GroupPage INTEGER, Urutan INTEGER,
    KodeLink TEXT NOT NULL DEFAULT '', NextProses TEXT NOT NULL DEFAULT '', aktif INTEGER NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS DetailPertanyaan (
    Kode TEXT PRIMARY KEY, Keterangan TEXT, KodePertanyaan TEXT, LoadQuery TEXT NOT NULL DEFAULT '0',
    NextProses TEXT NOT NULL DEFAULT '', KodeOtherProses TEXT NOT NULL DEFAULT ''
);

-- Customer statuses (STATUSCUST): NextProses the first questions, LinkedCode '1' shows demografi.
CREATE TABLE IF NOT EXISTS MasterStatusCust (
    Kode TEXT PRIMARY KEY, Keterangan TEXT, NextProses TEXT, LinkedCode TEXT, Urutan INTEGER
);

-- Regions: cities under KodeMaster '2', then kecamatan under a city, kelurahan under a kecamatan.
CREATE TABLE IF NOT EXISTS MasterWilayah (Kode TEXT PRIMARY KEY, Keterangan TEXT, KodeMaster TEXT);

-- The dealer's units (DATAUNIT, the model look-up) and car brands (MEREKMOBIL).
CREATE TABLE IF NOT EXISTS MasterUnit (Model TEXT NOT NULL, Type TEXT NOT NULL, Warna TEXT NOT NULL, PRIMARY KEY (Model, Type, Warna));
CREATE TABLE IF NOT EXISTS MerekMobil (Kode TEXT PRIMARY KEY, Keterangan TEXT);

-- Reports (the fields of Service/Respons/MasterReport.cs; Jabatan the role, '%' every role)
-- and their grid settings and actions (the fields of ModelUmum, per KodeReport and IsMaster).
CREATE TABLE IF NOT EXISTS MasterReport (
    Kode TEXT PRIMARY KEY, Keterangan TEXT, QueryReport TEXT, Type TEXT, CreateBy TEXT NOT NULL DEFAULT '',
    CreateDate TEXT, Operator TEXT, TglEntry TEXT, Aktif TEXT NOT NULL DEFAULT '1', LinkDetail INTEGER NOT NULL DEFAULT 0,
    DetailReport TEXT NOT NULL DEFAULT '', Urutan INTEGER NOT NULL DEFAULT 1, QueryDetail TEXT NOT NULL DEFAULT '',
    useRangeDate TEXT NOT NULL DEFAULT '', FilterText TEXT NOT NULL DEFAULT '', MessageNotif TEXT NOT NULL DEFAULT '',
    GroupReport TEXT NOT NULL DEFAULT '', KeteranganGroup TEXT NOT NULL DEFAULT '', KodeWarna TEXT NOT NULL DEFAULT '',
    Jabatan TEXT NOT NULL DEFAULT '%'
);
CREATE TABLE IF NOT EXISTS ReportAction (
    KodeReport TEXT NOT NULL, IsMaster TEXT NOT NULL DEFAULT '1', Kode TEXT NOT NULL, Keterangan TEXT,
    KodeLinked TEXT, Type TEXT, Data TEXT, LinkDetail TEXT, Urutan TEXT NOT NULL DEFAULT '1',
    SettingColumn TEXT NOT NULL DEFAULT '', IsSetting TEXT NOT NULL DEFAULT '1', HakAkses TEXT NOT NULL DEFAULT '%',
    PRIMARY KEY (KodeReport, IsMaster, Kode)
);

-- Calls made from the app (ADDLOGCALL): number, the list it came from, Phone or WhatsApp.
CREATE TABLE IF NOT EXISTS LogCall (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, NoTelpn TEXT, Sumber TEXT, Media TEXT, KodeStaff TEXT, TglEntry TEXT
);

-- Service kinds (JENISSBE), spare parts (GETSPAREPARTKSC) and the SOLVENO sparepart forms.
CREATE TABLE IF NOT EXISTS JenisSBE (Kode TEXT PRIMARY KEY, Keterangan TEXT);
CREATE TABLE IF NOT EXISTS MasterSparepart (Brg TEXT PRIMARY KEY, NamaBarang TEXT);
CREATE TABLE IF NOT EXISTS SparepartSOLVENO (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, Staff TEXT, NoPol TEXT, NamaCust TEXT, Alamat TEXT, ModelUnit TEXT,
    JenisService TEXT, Keluhan TEXT, Kilometer TEXT, Payment TEXT, TglEntry TEXT
);
CREATE TABLE IF NOT EXISTS SparepartSOLVENODetail (
    IdSOLVENO INTEGER NOT NULL, Brg TEXT, NamaBarang TEXT, Jml TEXT
);
