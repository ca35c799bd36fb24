-- Bookings: the list, the booking form, the detail and its changes.

-- kode: MASTERBOOKINGNEW report
-- p0 KodeStaff, p1 the filter: 0 all, 1 outstanding (not in the workshop yet), 2 expired (an
-- earlier day), 3 today. Sales see their own bookings, supervisors theirs and their sales',
-- administrators all.
SELECT b.Kode, b.NamaBooking, b.TglBooking, b.StatusBooking, b.NOPOL, b.TypeUnit, b.OdooMeter, b.CreateDate, b.CreateBy
  FROM Booking b JOIN MasterStaff s ON s.KodeStaff = b.KodeStaff, MasterStaff me
 WHERE me.KodeStaff = @p0
   AND (me.Jabatan = 'administrator' OR b.KodeStaff = me.KodeStaff OR s.kodesupervisior = me.KodeStaff)
   AND (@p1 = '0' OR @p1 = '1' AND b.StatusBooking NOT IN ('WORKSHOP', 'BATAL')
        OR @p1 = '2' AND date(b.TglBooking) < date('now', 'localtime')
        OR @p1 = '3' AND date(b.TglBooking) = date('now', 'localtime'))
 ORDER BY b.TglBooking DESC;

-- kode: MASTERBOOKING
-- p0 the booking's Kode -> the booking with its creator's name, phone and role.
SELECT b.*, COALESCE(s.NamaLengkap, '') AS NamaStaff, COALESCE(s.Telp, '') AS NoHPStaff, COALESCE(s.Jabatan, '') AS Jabatan
  FROM Booking b LEFT JOIN MasterStaff s ON s.UserName = b.CreateBy WHERE b.Kode = @p0;

-- kode: MRASENT
-- p0 UserName, p1 full name, p2 a booking's Kode or '%' for all.
INSERT OR IGNORE INTO BookingMRA (KodeBooking, UserName, NamaStaff, Status, TglEntry)
SELECT Kode, @p0, @p1, 'SENT', strftime('%Y-%m-%d %H:%M:%f','now','localtime') FROM Booking WHERE Kode LIKE @p2;

-- kode: MRAREAD
INSERT OR IGNORE INTO BookingMRA (KodeBooking, UserName, NamaStaff, Status, TglEntry)
SELECT Kode, @p0, @p1, 'READ', strftime('%Y-%m-%d %H:%M:%f','now','localtime') FROM Booking WHERE Kode LIKE @p2;

-- kode: BOOKINGTYPENEW
-- The form's options: service types (1), SBE variants (2), suggestions (3), branches (4).
SELECT Kode, Keterangan, KodePertanyaan FROM (
    SELECT Kode, Keterangan, KodePertanyaan, Urutan FROM BookingType
    UNION ALL SELECT KodeKategori, NamaCabang, '4', Kode FROM Cabang)
 ORDER BY KodePertanyaan, Urutan;

-- kode: DATACABANG
SELECT Kode, KodeKategori, NamaCabang FROM Cabang ORDER BY Kode;

-- kode: CEKJMLBOOKINGPERJAM
-- p0 'yyyy-MM-dd HH:mm' -> CountData, the open bookings in that hour.
SELECT COUNT(*) AS CountData FROM Booking
 WHERE strftime('%Y-%m-%d %H', TglBooking) = strftime('%Y-%m-%d %H', @p0) AND StatusBooking <> 'BATAL';

-- kode: BOOKINGCEKNOPOL9
-- p0 plate, p1 StatusUnit pattern (NOSHOW or %), p2 the booking's date: the services of the
-- plate's open bookings on that day, and an ADAPKB row when the plate has an open work order.
SELECT 'ADAPKB' AS Kode, 'SERVICE' AS Keterangan, '' AS CreateBy, '' AS NamaStaff, '' AS Jabatan, '' AS TglBooking, Kode AS InfoData
  FROM Pkb WHERE NOPOL = @p0 AND Status = 'OPEN'
