-- Reminders: the sold units due for their periodic service (SBE), their service
-- history, the SBE follow-ups, the cancelled pra-bookings and the cleansing follow-ups. The
-- reminder list is MasterReport's rows of GroupReport 'REMINDER'; pra-bookings are Booking's rows
-- of Pra 1; plain follow-ups go to ReportFollowUp.

-- A sold unit: LastSBE its last service as the SBE page sends it ('Belum 1K', '1000 km saja',
-- '10K km saja' … 'Non SBE'), TglSBE (yyyy-MM-dd) when the next one is due, KodeStaff its sales;
-- Dijual 1 once the owner has sold it.
CREATE TABLE IF NOT EXISTS UnitSBE (
    NoRangka TEXT PRIMARY KEY, NOPOL TEXT NOT NULL DEFAULT '', NamaCust TEXT NOT NULL, NoTelpn TEXT NOT NULL DEFAULT '',
    TypeUnit TEXT NOT NULL DEFAULT '', OdooMeter TEXT NOT NULL DEFAULT '', KodeStaff TEXT NOT NULL,
    LastSBE TEXT NOT NULL, TglSBE TEXT NOT NULL, Dijual INTEGER NOT NULL DEFAULT 0
);

-- The workshop's services of a unit (REPORTHISTORYSERVICE).
CREATE TABLE IF NOT EXISTS UnitService (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, NoRangka TEXT NOT NULL, Tanggal TEXT NOT NULL, Jenis TEXT NOT NULL,
    Kilometer TEXT NOT NULL DEFAULT '', Bengkel TEXT NOT NULL DEFAULT ''
);

-- The status choices of an SBE follow-up (FOLLOWUPOPTIONKETERANGAN).
CREATE TABLE IF NOT EXISTS FollowUpKeterangan (Kode TEXT PRIMARY KEY, Keterangan TEXT NOT NULL, Urutan INTEGER NOT NULL DEFAULT 1);

-- What REPORTJUALUNIT receives: IsJual '1' the unit was sold (buyer, phone, address, the car
-- that replaces it), '0' a follow-up (status, interest HOT / MEDIUM / LOW, next call 'yyyy-MM-dd HH:mm:ss').
CREATE TABLE IF NOT EXISTS UnitSBEFollowUp (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, NOPOL TEXT, NoRangka TEXT NOT NULL, Keterangan TEXT, IsJual TEXT NOT NULL,
    Status TEXT, Minat TEXT, TglNextFU TEXT, NamaPembeli TEXT, TelpPembeli TEXT, AlamatPembeli TEXT,
    MerekGanti TEXT, TypeGanti TEXT, UserName TEXT, TglEntry TEXT
);

-- Why a pra-booking was cancelled (BATALPRABOOKING); a reason is required.
CREATE TABLE IF NOT EXISTS PraBookingBatal (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeBooking TEXT NOT NULL, Alasan TEXT NOT NULL CHECK (trim(Alasan) <> ''),
    UserName TEXT, TglEntry TEXT
);

-- The cleansing follow-up's choices by Type: StTelp (the call), StCust (the customer), StMilik
-- (who the number belongs to).
CREATE TABLE IF NOT EXISTS CleansingPilihan (
    Type TEXT NOT NULL, Keterangan TEXT NOT NULL, Urutan INTEGER NOT NULL DEFAULT 1, PRIMARY KEY (Type, Keterangan)
);

-- The numbers known for a unit, by where they came from (Sumber: STNK, Debitur …).
CREATE TABLE IF NOT EXISTS UnitKontak (
    NoRangka TEXT NOT NULL, Sumber TEXT NOT NULL, KodeCust TEXT NOT NULL DEFAULT '', Nama TEXT NOT NULL, NoTelpn TEXT NOT NULL,
    PRIMARY KEY (NoRangka, Sumber)
);

-- What ADDFUCLEANSING receives: the answers' codes (Kolom, ','), their quoted values (Nilai), the
-- checked numbers (CheckList) and the values again joined by #BTS# (Hasil).
CREATE TABLE IF NOT EXISTS FUCleansing (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, NoRangka TEXT NOT NULL, KodeStaff TEXT, Kolom TEXT NOT NULL, Nilai TEXT,
    CheckList TEXT, UserName TEXT, Hasil TEXT NOT NULL, TglEntry TEXT
);

-- Each answer of a cleansing follow-up: Kolom with its value from Hasil.
CREATE VIEW IF NOT EXISTS FUCleansingNilai AS
WITH RECURSIVE s(Id, i, k, v, krest, vrest) AS (
    SELECT Id, 0, NULL, NULL, Kolom || ',', Hasil || '#BTS#' FROM FUCleansing
    UNION ALL SELECT Id, i + 1, substr(krest, 1, instr(krest, ',') - 1), substr(vrest, 1, instr(vrest, '#BTS#') - 1),
                     substr(krest, instr(krest, ',') + 1), substr(vrest, instr(vrest, '#BTS#') + 5)
      FROM s WHERE krest <> '')
SELECT s.Id, f.NoRangka, s.i AS Urutan, s.k AS Kolom, s.v AS Nilai FROM s JOIN FUCleansing f ON f.Id = s.Id WHERE s.i > 0;

-- Test drives asked for from the cleansing follow-up (the TESTDRIVE setting's AddTestDrive).
CREATE TABLE IF NOT EXISTS UnitTestDrive (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, NoRangka TEXT NOT NULL, Unit TEXT, Tanggal TEXT, UserName TEXT, TglEntry TEXT
);
