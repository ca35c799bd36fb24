-- Reminders: the SBE and pra-SBE reminders, their follow-ups and histories, the
-- cleansing follow-up of a unit. REMINDERLIST and REPORTACTIONDATANEW are kodes.customers.sql's,
-- REPORTFOLLOWUP kodes.reports.sql's. Who sees a unit: its sales, their supervisor, every
-- administrator. Texts the app sends with doubled quotes (StaticItems.CekPetik) are stored with
-- single ones.

-- kode: REMINDERSBENEW report
-- p0 kodesales, p1 KodeStaff, p2 the units' last SBE ('%' all), p3 months -> the unsold units
-- whose next SBE falls due within p3 months. Column1 (NoRangka) is the row's key.
SELECT u.NoRangka, u.NamaCust AS Nama, u.NoTelpn AS NoTelp, u.NOPOL AS Nopol, u.TypeUnit AS Unit, u.TglSBE AS JatuhTempo,
       s.NamaLengkap AS Sales, s.kodesales AS KDSales, u.LastSBE
  FROM UnitSBE u JOIN MasterStaff s ON s.KodeStaff = u.KodeStaff JOIN MasterStaff me ON me.KodeStaff = @p1
 WHERE u.Dijual = 0 AND u.LastSBE LIKE @p2 AND u.TglSBE <= date('now', 'localtime', '+' || CAST(@p3 AS INTEGER) || ' months')
   AND (me.Jabatan = 'administrator' OR s.kodesales = @p0 OR s.kodesupervisior = me.KodeStaff)
 ORDER BY u.TglSBE, u.NoRangka;

-- kode: GETDATACUSTSBE
-- p0 a NoRangka -> the unit and its owner, as a booking to start from.
SELECT NoRangka AS Kode, NamaCust AS NamaBooking, NoTelpn, NOPOL, NoRangka, TypeUnit, OdooMeter, KodeStaff
  FROM UnitSBE WHERE NoRangka = @p0;

-- kode: BOOKINGGETDATA
SELECT NoRangka AS Kode, NamaCust AS NamaBooking, NoTelpn, NOPOL, NoRangka, TypeUnit, OdooMeter, KodeStaff
  FROM UnitSBE WHERE NoRangka = @p0;

-- kode: REPORTHISTORYSERVICE report
-- p0 a NoRangka -> the unit's services, newest first.
SELECT Tanggal, Jenis AS Servis, Kilometer AS KM, Bengkel FROM UnitService WHERE NoRangka = @p0 ORDER BY Tanggal DESC, Id DESC;

-- kode: REPORTHISTORYFOLLOWUPSBE report
-- p0 a NoRangka -> the unit's SBE follow-ups: the plain ones (REPORTFOLLOWUP, Non Booking) and
-- the sold / follow-up ones (REPORTJUALUNIT).
SELECT TglEntry AS Tanggal, Status, Keterangan, UserName AS Oleh FROM ReportFollowUp
 WHERE KodeData = @p0 AND (KodeReport = 'ReportSBE_' || @p0 OR KodeReport = 'REMINDERSBE')
UNION ALL
SELECT TglEntry, CASE IsJual WHEN '1' THEN 'MOBIL DIJUAL ke ' || NamaPembeli ELSE 'FOLLOW UP ' || Status || ' (' || Minat || ') ' || TglNextFU END,
       Keterangan, UserName
  FROM UnitSBEFollowUp WHERE NoRangka = @p0
 ORDER BY 1;

-- kode: FOLLOWUPOPTIONKETERANGAN
SELECT Kode, Keterangan FROM FollowUpKeterangan ORDER BY Urutan;

-- kode: REPORTJUALUNIT
-- p0 NOPOL, p1 NoRangka, p2 the note, p6 the user, p7 IsJual. Sold ('1'): p3 buyer, p4 phone, p5
-- address, p9 make and p10 type of the replacing car; the unit leaves the reminders. Follow-up
-- ('0'): p3 status, p4 interest, p8 the next call.
INSERT INTO UnitSBEFollowUp (NOPOL, NoRangka, Keterangan, IsJual, Status, Minat, TglNextFU, NamaPembeli, TelpPembeli, AlamatPembeli,
                             MerekGanti, TypeGanti, UserName, TglEntry)