UNION ALL
SELECT b.Kode, v.Keterangan, b.CreateBy, COALESCE(s.NamaLengkap, ''), COALESCE(s.Jabatan, ''), b.TglBooking, '(' || b.Kode || ')'
  FROM Booking b JOIN BookingService v ON v.KodeBooking = b.Kode LEFT JOIN MasterStaff s ON s.UserName = b.CreateBy
 WHERE b.NOPOL = @p0 AND b.StatusUnit LIKE @p1 AND b.StatusBooking <> 'BATAL' AND date(b.TglBooking) = date(@p2);

-- kode: BOOKINGADDNEW
-- p0 the Base36 date prefix, p1 the columns, p2 their SQL values, p3 UserName, p4 the services
-- joined by ',', p5 kodesales (p6 repeats the answers, joined by #BTS#). BookingAdd's
-- trigger (schema.bookings.sql) stores the booking; PRABOOKINGADD is the same from a sales user.
INSERT INTO BookingAdd (Prefix, Kolom, Nilai, UserName, Services, KodeSales, Pra) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0);

-- kode: PRABOOKINGADD
INSERT INTO BookingAdd (Prefix, Kolom, Nilai, UserName, Services, KodeSales, Pra) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 1);

-- kode: BOOKINGCEK
-- p0 the booking's Kode -> its services.
SELECT KodeBooking AS Kode, Keterangan, CreateBy, CreateDate FROM BookingService WHERE KodeBooking = @p0 ORDER BY Id;

-- kode: BOOKINGCEKNEW
-- p0 the booking's Kode, p1 its StatusUnit pattern -> its services.
SELECT v.KodeBooking AS Kode, v.Keterangan, v.CreateBy, v.CreateDate
  FROM BookingService v JOIN Booking b ON b.Kode = v.KodeBooking WHERE v.KodeBooking = @p0 AND b.StatusUnit LIKE @p1 ORDER BY v.Id;

-- kode: BOOKINGSTATUS
-- p0 the booking's Kode -> its history.
SELECT KodeBooking AS Kode, Keterangan, CreateBy, CreateDate FROM BookingStatus WHERE KodeBooking = @p0 ORDER BY Id;

