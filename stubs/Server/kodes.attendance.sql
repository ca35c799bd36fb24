-- Attendance. The *LOKAL kodes are the same work asked of the mirror / data centre
-- (apiload, ApiLokal/apiLoad), which this stand-in also is.

-- kode: KARYAWANABSENLOKASI
-- The active offices, with the server's time.
SELECT Id, Latitude, Longitude, Akurasi, Alamat, Kota, strftime('%Y-%m-%dT%H:%M:%S','now','localtime') AS TimeServer
  FROM KaryawanAbsenLokasi WHERE Aktif = 1 ORDER BY Id;

-- kode: KARYAWANABSENLOKASILOKAL
SELECT Id, Latitude, Longitude, Akurasi, Alamat, Kota, strftime('%Y-%m-%dT%H:%M:%S','now','localtime') AS TimeServer
  FROM KaryawanAbsenLokasi WHERE Aktif = 1 ORDER BY Id;

-- kode: CEKABSENSISTAFF
-- p0 KodeStaff, p1 DeviceID -> Data: why this device may not check in (another staff has checked
-- in on it today); no row when it may.
SELECT 'Device ini sudah dipakai CheckLog oleh ' || s.NamaLengkap || ' hari ini' AS Data
  FROM KaryawanAbsen a JOIN MasterStaff s ON s.KodeStaff = a.KodeStaff
 WHERE a.DeviceID = @p1 AND a.KodeStaff <> @p0 AND date(a.TglAbsen) = date('now','localtime') LIMIT 1;

-- kode: CEKABSENSISTAFFLOKAL
SELECT 'Device ini sudah dipakai CheckLog oleh ' || s.NamaLengkap || ' hari ini' AS Data
  FROM KaryawanAbsen a JOIN MasterStaff s ON s.KodeStaff = a.KodeStaff
 WHERE a.DeviceID = @p1 AND a.KodeStaff <> @p0 AND date(a.TglAbsen) = date('now','localtime') LIMIT 1;

-- kode: KARYAWANABSENINSERT
-- p0 KodeStaff, p1 lat, p2 lon, p3 street, p4 status, p5 kind, p6 device id, p7 OS, p8 device name.
INSERT INTO KaryawanAbsen (KodeStaff, Latitude, Longitude, Lokasi, Status, Keterangan, DeviceID, DeviceOS, DeviceName, TglAbsen)
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, strftime('%Y-%m-%d %H:%M:%f','now','localtime'));

-- kode: KARYAWANABSENINSERTLOKAL
INSERT INTO KaryawanAbsen (KodeStaff, Latitude, Longitude, Lokasi, Status, Keterangan, DeviceID, DeviceOS, DeviceName, TglAbsen)
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, strftime('%Y-%m-%d %H:%M:%f','now','localtime'));

-- kode: KARYAWANABSENTODAY report
-- p0 KodeStaff, p1 yyyy-MM-dd -> that day's check-ins.
SELECT Keterangan AS Keterangan, substr(TglAbsen, 12) AS Jam FROM KaryawanAbsen
 WHERE KodeStaff = @p0 AND date(TglAbsen) = @p1 ORDER BY TglAbsen;

-- kode: KARYAWANABSENTODAYLOKAL report
SELECT Keterangan AS Keterangan, substr(TglAbsen, 12) AS Jam FROM KaryawanAbsen
 WHERE KodeStaff = @p0 AND date(TglAbsen) = @p1 ORDER BY TglAbsen;

-- kode: FORMIZINFILTER
-- The leave form choices (Jawaban) and the last three months as periods (yyyyMM).
WITH RECURSIVE n(i) AS (SELECT 0 UNION ALL SELECT i + 1 FROM n WHERE i < 2)
SELECT KodeAPI, Kode, Keterangan, LinkedCode FROM (
    SELECT KodeAPI, Kode, Keterangan, LinkedCode, Urutan FROM FormIzinFilter
    UNION ALL
    SELECT 'Periode', strftime('%Y%m', 'now', 'localtime', 'start of month', '-' || i || ' months'),
           strftime('%m-%Y', 'now', 'localtime', 'start of month', '-' || i || ' months'), '0', i + 1 FROM n)
 ORDER BY KodeAPI, Urutan;

