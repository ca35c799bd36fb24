-- The server stand-in's kode table. Each "-- kode: NAME" line starts the SQL (SQLite's dialect)
-- that answers NAME: a form's kode (Api/apiLoad, Api/api2Load, ApiLokal/apiLoad, apiload,
-- api2load), a PostApiURL method (Api/NAME), or a path (db/regFirebaseToken, fcm/send …).
-- Values come only as parameters: @p0…@pN from params[i], @staff, @username, and every other
-- form field (or JSON field) by its name; a missing one is NULL. The rows of the last statement
-- that answers rows are the result, their column names the fields of the app's response class;
-- without rows the answer is status "true". "-- kode: NAME report" answers as ReportList:
-- row 0 the captions, then the rows, as Column1…N. In a kode whose SQL names {lookup}, the first
-- statement reads look-up SQL kept in the store's own rows, which stands for {lookup} in the rest.
-- "-- kode:" lines that follow one another name one SQL: the app asks for it by each name.

-- kode: ACTIVITYLOGIN
-- p0 user, p1 password -> Sales; the app itself checks Aktif, LogedIn and DeviceID.
SELECT KodeStaff, UserName, Password, NamaLengkap, Alamat, Telp, Jabatan, kodesales, kodesupervisior,
       TokenFireBase, LastPing, Aktif, LogedIn, DeviceID, DeviceName, DeviceOS, TglMasuk, TglResign,
       (SELECT COUNT(*) FROM MasterStaff x WHERE x.kodesupervisior = MasterStaff.KodeStaff AND x.Jabatan = 'sales') AS JmlSales,
       Agama, SubJabatan, TglLahir, NamaJabatan, NIP
  FROM MasterStaff WHERE UserName = @p0 AND Password = @p1;

-- kode: UNLOCKKSMUSER
-- p0 device id: frees the users locked on this device and those who have signed in on it.
UPDATE MasterStaff SET LogedIn = 0
 WHERE LogedIn > 0 AND (DeviceID = @p0 COLLATE NOCASE
       OR UserName IN (SELECT Email FROM FcmToken WHERE DeviceID = @p0));
SELECT CASE WHEN changes() > 0 THEN 'Unlock ' || changes() || ' user pada device ini berhasil, silahkan login kembali'
            ELSE 'Tidak ada user yang terkunci pada device ini' END AS Data;

-- kode: MODULAKSES
SELECT Kode, Keterangan, Jabatan, NamaJabatan, Urutan, Icon FROM ModulAkses ORDER BY Jabatan, Urutan;

-- kode: PAGEMENU
-- p0 Jabatan -> the flyout menu of that role.
SELECT Kode, Keterangan, Jabatan, NamaJabatan, Urutan, Icon FROM MasterMenu
 WHERE Jabatan = @p0 COLLATE NOCASE ORDER BY Urutan;

-- kode: ACTIVITYCUSTRECORD2
-- p0 KodeStaff, p1 Operator, p2 Kode, p3 TglOpen, p4 TglClose, p5 TglEntry, p6 VersiAPPS,
-- p7 StatusData. The DATAFCMUSER row carries device id, name, OS and token in p3…p6 and does
-- what db/regFirebaseToken does.
INSERT INTO ActivitasUser (Kode, KodeStaff, Operator, TglOpen, TglClose, TglEntry, VersiAPPS, StatusData, TglTerima)
VALUES (@p2, COALESCE(@p0, ''), @p1, @p3, @p4, @p5, @p6, @p7, strftime('%Y-%m-%d %H:%M:%f','now','localtime'))
ON CONFLICT (KodeStaff, Kode) DO UPDATE SET Operator = excluded.Operator, TglOpen = excluded.TglOpen,
    TglClose = excluded.TglClose, TglEntry = excluded.TglEntry, VersiAPPS = excluded.VersiAPPS,
    StatusData = excluded.StatusData, TglTerima = excluded.TglTerima;
INSERT INTO FcmToken (Email, DeviceID, RegID, DeviceName, DeviceOS, TglEntry)
SELECT UserName, @p3, @p6, @p4, @p5, strftime('%Y-%m-%d %H:%M:%f','now','localtime')
  FROM MasterStaff WHERE KodeStaff = @p0 AND @p2 = 'DATAFCMUSER'
ON CONFLICT (Email, DeviceID) DO UPDATE SET RegID = excluded.RegID, DeviceName = excluded.DeviceName,
    DeviceOS = excluded.DeviceOS, TglEntry = excluded.TglEntry;
UPDATE MasterStaff SET DeviceID = @p3, DeviceName = @p4, DeviceOS = @p5, TokenFireBase = COALESCE(@p6, ''), LogedIn = 1
 WHERE KodeStaff = @p0 AND @p2 = 'DATAFCMUSER';

-- kode: APPSVERSI
-- p0 the app (1) -> Kode the released version, Keterangan its link.
SELECT Kode, Keterangan FROM AppsVersi WHERE Id = @p0;

-- kode: ADDREPORTAPPS
-- p0 KodeStaff, p1 version, p2 the error log, its quotes doubled by the app.
INSERT INTO ReportApps (KodeStaff, VersiAPPS, Isi, TglEntry)
VALUES (@p0, @p1, replace(@p2, '''''', ''''), strftime('%Y-%m-%d %H:%M:%f','now','localtime'));

-- kode: db/regFirebaseToken
-- regid, email (the UserName), deviceid, devicename, deviceos: the user is now on this device.
INSERT INTO FcmToken (Email, DeviceID, RegID, DeviceName, DeviceOS, TglEntry)
VALUES (@email, @deviceid, @regid, @devicename, @deviceos, strftime('%Y-%m-%d %H:%M:%f','now','localtime'))
ON CONFLICT (Email, DeviceID) DO UPDATE SET RegID = excluded.RegID, DeviceName = excluded.DeviceName,
    DeviceOS = excluded.DeviceOS, TglEntry = excluded.TglEntry;
UPDATE MasterStaff SET TokenFireBase = COALESCE(@regid, ''), DeviceID = @deviceid, DeviceName = @devicename,
    DeviceOS = @deviceos, LogedIn = 1
 WHERE UserName = @email;

-- kode: db/pushReceicePing
UPDATE FcmToken SET LastPing = strftime('%Y-%m-%d %H:%M:%f','now','localtime') WHERE Email = @email AND RegID = @regid;
UPDATE MasterStaff SET LastPing = strftime('%Y-%m-%d %H:%M:%f','now','localtime') WHERE UserName = @email;

-- kode: db/logOutUser
UPDATE MasterStaff SET LogedIn = 0 WHERE UserName = @email;

-- kode: fcm/send
-- The JSON body: to (the token), data, notification.
INSERT INTO FcmPush (RegID, Data, Notification, TglEntry)
VALUES (@to, @data, @notification, strftime('%Y-%m-%d %H:%M:%f','now','localtime'));
