-- Service bookings: the fields of Service/Respons/Respons.Booking.cs. TglBooking is
-- 'yyyy-MM-dd HH:mm:ss'; StatusUnit NOSHOW until the unit comes, SHOW after; StatusBooking
-- CREATE, RESCHEDULE, WORKSHOP, BATAL …; a Kode holding "00001/01" came from the workshop system.
CREATE TABLE IF NOT EXISTS Booking (
    Kode TEXT PRIMARY KEY, KodeStaff TEXT NOT NULL, NamaBooking TEXT NOT NULL, TglBooking TEXT NOT NULL,
    NOPOL TEXT NOT NULL, NoRangka TEXT NOT NULL DEFAULT '', TypeUnit TEXT NOT NULL DEFAULT '',
    OdooMeter TEXT NOT NULL DEFAULT '', CreateBy TEXT NOT NULL COLLATE NOCASE, CreateDate TEXT NOT NULL,
    Operator TEXT, TglEntry TEXT, StatusBooking TEXT NOT NULL DEFAULT 'CREATE', Keterangan TEXT NOT NULL DEFAULT '',
    NoTelpn TEXT NOT NULL DEFAULT '', StatusUnit TEXT NOT NULL DEFAULT 'NOSHOW', KodeBookingAltius TEXT NOT NULL DEFAULT '',
    FoggingOnly INTEGER NOT NULL DEFAULT 0, IsSOLVENO INTEGER NOT NULL DEFAULT 0, IsFromReminderSBE INTEGER NOT NULL DEFAULT 0,
    BookingAltiusBy TEXT NOT NULL DEFAULT '', TglAltius TEXT, Kota TEXT NOT NULL DEFAULT '', Kecamatan TEXT NOT NULL DEFAULT '',
    AlamatSOLVENO TEXT NOT NULL DEFAULT '', KetSaranBooking TEXT NOT NULL DEFAULT '', KodeCabang TEXT NOT NULL DEFAULT '',
    KodeSales TEXT NOT NULL DEFAULT '', Pra INTEGER NOT NULL DEFAULT 0
);

-- The service types of a booking, one row each (SERVICE, SBE 10K, AUTODETAILING …).
CREATE TABLE IF NOT EXISTS BookingService (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeBooking TEXT NOT NULL, Keterangan TEXT NOT NULL,
    CreateBy TEXT NOT NULL COLLATE NOCASE, CreateDate TEXT NOT NULL
);

-- A booking's history, one row per change.
CREATE TABLE IF NOT EXISTS BookingStatus (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeBooking TEXT NOT NULL, Keterangan TEXT NOT NULL,
    CreateBy TEXT, CreateDate TEXT NOT NULL
);

-- Bookings reported as sent to (MRASENT) and read by (MRAREAD) a user.
CREATE TABLE IF NOT EXISTS BookingMRA (
    KodeBooking TEXT NOT NULL, UserName TEXT NOT NULL COLLATE NOCASE, NamaStaff TEXT, Status TEXT NOT NULL, TglEntry TEXT,
    PRIMARY KEY (KodeBooking, UserName, Status)
);

-- The options of the booking form (BOOKINGTYPENEW): KodePertanyaan 1 service types, 2 SBE
-- variants, 3 suggestions.
CREATE TABLE IF NOT EXISTS BookingType (
    Kode TEXT NOT NULL, Keterangan TEXT NOT NULL, KodePertanyaan TEXT NOT NULL, Urutan INTEGER NOT NULL DEFAULT 1,
    PRIMARY KEY (Kode, KodePertanyaan)
);