-- kode: GETALLSTAFF
SELECT KodeStaff, NamaLengkap, Jabatan FROM MasterStaff WHERE Aktif = 1 ORDER BY NamaLengkap;

-- kode: GETDATAFORMIZIN
-- The staff's newest form not yet approved, as Sales rows typed by DeviceID: MASTER (KodeStaff
-- the form, NamaLengkap its status), TGL (NamaLengkap the note, TglMasuk / TglResign the range),
-- STAFF (Aktif 1 for the person in charge).
WITH f AS (SELECT f.* FROM FormIzin f JOIN FormIzinStaff s ON s.KodeForm = f.Kode
            WHERE s.KodeStaff = @staff AND f.Status <> 'APPROVED' ORDER BY f.TglEntry DESC LIMIT 1)
SELECT 'MASTER' AS DeviceID, Kode AS KodeStaff,
       CASE Status WHEN 'OPEN' THEN 'Belum Diajukan' ELSE 'Menunggu Approve' END AS NamaLengkap,
       NULL AS TglMasuk, NULL AS TglResign, 0 AS Aktif FROM f
UNION ALL
SELECT 'TGL', t.No, t.Keterangan, t.TglAwal, t.TglAkhir, 0 FROM FormIzinTanggal t JOIN f ON t.KodeForm = f.Kode
UNION ALL
SELECT 'STAFF', s.KodeStaff, m.NamaLengkap, NULL, NULL, s.KodeStaff = f.KodeStaff
  FROM FormIzinStaff s JOIN f ON s.KodeForm = f.Kode JOIN MasterStaff m ON m.KodeStaff = s.KodeStaff;