VALUES (@p0, @p1, replace(@p2, '''''', ''''), @p7, CASE @p7 WHEN '0' THEN @p3 END, CASE @p7 WHEN '0' THEN @p4 END, NULLIF(@p8, ''),
        CASE @p7 WHEN '1' THEN replace(@p3, '''''', '''') END, CASE @p7 WHEN '1' THEN @p4 END, CASE @p7 WHEN '1' THEN replace(@p5, '''''', '''') END,
        NULLIF(replace(@p9, '''''', ''''), ''), NULLIF(replace(@p10, '''''', ''''), ''), @p6, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));
UPDATE UnitSBE SET Dijual = 1 WHERE NoRangka = @p1 AND @p7 = '1';

-- kode: detailReportAction/RM_NONBOOKING
-- The Non Booking form of an SBE unit: p0 NoRangka, p1 Alasan, p2 Catatan.
INSERT INTO ReportFollowUp (KodeReport, KodeData, Status, Keterangan, UserName, TglEntry)
VALUES ('REMINDERSBE', @p0, 'NON BOOKING ' || @p1, @p2, @username, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));

-- kode: detailReportAction/RM_SBE_WA
-- p0 a NoRangka -> the owner's number (Kode), name (Keterangan) and the message (Data).
SELECT NoTelpn AS Kode, NamaCust AS Keterangan, 'Halo ' || NamaCust || ', ' || NOPOL || ' sudah waktunya servis berkala' AS Data
  FROM UnitSBE WHERE NoRangka = @p0 AND NoTelpn <> '';

-- kode: REMINDERPRASBE report
-- p0 KodeStaff, p1 UserName, p2 the units' last SBE ('%' all), p3 months -> the open pra-bookings
-- of units due within p3 months: a sales user's own, a supervisor's sales', every one for an
-- administrator. Column1 the unit, Column2 the pra-booking.
SELECT u.NoRangka, b.Kode AS KodeBooking, b.NamaBooking AS Nama, b.NoTelpn, b.NOPOL AS Nopol, b.TglBooking,
       COALESCE((SELECT group_concat(Keterangan, ', ') FROM BookingService v WHERE v.KodeBooking = b.Kode), '') AS Servis,
       s.NamaLengkap AS Sales
  FROM Booking b JOIN UnitSBE u ON u.NOPOL = b.NOPOL JOIN MasterStaff s ON s.KodeStaff = b.KodeStaff
       JOIN MasterStaff me ON me.KodeStaff = @p0
 WHERE b.Pra = 1 AND b.StatusBooking <> 'BATAL' AND u.LastSBE LIKE @p2
   AND u.TglSBE <= date('now', 'localtime', '+' || CAST(@p3 AS INTEGER) || ' months')
   AND (me.Jabatan = 'administrator' OR b.CreateBy = @p1 OR s.kodesupervisior = me.KodeStaff)
 ORDER BY b.TglBooking, b.Kode;

-- kode: GETDATACUSTPRASBE
-- p0 a NoRangka -> its newest open pra-booking, with its services (KeteranganType) and note.
SELECT b.Kode, b.KodeStaff, b.NamaBooking, b.TglBooking, b.NOPOL, u.NoRangka, b.TypeUnit, b.OdooMeter, b.NoTelpn, b.KodeCabang,
       b.IsSOLVENO, b.Kota, b.Kecamatan, b.AlamatSOLVENO, b.KetSaranBooking, b.Keterangan AS KeteranganPraSbe,
       COALESCE((SELECT group_concat(Keterangan, ',') FROM BookingService v WHERE v.KodeBooking = b.Kode), '') AS KeteranganType
  FROM Booking b JOIN UnitSBE u ON u.NOPOL = b.NOPOL
 WHERE u.NoRangka = @p0 AND b.Pra = 1 AND b.StatusBooking <> 'BATAL'
 ORDER BY b.TglBooking DESC LIMIT 1;

-- kode: BATALPRABOOKING
-- p0 UserName, p1 the pra-booking, p2 the reason; an empty reason fails PraBookingBatal's check.
INSERT INTO PraBookingBatal (KodeBooking, Alasan, UserName, TglEntry)
SELECT Kode, @p2, @p0, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime') FROM Booking WHERE Kode = @p1 AND Pra = 1;
UPDATE Booking SET StatusBooking = 'BATAL', Operator = @p0, TglEntry = strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')
 WHERE Kode = @p1 AND Pra = 1;
INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT @p1, 'BATAL PRA BOOKING : ' || @p2, @p0, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime') WHERE changes() > 0;

-- kode: getReportList/RM-CLEANSING report
-- The units the staff sees, with the call status of their newest cleansing follow-up.
SELECT u.NoRangka, u.NamaCust AS Nama, u.NoTelpn AS Telp, u.NOPOL AS Nopol, u.TypeUnit AS Unit,
       COALESCE((SELECT x.Nilai FROM FUCleansingNilai x WHERE x.NoRangka = u.NoRangka AND x.Kolom = 'StFUCust' ORDER BY x.Id DESC LIMIT 1), '') AS Cleansing
  FROM UnitSBE u JOIN MasterStaff s ON s.KodeStaff = u.KodeStaff JOIN MasterStaff me ON me.KodeStaff = @kodestaff
 WHERE me.Jabatan = 'administrator' OR u.KodeStaff = me.KodeStaff OR s.kodesupervisior = me.KodeStaff
 ORDER BY u.NoRangka;

-- kode: DATAFUCLEANSING
-- p0 a NoRangka -> the choices (StTelp, StCust, StMilik), the unit's numbers (Call: Kode the
-- source, KodeLinked the customer, Keterangan the name, Data the number) and its earlier
-- follow-ups, newest first (Cleansing: Kode the call status, Data "Kolom:value#…").
SELECT Type, Kode, Keterangan, KodeLinked, Data FROM (
    SELECT Type, Keterangan AS Kode, Keterangan, '' AS KodeLinked, '' AS Data, 0 AS g, Type AS k1, Urutan AS k2 FROM CleansingPilihan
    UNION ALL SELECT 'Call', Sumber, Nama, KodeCust, NoTelpn, 1, Sumber, 0 FROM UnitKontak WHERE NoRangka = @p0
    UNION ALL SELECT 'Cleansing', (SELECT Nilai FROM FUCleansingNilai x WHERE x.Id = f.Id AND x.Kolom = 'StFUCust'), 'Hasil ' || f.TglEntry, f.UserName,
           (SELECT group_concat(Kolom || ':' || Nilai, '#') FROM (SELECT Kolom, Nilai FROM FUCleansingNilai x WHERE x.Id = f.Id ORDER BY Urutan)),
           2, '', -f.Id
      FROM FUCleansing f WHERE f.NoRangka = @p0)
 ORDER BY g, k1, k2;

-- kode: ADDFUCLEANSING
-- p0 NoRangka, p1 KodeStaff, p2 the answers' codes, p3 their quoted values, p4 the checked
-- numbers, p5 the user, p6 the values joined by #BTS#.
INSERT INTO FUCleansing (NoRangka, KodeStaff, Kolom, Nilai, CheckList, UserName, Hasil, TglEntry)
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, replace(@p6, '''''', ''''), strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));

-- kode: detailReportAction/RM_TESTDRIVE
-- The test drive asked for in a cleansing follow-up: p0 NoRangka, p1 Unit, p2 Tanggal.
INSERT INTO UnitTestDrive (NoRangka, Unit, Tanggal, UserName, TglEntry)
VALUES (@p0, @p1, @p2, @username, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));