-- Branches (DATACABANG; BOOKINGTYPENEW's KodePertanyaan 4): KodeKategori is the branch code a
-- booking keeps in KodeCabang.
CREATE TABLE IF NOT EXISTS Cabang (Kode TEXT PRIMARY KEY, KodeKategori TEXT NOT NULL UNIQUE, NamaCabang TEXT NOT NULL);

-- Open work orders (PKB) of the workshop, by plate.
CREATE TABLE IF NOT EXISTS Pkb (Kode TEXT PRIMARY KEY, NOPOL TEXT NOT NULL, Status TEXT NOT NULL DEFAULT 'OPEN', TglEntry TEXT);

-- What BOOKINGADDNEW and PRABOOKINGADD receive: the Base36 date prefix, the columns (Kolom) and
-- their SQL values (Nilai, quotes doubled, @Kode for the new code); the trigger below stores the
-- booking, its services and its first history row.
CREATE TABLE IF NOT EXISTS BookingAdd (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, Kode TEXT, Prefix TEXT NOT NULL, Kolom TEXT NOT NULL, Nilai TEXT NOT NULL,
    UserName TEXT NOT NULL, Services TEXT NOT NULL, KodeSales TEXT, Pra INTEGER NOT NULL
);

-- Each column of a BookingAdd row with its value, Nilai read one character at a time.
CREATE VIEW IF NOT EXISTS BookingAddNilai AS
WITH RECURSIVE
  c(Id, i, rest, col) AS (SELECT Id, 0, Kolom || ',', NULL FROM BookingAdd UNION ALL
      SELECT Id, i + 1, substr(rest, instr(rest, ',') + 1), trim(substr(rest, 1, instr(rest, ',') - 1)) FROM c WHERE rest <> ''),
  t(Id, p, s, q, cur, i, val) AS (SELECT Id, 1, Nilai || ',', 0, '', 0, NULL FROM BookingAdd UNION ALL
      SELECT Id, p + 1 + (q = 1 AND substr(s, p, 2) = ''''''), s,
             CASE WHEN q = 1 AND substr(s, p, 2) = '''''' THEN 1 WHEN substr(s, p, 1) = '''' THEN 1 - q ELSE q END,
             CASE WHEN q = 0 AND substr(s, p, 1) = ',' THEN '' WHEN q = 1 AND substr(s, p, 2) = '''''' THEN cur || ''''
                  WHEN substr(s, p, 1) = '''' THEN cur ELSE cur || substr(s, p, 1) END,
             i + (q = 0 AND substr(s, p, 1) = ','), CASE WHEN q = 0 AND substr(s, p, 1) = ',' THEN trim(cur) END
        FROM t WHERE p <= length(s))
SELECT c.Id, c.col AS Kolom, t.val AS Nilai FROM c JOIN t ON t.Id = c.Id AND t.i = c.i AND t.val IS NOT NULL WHERE c.i > 0;

-- Services of a BookingAdd row, split at ','.
CREATE VIEW IF NOT EXISTS BookingAddService AS
WITH RECURSIVE s(Id, rest, val) AS (SELECT Id, Services || ',', NULL FROM BookingAdd UNION ALL
      SELECT Id, substr(rest, instr(rest, ',') + 1), trim(substr(rest, 1, instr(rest, ',') - 1)) FROM s WHERE rest <> '')
SELECT Id, val AS Keterangan FROM s WHERE val <> '';

CREATE TRIGGER IF NOT EXISTS BookingAddSimpan AFTER INSERT ON BookingAdd BEGIN
    UPDATE BookingAdd SET Kode = upper(NEW.Prefix) || '-' || printf('%03d', (SELECT COUNT(*) + 1 FROM Booking WHERE Kode LIKE upper(NEW.Prefix) || '-%'))
     WHERE Id = NEW.Id;
    INSERT INTO Booking (Kode, KodeStaff, NamaBooking, NoTelpn, TglBooking, NOPOL, TypeUnit, OdooMeter, Keterangan, KetSaranBooking,
                         CreateBy, CreateDate, Operator, TglEntry, StatusBooking, StatusUnit, FoggingOnly, IsSOLVENO, IsFromReminderSBE,
                         AlamatSOLVENO, Kota, Kecamatan, KodeCabang, KodeSales, Pra)
    SELECT a.Kode, MAX(CASE v.Kolom WHEN 'KodeStaff' THEN v.Nilai END), MAX(CASE v.Kolom WHEN 'NamaBooking' THEN v.Nilai END),
           COALESCE(MAX(CASE v.Kolom WHEN 'NoTelpn' THEN v.Nilai END), ''),
           strftime('%Y-%m-%d %H:%M:%S', MAX(CASE v.Kolom WHEN 'TglBooking' THEN v.Nilai END)),
           MAX(CASE v.Kolom WHEN 'NOPOL' THEN v.Nilai END), COALESCE(MAX(CASE v.Kolom WHEN 'TypeUnit' THEN v.Nilai END), ''),
           COALESCE(MAX(CASE v.Kolom WHEN 'OdooMeter' THEN v.Nilai END), ''), COALESCE(MAX(CASE v.Kolom WHEN 'Keterangan' THEN v.Nilai END), ''),
           COALESCE(MAX(CASE v.Kolom WHEN 'KetSaranBooking' THEN v.Nilai END), ''), a.UserName,
           strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'), MAX(CASE v.Kolom WHEN 'Operator' THEN v.Nilai END),
           strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), COALESCE(MAX(CASE v.Kolom WHEN 'StatusBooking' THEN v.Nilai END), 'CREATE'), 'NOSHOW',
           COALESCE(MAX(CASE v.Kolom WHEN 'FoggingOnly' THEN v.Nilai END), 0), COALESCE(MAX(CASE v.Kolom WHEN 'IsSOLVENO' THEN v.Nilai END), 0),
           COALESCE(MAX(CASE v.Kolom WHEN 'IsFromReminderSBE' THEN v.Nilai END), 0),
           COALESCE(MAX(CASE v.Kolom WHEN 'AlamatSOLVENO' THEN v.Nilai END), ''), COALESCE(MAX(CASE v.Kolom WHEN 'Kota' THEN v.Nilai END), ''),
           COALESCE(MAX(CASE v.Kolom WHEN 'Kecamatan' THEN v.Nilai END), ''), COALESCE(MAX(CASE v.Kolom WHEN 'KodeCabang' THEN v.Nilai END), ''),
           COALESCE(a.KodeSales, ''), a.Pra
      FROM BookingAdd a JOIN BookingAddNilai v ON v.Id = a.Id WHERE a.Id = NEW.Id GROUP BY a.Id;
    INSERT INTO BookingService (KodeBooking, Keterangan, CreateBy, CreateDate)
    SELECT a.Kode, s.Keterangan, a.UserName, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime')
      FROM BookingAdd a JOIN BookingAddService s ON s.Id = a.Id WHERE a.Id = NEW.Id;
    INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
    SELECT Kode, 'CREATE', UserName, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime') FROM BookingAdd WHERE Id = NEW.Id;
END;
