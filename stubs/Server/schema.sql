-- Server stand-in store: the tables the app's SQL names, with the columns the app reads, and
-- the tables the kode handlers of kodes.sql keep. Made once, on a database with no tables.

-- Staff; the fields of Service/Respons/Sales.cs. UserName compares without case, as on the
-- company's server.
CREATE TABLE MasterStaff (
    KodeStaff TEXT PRIMARY KEY,
    UserName TEXT NOT NULL UNIQUE COLLATE NOCASE,
    Password TEXT NOT NULL,
    NamaLengkap TEXT, Alamat TEXT, Telp TEXT,
    Jabatan TEXT, NamaJabatan TEXT, SubJabatan TEXT,
    kodesales TEXT, kodesupervisior TEXT,
    Agama TEXT, TglLahir TEXT, NIP TEXT, TglMasuk TEXT, TglResign TEXT,
    Aktif INTEGER NOT NULL DEFAULT 1,
    LogedIn INTEGER NOT NULL DEFAULT 0,
    DeviceID TEXT NOT NULL DEFAULT '', DeviceName TEXT NOT NULL DEFAULT '', DeviceOS TEXT NOT NULL DEFAULT '',
    TokenFireBase TEXT NOT NULL DEFAULT '', LastPing TEXT
);

-- Module access (MODULAKSES); Jabatan '%' is every role, NamaJabatan 'ERRMESSAGE' an error text.
CREATE TABLE ModulAkses (
    Kode TEXT NOT NULL, Keterangan TEXT, Jabatan TEXT NOT NULL, NamaJabatan TEXT NOT NULL DEFAULT '',
    Urutan INTEGER NOT NULL DEFAULT 1, Icon TEXT NOT NULL DEFAULT '',
    PRIMARY KEY (Kode, Jabatan)
);

-- Flyout menu per role (PAGEMENU); Kode is the page id of PageUtama.ShowPage, Keterangan its title.
CREATE TABLE MasterMenu (
    Kode TEXT NOT NULL, Keterangan TEXT NOT NULL, Jabatan TEXT NOT NULL, NamaJabatan TEXT NOT NULL DEFAULT '',
    Urutan INTEGER NOT NULL DEFAULT 1, Icon TEXT NOT NULL DEFAULT '',
    PRIMARY KEY (Kode, Jabatan)
);

-- App activity (ACTIVITYCUSTRECORD2), as the app's own ActivitasUser rows.
CREATE TABLE ActivitasUser (
    Kode TEXT NOT NULL, KodeStaff TEXT NOT NULL DEFAULT '', Operator TEXT,
    TglOpen TEXT, TglClose TEXT, TglEntry TEXT, VersiAPPS TEXT, StatusData INTEGER, TglTerima TEXT,
    PRIMARY KEY (KodeStaff, Kode)
);

-- Released app versions (APPSVERSI): Kode the version, Keterangan the download link.
CREATE TABLE AppsVersi (Id INTEGER PRIMARY KEY, Kode TEXT NOT NULL, Keterangan TEXT NOT NULL);

-- Error logs the app uploads (ADDREPORTAPPS).
CREATE TABLE ReportApps (Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeStaff TEXT, VersiAPPS TEXT, Isi TEXT, TglEntry TEXT);

-- Device tokens (db/regFirebaseToken, DATAFCMUSER): the devices each user has signed in on.
CREATE TABLE FcmToken (
    Email TEXT NOT NULL COLLATE NOCASE, DeviceID TEXT NOT NULL COLLATE NOCASE, RegID TEXT,
    DeviceName TEXT, DeviceOS TEXT, TglEntry TEXT, LastPing TEXT,
    PRIMARY KEY (Email, DeviceID)
);

-- Pushes sent through fcm/send.
CREATE TABLE FcmPush (Id INTEGER PRIMARY KEY AUTOINCREMENT, RegID TEXT, Data TEXT, Notification TEXT, TglEntry TEXT);
