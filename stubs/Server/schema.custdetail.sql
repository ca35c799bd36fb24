-- Server stand-in store, customer detail part (issue 5): the customer, its answers, statuses,
-- units, SPKs, plans and billing promises. Shared tables use the column names of the app's own
-- SQL and response classes (Service/Respons/Customer.cs, Respons.Jawaban.cs, Pertanyaan.cs).

-- Customers (PELANGGAN -> Customer; the raw-SQL UPDATEs of the detail pages); NamaSales and UmurCust
-- are worked out by PELANGGAN, BolehPengajuanDiskon follows the plan SPK (CUSTPLANINGSPK).
CREATE TABLE IF NOT EXISTS MasterCustomer (
    Kode TEXT PRIMARY KEY, KodeStaff TEXT, Nama TEXT, Status TEXT, Photo TEXT NOT NULL DEFAULT '',
    TanggalStatus TEXT, TanggalLastFollowUP TEXT, StatusAwal TEXT, NoTelpn TEXT, Alamat TEXT,
    Kecamatan TEXT, Kota TEXT, Propinsi TEXT, Kelurahan TEXT, NotaSPK TEXT NOT NULL DEFAULT '',
    demografi TEXT, CreateBy TEXT, CreateDate TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    Operator TEXT, TglEntry TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    NamaCustAltius TEXT NOT NULL DEFAULT '', SudahPengajuanDiskon TEXT NOT NULL DEFAULT '0',
    BolehPengajuanDiskon TEXT NOT NULL DEFAULT '0'
);

-- A customer's answers: KodeSoal the question (MasterPertanyaan.Kode), Keterangan the answer.
CREATE TABLE IF NOT EXISTS DetailCustomer (
    Kode TEXT PRIMARY KEY, KodeCust TEXT NOT NULL, KodeSoal TEXT NOT NULL, Keterangan TEXT,
    CreateBy TEXT, Operator TEXT,
    CreateDate TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    TglEntry TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime'))
);

-- Follow-up history: every status given to a customer (follow-up, SPK change, suspend/stop).
CREATE TABLE IF NOT EXISTS DetailStatusCust (
    Kode TEXT PRIMARY KEY, KodeCust TEXT NOT NULL, Tgl TEXT, Status TEXT, Keterangan TEXT,
    NextFUSUSPEND TEXT, CreateBy TEXT, Operator TEXT,
    CreateDate TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    TglEntry TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime'))
);

-- Cars the customer owns (LASTUNITCUST; PageEditCustUnit's UPDATE / INSERT).
CREATE TABLE IF NOT EXISTS DetailCustLastUnit (
    Kode TEXT PRIMARY KEY, KodeCust TEXT NOT NULL, Model TEXT, Keterangan TEXT, TahunUnit TEXT,
    CreateBy TEXT, Operator TEXT,
    CreateDate TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    TglEntry TEXT DEFAULT (strftime('%Y-%m-%d %H:%M:%f','now','localtime'))
);

-- Questions and their answers / look-ups (the raw SQL of PageDetailCust.LoadDataSoal,
-- ADDCUSTGETSOAL, ADDCUSTGETJAWABAN). A LoadQuery '1' answer holds look-up SQL in Keterangan.
CREATE TABLE IF NOT EXISTS MasterPertanyaan (
    Kode TEXT PRIMARY KEY, Keterangan TEXT, Type TEXT, Proses TEXT, GroupPage INTEGER, Urutan INTEGER,
    KodeLink TEXT NOT NULL DEFAULT '', NextProses TEXT NOT NULL DEFAULT '', aktif INTEGER NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS DetailPertanyaan (
    Kode TEXT PRIMARY KEY, Keterangan TEXT, KodePertanyaan TEXT, LoadQuery TEXT NOT NULL DEFAULT '0',
    NextProses TEXT NOT NULL DEFAULT '', KodeOtherProses TEXT NOT NULL DEFAULT ''
);

-- The questions (proses S0003) a customer must have answered before taking a status
-- (GETDATABELUMLENGKAP; Status is the follow-up radio's code: SPK, HOTPROSPECTHIGH, …).
CREATE TABLE IF NOT EXISTS SoalWajibStatus (Status TEXT NOT NULL, KodeSoal TEXT NOT NULL, PRIMARY KEY (Status, KodeSoal));

-- Regions (WILAYAH): cities under KodeMaster '2', then kecamatan and kelurahan under their parent.
CREATE TABLE IF NOT EXISTS MasterWilayah (Kode TEXT PRIMARY KEY, Keterangan TEXT, KodeMaster TEXT);

-- Car brands (MEREKMOBIL) and leasing companies (the look-up SQL of a LoadQuery answer).
CREATE TABLE IF NOT EXISTS MerekMobil (Kode TEXT PRIMARY KEY, Keterangan TEXT);
CREATE TABLE IF NOT EXISTS MasterLeasing (Kode TEXT PRIMARY KEY, Keterangan TEXT NOT NULL);

-- SPKs (orders) issued by the dealer; a nota is taken when a customer's NotaSPK names it.
CREATE TABLE IF NOT EXISTS DataSPK (
    KodeNota TEXT PRIMARY KEY, NamaSTNK TEXT, NamaDebitur TEXT, KodeStaff TEXT, NamaUnit TEXT,
    Lunas INTEGER NOT NULL DEFAULT 0
);

-- Plan SPK starts and stops (CUSTPLANINGSPK).
CREATE TABLE IF NOT EXISTS PlanSPK (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeCust TEXT NOT NULL, UserName TEXT, Aksi TEXT NOT NULL,
    Alasan TEXT, TglPlan TEXT, TglEntry TEXT
);

-- Billing promises (CUSTPENAGIHANADD, and the janji bayar of an SPK follow-up): Tgl the next date.
CREATE TABLE IF NOT EXISTS Penagihan (
    Kode INTEGER PRIMARY KEY AUTOINCREMENT, KodeCust TEXT NOT NULL, Status TEXT, Keterangan TEXT, Tgl TEXT,
    CreateBy TEXT, CreateDate TEXT
);
