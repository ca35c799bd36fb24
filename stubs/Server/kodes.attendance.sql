-- Attendance (issue 10). The *LOKAL kodes are the same work asked of the mirror / data centre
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