-- kode: BOOKINGRESCHADULE
-- p0 Kode, p1 UserName, p2 the new 'yyyy-MM-dd HH:mm:ss', p3 the old one, p4 the note,
-- p5 IsSOLVENO, p6 whether the user holds RESCHADULEBOOKING, p7 the SOLVENO address.
UPDATE Booking SET TglBooking = @p2, IsSOLVENO = @p5, AlamatSOLVENO = CASE WHEN @p5 = '1' THEN replace(@p7, '''''', '''') ELSE '' END,
       StatusBooking = 'RESCHEDULE', StatusUnit = 'NOSHOW', Operator = @p1, TglEntry = strftime('%Y-%m-%d %H:%M:%f','now','localtime')
 WHERE Kode = @p0;
INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT @p0, 'RESCHEDULE ' || @p3 || ' -> ' || @p2 || ' : ' || @p4, @p1, strftime('%Y-%m-%d %H:%M:%S','now','localtime') WHERE changes() > 0;

-- kode: BOOKINGCEKONCHANGENOPOL
-- p0 the old plate, p1 the new one -> the open bookings already holding the new plate (Kode,
-- and the staff who made it as Keterangan).
SELECT b.Kode, COALESCE(s.NamaLengkap, b.CreateBy) AS Keterangan
  FROM Booking b LEFT JOIN MasterStaff s ON s.UserName = b.CreateBy
 WHERE b.NOPOL = @p1 AND b.StatusBooking NOT IN ('BATAL', 'WORKSHOP');

-- kode: BOOKINGEDITNOPOL
-- p0 Kode, p1 UserName, p2 the new plate, p3 the old one, p4 the note.
UPDATE Booking SET NOPOL = @p2, Operator = @p1, TglEntry = strftime('%Y-%m-%d %H:%M:%f','now','localtime') WHERE Kode = @p0;
INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT @p0, 'EDIT NOPOL ' || @p3 || ' -> ' || @p2 || ' : ' || @p4, @p1, strftime('%Y-%m-%d %H:%M:%S','now','localtime') WHERE changes() > 0;

-- kode: BOOKINGEDITKETERANGAN
-- p0 Kode, p1 UserName, p2 unit, p3 note, p4 suggestion (kept when empty); quotes doubled.
UPDATE Booking SET TypeUnit = replace(@p2, '''''', ''''), Keterangan = replace(@p3, '''''', ''''),
       KetSaranBooking = CASE WHEN COALESCE(@p4, '') = '' THEN KetSaranBooking ELSE replace(@p4, '''''', '''') END,
       Operator = @p1, TglEntry = strftime('%Y-%m-%d %H:%M:%f','now','localtime')
 WHERE Kode = @p0;
INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT @p0, 'EDIT BOOKING', @p1, strftime('%Y-%m-%d %H:%M:%S','now','localtime') WHERE changes() > 0;

-- kode: BATALBOOKING
-- p0 Kode, p1 UserName, p2 KodeStaff, p3 full name, p4 the reason.
UPDATE Booking SET StatusBooking = 'BATAL', Operator = @p1, TglEntry = strftime('%Y-%m-%d %H:%M:%f','now','localtime') WHERE Kode = @p0;
INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT @p0, 'BATAL : ' || @p4 || ' (' || @p3 || ')', @p1, strftime('%Y-%m-%d %H:%M:%S','now','localtime') WHERE changes() > 0;

-- kode: EDITCABANGBOOKING
-- p0 UserName, p1 Kode, p2 the branch code (KodeKategori).
UPDATE Booking SET KodeCabang = @p2, Operator = @p0, TglEntry = strftime('%Y-%m-%d %H:%M:%f','now','localtime')
 WHERE Kode = @p1 AND @p2 IN (SELECT KodeKategori FROM Cabang);
INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT @p1, 'PINDAH CABANG ' || NamaCabang, @p0, strftime('%Y-%m-%d %H:%M:%S','now','localtime') FROM Cabang WHERE KodeKategori = @p2 AND changes() > 0;

-- kode: BOOKEDTOALTIUS
-- p0 UserName, p1 full name, p2 Kode, p3 KodeStaff: the booking is entered in the workshop system.
UPDATE Booking SET BookingAltiusBy = @p0, TglAltius = strftime('%Y-%m-%d %H:%M:%S','now','localtime') WHERE Kode = @p2;
INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT @p2, 'BOOKED TO ALTIUS by ' || @p1, @p0, strftime('%Y-%m-%d %H:%M:%S','now','localtime') WHERE changes() > 0;

-- kode: BOOKINGMODIFSERVICE
-- p0 Kode, p1 UserName, p2 the new services joined by ',', p3 the old ones, p4 the note: the
-- user's services of the booking are replaced.
DELETE FROM BookingService WHERE KodeBooking = @p0 AND CreateBy = @p1;
WITH RECURSIVE s(rest, val) AS (SELECT @p2 || ',', NULL UNION ALL
      SELECT substr(rest, instr(rest, ',') + 1), trim(substr(rest, 1, instr(rest, ',') - 1)) FROM s WHERE rest <> '')
INSERT INTO BookingService (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT @p0, val, @p1, strftime('%Y-%m-%d %H:%M:%S','now','localtime') FROM s WHERE val <> '' AND EXISTS (SELECT 1 FROM Booking WHERE Kode = @p0);
INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT @p0, 'MODIF SERVICE ' || @p3 || ' -> ' || @p2 || ' : ' || @p4, @p1, strftime('%Y-%m-%d %H:%M:%S','now','localtime') WHERE changes() > 0;