-- kode: SAVEFORMIZIN
-- p0 the form ("NEW" makes one), p1 staff "K1,K2", p2 dates "n.yyyy-MM-dd.yyyy-MM-dd.note,…"
-- (#TITIK# / #KOMA# stand for '.' / ',' in notes), p3 the database, p4 Jenis, p5 Tipe,
-- p6 JumlahTipe, p7 NextTipe. A new form is OPEN; saving a form again asks for approval.
INSERT INTO FormIzin (Kode, KodeStaff, Jenis, Tipe, JumlahTipe, NextTipe, DBLoad, Status, Operator, TglEntry)
SELECT 'IZN' || printf('%05d', (SELECT COUNT(*) FROM FormIzin) + 1),
       CASE WHEN instr(@p1, ',') > 0 THEN substr(@p1, 1, instr(@p1, ',') - 1) ELSE @p1 END,
       @p4, @p5, @p6, @p7, @p3, 'OPEN', @staff, strftime('%Y-%m-%d %H:%M:%f','now','localtime')
 WHERE @p0 = 'NEW';
UPDATE FormIzin SET Status = 'NEEDAPPROVE' WHERE Kode = @p0;
WITH k(Kode) AS (SELECT CASE WHEN @p0 = 'NEW' THEN (SELECT Kode FROM FormIzin ORDER BY rowid DESC LIMIT 1) ELSE @p0 END)
DELETE FROM FormIzinStaff WHERE KodeForm = (SELECT Kode FROM k);
WITH k(Kode) AS (SELECT CASE WHEN @p0 = 'NEW' THEN (SELECT Kode FROM FormIzin ORDER BY rowid DESC LIMIT 1) ELSE @p0 END)
DELETE FROM FormIzinTanggal WHERE KodeForm = (SELECT Kode FROM k);
WITH RECURSIVE k(Kode) AS (SELECT CASE WHEN @p0 = 'NEW' THEN (SELECT Kode FROM FormIzin ORDER BY rowid DESC LIMIT 1) ELSE @p0 END),
     s(v, rest) AS (SELECT '', @p1 || ',' UNION ALL
                    SELECT substr(rest, 1, instr(rest, ',') - 1), substr(rest, instr(rest, ',') + 1) FROM s WHERE rest <> '')
INSERT INTO FormIzinStaff (KodeForm, KodeStaff) SELECT DISTINCT k.Kode, v FROM s, k WHERE v <> '';
WITH RECURSIVE k(Kode) AS (SELECT CASE WHEN @p0 = 'NEW' THEN (SELECT Kode FROM FormIzin ORDER BY rowid DESC LIMIT 1) ELSE @p0 END),
     s(v, rest) AS (SELECT '', @p2 || ',' UNION ALL
                    SELECT substr(rest, 1, instr(rest, ',') - 1), substr(rest, instr(rest, ',') + 1) FROM s WHERE rest <> ''),
     r(No, t) AS (SELECT substr(v, 1, instr(v, '.') - 1), substr(v, instr(v, '.') + 1) FROM s WHERE v <> '')
INSERT INTO FormIzinTanggal (KodeForm, No, TglAwal, TglAkhir, Keterangan)
SELECT k.Kode, r.No, substr(t, 1, 10), substr(t, 12, 10), replace(replace(substr(t, 23), '#TITIK#', '.'), '#KOMA#', ',') FROM r, k;

-- kode: SAVELOCATION
-- p0 KodeStaff, p1 lat, p2 lon (0 without a fix), p3 why there is no fix.
INSERT INTO LokasiStaff (KodeStaff, Latitude, Longitude, Pesan, TglEntry)
VALUES (@p0, @p1, @p2, @p3, strftime('%Y-%m-%d %H:%M:%f','now','localtime'));

-- kode: FORMIZINMASTERDATA report
-- p0 filter (Staff: the forms of @staff, NEEDAPPROVE, or '%' every form), p1 the month (yyyyMM)
-- the form was made, p2 the database.
SELECT f.Kode AS Kode, m.NamaLengkap AS Staff, j.Keterangan AS Keperluan,
       (SELECT group_concat(t.TglAwal || ' s/d ' || t.TglAkhir, ', ') FROM FormIzinTanggal t WHERE t.KodeForm = f.Kode) AS Tanggal,
       f.Status AS Status
  FROM FormIzin f LEFT JOIN MasterStaff m ON m.KodeStaff = f.KodeStaff
  LEFT JOIN FormIzinFilter j ON j.KodeAPI = 'Jenis' AND j.Kode = f.Jenis
 WHERE strftime('%Y%m', f.TglEntry) = @p1
   AND (@p0 = '%' OR (@p0 = 'NEEDAPPROVE' AND f.Status = 'NEEDAPPROVE')
        OR (@p0 = 'Staff' AND EXISTS (SELECT 1 FROM FormIzinStaff s WHERE s.KodeForm = f.Kode AND s.KodeStaff = @staff)))
 ORDER BY f.Kode;

-- kode: getReportList/REPORT_LOGABSENSI report
-- kodestaff, startdate, enddate (yyyy-MM-dd) -> the staff's check-ins in the range.
SELECT date(TglAbsen) AS Tanggal, substr(TglAbsen, 12, 8) AS Jam, Keterangan, Status, Lokasi
  FROM KaryawanAbsen WHERE KodeStaff = @kodestaff AND date(TglAbsen) BETWEEN @startdate AND @enddate ORDER BY TglAbsen;

-- kode: detailReportAction/APPROVEFORMIZIN
-- params[0] a leave form waiting for approval, kodestaff the approver.
UPDATE FormIzin SET Status = 'APPROVED', ApproveBy = @kodestaff, TglApprove = strftime('%Y-%m-%d %H:%M:%f','now','localtime')
 WHERE Kode = @p0 AND Status = 'NEEDAPPROVE';

-- kode: detailReportAction/REVIEWFORMIZIN
UPDATE FormIzin SET Status = 'APPROVED', ApproveBy = @kodestaff, TglApprove = strftime('%Y-%m-%d %H:%M:%f','now','localtime')
 WHERE Kode = @p0 AND Status = 'NEEDAPPROVE';

-- kode: detailReportActionInfo/INFOFORMIZIN
-- params[0] a leave form -> Keterangan: its dates.
SELECT group_concat(No || '. ' || TglAwal || ' s/d ' || TglAkhir || ' ' || Keterangan, char(10)) AS Keterangan
  FROM FormIzinTanggal WHERE KodeForm = @p0 HAVING COUNT(*) > 0;
