-- The server stand-in's kode table, customers part (see kodes.sql for the form): the dashboard
-- and its reminder reports, the add-customer wizards, the follow-up list, the customer filter,
-- call logs and the sparepart SOLVENO form. Texts the app sends with doubled quotes
-- (StaticItems.CekPetik) are stored with single ones.

-- kode: TODOLISTSTAFF
-- p0 KodeStaff -> the dashboard counts, each the rows of its tile's list: the staff's customers
-- per status; PENAGIHAN the customers of the staff's billing list (made by the staff); SBE the
-- units PageReminderSBE opens on (REMINDERSBENEW's scope, last SBE 'Belum 1K', due within a
-- month); BOOKING, ULANGTAHUN and PELAPORAN-SPK the rows of the reports below as they open
-- (their range today); FORMIZINAKTIF the staff's leave forms still OPEN.
SELECT s.Kode, CAST(COUNT(m.Kode) AS TEXT) AS Jml
  FROM MasterStatusCust s LEFT JOIN MasterCustomer m ON m.Status = s.Kode AND m.KodeStaff = @p0
 GROUP BY s.Kode
UNION ALL
SELECT 'PENAGIHAN', CAST(COUNT(*) AS TEXT)
  FROM MasterCustomer m JOIN MasterStaff st ON st.UserName = m.CreateBy WHERE st.KodeStaff = @p0
UNION ALL
SELECT 'SBE', CAST(COUNT(*) AS TEXT)
  FROM UnitSBE u JOIN MasterStaff s ON s.KodeStaff = u.KodeStaff JOIN MasterStaff me ON me.KodeStaff = @p0
 WHERE u.Dijual = 0 AND u.LastSBE = 'Belum 1K' AND u.TglSBE <= date('now', 'localtime', '+1 months')
   AND (me.Jabatan = 'administrator' OR s.kodesales = me.kodesales OR s.kodesupervisior = me.KodeStaff)
UNION ALL
SELECT 'BOOKING', CAST(COUNT(*) AS TEXT) FROM Booking
 WHERE KodeStaff = @p0 AND date(TglBooking) = date('now', 'localtime', '+1 day') AND StatusBooking <> 'BATAL' AND Pra = 0
UNION ALL
SELECT 'ULANGTAHUN', CAST(COUNT(*) AS TEXT) FROM MasterCustomer
 WHERE KodeStaff = @p0 AND strftime('%m-%d', TglLahir) = strftime('%m-%d', 'now', 'localtime')
UNION ALL
SELECT 'PELAPORAN-SPK', CAST(COUNT(*) AS TEXT) FROM DataSPK WHERE KodeStaff = @p0
UNION ALL
SELECT 'FORMIZINAKTIF', CAST(COUNT(*) AS TEXT)
  FROM FormIzin f JOIN FormIzinStaff s ON s.KodeForm = f.Kode WHERE s.KodeStaff = @p0 AND f.Status = 'OPEN';

-- kode: getReportList/RPT-BOOKINGH1 report
-- The staff's (kodestaff) bookings for tomorrow, neither cancelled nor pra-bookings, by hour.
SELECT Kode, NamaBooking AS Nama, NoTelpn AS Telp, TglBooking AS Jadwal, NOPOL AS Nopol, TypeUnit AS Unit,
       Keterangan, StatusBooking AS Status
  FROM Booking
 WHERE KodeStaff = @kodestaff AND date(TglBooking) = date('now', 'localtime', '+1 day') AND StatusBooking <> 'BATAL' AND Pra = 0
 ORDER BY TglBooking, Kode;

-- kode: getReportList/RPT-ULTAH report
-- The staff's (kodestaff) customers whose birthday (month and day of TglLahir) falls from
-- startdate to enddate, a range over the new year included; a year or more takes every one.
WITH r(a, b, y) AS (SELECT strftime('%m-%d', @startdate), strftime('%m-%d', @enddate), julianday(@enddate) - julianday(@startdate) >= 365)
SELECT m.Kode, m.Nama, m.NoTelpn AS Telp, m.TglLahir, m.Status, m.Kota
  FROM MasterCustomer m, r
 WHERE m.KodeStaff = @kodestaff AND m.TglLahir <> ''
   AND (r.y OR CASE WHEN r.a <= r.b THEN strftime('%m-%d', m.TglLahir) BETWEEN r.a AND r.b
                    ELSE strftime('%m-%d', m.TglLahir) >= r.a OR strftime('%m-%d', m.TglLahir) <= r.b END)
 ORDER BY strftime('%m-%d', m.TglLahir) < r.a, strftime('%m-%d', m.TglLahir), m.Nama;

-- kode: getReportList/RPT-SPK report
-- The staff's (kodestaff) SPKs, with their payment and the customer who holds the nota ('' none).
SELECT s.KodeNota AS Nota, s.NamaSTNK AS STNK, s.NamaDebitur AS Debitur, s.NamaUnit AS Unit,
       CASE WHEN s.Lunas = 1 THEN 'LUNAS' ELSE 'BELUM LUNAS' END AS Pembayaran,
       COALESCE((SELECT c.Nama FROM MasterCustomer c WHERE c.NotaSPK = s.KodeNota), '') AS Pelanggan
  FROM DataSPK s WHERE s.KodeStaff = @kodestaff ORDER BY s.KodeNota;

-- kode: REMINDERLIST
-- p0 the role -> its reminder reports (GroupReport 'REMINDER').
SELECT Kode, Keterangan, QueryReport, Type, CreateBy, CreateDate, Operator, TglEntry, Aktif, LinkDetail,
       DetailReport, Urutan, QueryDetail, useRangeDate, FilterText, MessageNotif, GroupReport, KeteranganGroup, KodeWarna
  FROM MasterReport
 WHERE GroupReport = 'REMINDER' AND Aktif = '1' AND (Jabatan = '%' OR Jabatan = @p0 COLLATE NOCASE)
 ORDER BY Urutan;

-- kode: REPORTACTIONDATANEW
-- p0 a report or grid, p1 IsMaster -> its settings and row actions.
SELECT Kode, Keterangan, KodeLinked, Type, Data, LinkDetail, Urutan, SettingColumn, IsSetting, HakAkses, IsMaster
  FROM ReportAction WHERE KodeReport = @p0 AND IsMaster = @p1
 ORDER BY CAST(Urutan AS INTEGER), Kode;

-- kode: STATUSCUST
SELECT Kode, Keterangan, NextProses, LinkedCode FROM MasterStatusCust ORDER BY Urutan;

-- kode: WILAYAH
-- p0 the parent region ('2' for the cities) -> its regions.
SELECT Kode, Keterangan FROM MasterWilayah WHERE KodeMaster = @p0 ORDER BY Keterangan;

-- kode: GETWILAYAHSTNK
-- p0 the parent region, empty for the cities.
SELECT Kode, Keterangan FROM MasterWilayah
 WHERE KodeMaster = CASE WHEN COALESCE(@p0, '') = '' THEN '2' ELSE @p0 END ORDER BY Keterangan;

-- kode: ADDCUSTGETSOAL
SELECT Kode, Keterangan, Type, Proses, GroupPage, Urutan, KodeLink, NextProses
  FROM MasterPertanyaan WHERE aktif = 1 ORDER BY Proses, GroupPage, Urutan;

-- kode: ADDCUSTGETJAWABAN
SELECT Kode, Keterangan, KodePertanyaan, LoadQuery, NextProses, KodeOtherProses
  FROM DetailPertanyaan ORDER BY KodePertanyaan, Kode;

-- kode: getJawabanQuery2
-- kode a look-up answer (LoadQuery '1'), page (100 a page) -> its choices: the rows of the
-- look-up SQL the answer holds.
SELECT Keterangan FROM DetailPertanyaan WHERE Kode = @kode AND LoadQuery = '1';
SELECT Kode, Keterangan, Kode AS LinkedCode FROM ({lookup}) LIMIT 100 OFFSET (CAST(@page AS INTEGER) - 1) * 100;

-- kode: MEREKMOBIL
SELECT Kode, Keterangan FROM MerekMobil ORDER BY Keterangan;

-- kode: DATAUNIT
-- p0 empty -> the models; a model -> its types; a type -> its colours.
SELECT DISTINCT Model AS Kode, Model AS Keterangan FROM MasterUnit WHERE COALESCE(@p0, '') = ''
UNION SELECT DISTINCT Type, Type FROM MasterUnit WHERE Model = @p0
UNION SELECT DISTINCT Warna, Warna FROM MasterUnit WHERE Type = @p0
ORDER BY 2;

-- kode: CUSTADDNEW
-- p0 KodeStaff, p1 user, p2 name, p3 status, p4 phone, p5 address, p6 kelurahan, p7 kecamatan,
-- p8 city, p9 the model asked for (also among the answers), p10 demografi, p11 the answers
-- "Kode.Answer,…", p12 the owned units "n.Brand.Car.Year,…" (in both . , ' are sent as <titik>
-- <koma> <petiksatu>), p13 the note, kept as the first row of the status history.
INSERT INTO MasterCustomer (Kode, KodeStaff, Nama, Status, TanggalStatus, StatusAwal, NoTelpn, Alamat,
    Kecamatan, Kota, Propinsi, Kelurahan, demografi, CreateBy, Operator)
SELECT 'CUST' || printf('%06d', COALESCE(MAX(rowid), 0) + 1), @p0, replace(@p2, '''''', ''''), @p3,
       strftime('%Y-%m-%d %H:%M:%f','now','localtime'), @p3, @p4, replace(@p5, '''''', ''''), @p7, @p8, '', @p6, @p10, @p1, @p1
  FROM MasterCustomer;
INSERT INTO DetailStatusCust (Kode, KodeCust, Tgl, Status, Keterangan, CreateBy, Operator)
SELECT Kode || '_0', Kode, CreateDate, Status, @p13, @p1, @p1
  FROM MasterCustomer WHERE rowid = (SELECT MAX(rowid) FROM MasterCustomer);
INSERT INTO DetailCustomer (Kode, KodeCust, KodeSoal, Keterangan, CreateBy, Operator)
WITH RECURSIVE part(item, rest) AS (
    SELECT '', @p11 || ','
    UNION ALL SELECT substr(rest, 1, instr(rest, ',') - 1), substr(rest, instr(rest, ',') + 1) FROM part WHERE rest <> '')
SELECT c.Kode || '_' || substr(item, 1, instr(item, '.') - 1), c.Kode, substr(item, 1, instr(item, '.') - 1),
       replace(replace(replace(substr(item, instr(item, '.') + 1), '<titik>', '.'), '<koma>', ','), '<petiksatu>', ''''), @p1, @p1
  FROM part, MasterCustomer c WHERE item <> '' AND c.rowid = (SELECT MAX(rowid) FROM MasterCustomer);
INSERT INTO DetailCustLastUnit (Kode, KodeCust, Model, Keterangan, TahunUnit, CreateBy, Operator)
WITH RECURSIVE part(item, rest) AS (
    SELECT '', @p12 || ','
    UNION ALL SELECT substr(rest, 1, instr(rest, ',') - 1), substr(rest, instr(rest, ',') + 1) FROM part WHERE rest <> ''),
unit(n, merek, r) AS (
    SELECT substr(item, 1, instr(item, '.') - 1), substr(substr(item, instr(item, '.') + 1), 1, instr(substr(item, instr(item, '.') + 1), '.') - 1),
           substr(substr(item, instr(item, '.') + 1), instr(substr(item, instr(item, '.') + 1), '.') + 1)
      FROM part WHERE item <> '')
SELECT c.Kode || '_' || n, c.Kode,
       replace(replace(replace(merek, '<titik>', '.'), '<koma>', ','), '<petiksatu>', ''''),
       replace(replace(replace(substr(r, 1, instr(r, '.') - 1), '<titik>', '.'), '<koma>', ','), '<petiksatu>', ''''),
       replace(replace(replace(substr(r, instr(r, '.') + 1), '<titik>', '.'), '<koma>', ','), '<petiksatu>', ''''), @p1, @p1
  FROM unit, MasterCustomer c WHERE c.rowid = (SELECT MAX(rowid) FROM MasterCustomer);

-- kode: CUSTADDLAST
-- p0 KodeStaff -> the staff's newest customer.
SELECT Kode, Nama FROM MasterCustomer WHERE KodeStaff = @p0 ORDER BY rowid DESC LIMIT 1;

-- kode: CUSTADDPHOTO
-- p0 KodeStaff, p1 user, p2 the kind (PROFILE), p3 the uploaded file, "<Kode>_<kind>.jpg".
UPDATE MasterCustomer SET Photo = @p3, Operator = @p1, TglEntry = strftime('%Y-%m-%d %H:%M:%f','now','localtime')
 WHERE KodeStaff = @p0 AND Kode || '_' || @p2 || '.jpg' = @p3;

-- kode: ADDCUSTSTAFF
-- p0 the question codes "Nama,NoTelpn,…", p1 the answers quoted, p2 KodeStaff, p3 user, p4 the
-- answers joined by #BTS#: the customer, and the answers other than its own fields.
CREATE TEMP TABLE jawab AS
WITH RECURSIVE part(k, v, krest, vrest) AS (
    SELECT NULL, NULL, @p0 || ',', @p4 || '#BTS#'
    UNION ALL SELECT substr(krest, 1, instr(krest, ',') - 1), substr(vrest, 1, instr(vrest, '#BTS#') - 1),
                     substr(krest, instr(krest, ',') + 1), substr(vrest, instr(vrest, '#BTS#') + 5)
      FROM part WHERE krest <> '')
SELECT k, replace(v, '''''', '''') AS v FROM part WHERE k IS NOT NULL;
INSERT INTO MasterCustomer (Kode, KodeStaff, Nama, Status, TanggalStatus, StatusAwal, NoTelpn, Alamat, Kota, demografi, CreateBy, Operator)
SELECT 'CUST' || printf('%06d', COALESCE(MAX(rowid), 0) + 1), @p2, (SELECT v FROM jawab WHERE k = 'Nama'),
       (SELECT v FROM jawab WHERE k = 'Status'), strftime('%Y-%m-%d %H:%M:%f','now','localtime'), (SELECT v FROM jawab WHERE k = 'Status'),
       (SELECT v FROM jawab WHERE k = 'NoTelpn'), (SELECT v FROM jawab WHERE k = 'Alamat'), (SELECT v FROM jawab WHERE k = 'Kota'),
       'FIRST', @p3, @p3
  FROM MasterCustomer;
INSERT INTO DetailCustomer (Kode, KodeCust, KodeSoal, Keterangan, CreateBy, Operator)
SELECT c.Kode || '_' || j.k, c.Kode, j.k, j.v, @p3, @p3
  FROM jawab j, MasterCustomer c
 WHERE j.v <> '' AND j.k NOT IN ('Nama', 'NoTelpn', 'Status', 'Alamat', 'Kota') AND c.rowid = (SELECT MAX(rowid) FROM MasterCustomer);

-- kode: OUTSTANDINGFOLLOWUP report
-- p0 a status or '%' -> the staff's customers in it, the longest without a follow-up first.
SELECT m.Kode, m.Nama, m.Status, m.TanggalStatus AS TglStatus, COALESCE(m.TanggalLastFollowUP, '') AS TglFollowUP,
       m.NoTelpn, COALESCE(s.NamaLengkap, '') AS NamaSales
  FROM MasterCustomer m LEFT JOIN MasterStaff s ON s.KodeStaff = m.KodeStaff
 WHERE m.KodeStaff = @staff AND m.Status LIKE @p0
 ORDER BY COALESCE(m.TanggalLastFollowUP, m.TanggalStatus);

-- kode: PELANGGAN
-- kode: GETDATACUST
-- p0 a customer's Kode -> the customer; UmurCust its age in days (GETDATACUST: a report row's
-- pagedetailcust action).
SELECT m.Kode, m.KodeStaff, m.Nama, m.Status, m.Photo, m.TanggalStatus, m.TanggalLastFollowUP, m.StatusAwal, m.NoTelpn,
       m.Alamat, m.Kecamatan, m.Kota, m.Propinsi, m.Kelurahan, s.NamaLengkap AS NamaSales, m.NotaSPK, m.demografi,
       m.CreateBy, m.CreateDate, m.Operator, CAST(julianday('now', 'localtime') - julianday(m.CreateDate) AS INTEGER) AS UmurCust,
       m.NamaCustAltius,
       CASE WHEN m.SudahPengajuanDiskon = '1' OR EXISTS (SELECT 1 FROM PengajuanDiskon WHERE KodeCust = m.Kode) THEN '1' ELSE '0' END AS SudahPengajuanDiskon,
       m.BolehPengajuanDiskon
  FROM MasterCustomer m LEFT JOIN MasterStaff s ON s.KodeStaff = m.KodeStaff WHERE m.Kode = @p0;

-- kode: DATEFILTER report
-- p0 a day (yyyy-MM-dd), p1 the user -> the customers the user made that day.
SELECT m.Kode, m.Nama, m.StatusAwal, m.CreateDate, m.Status, m.NotaSPK, m.NoTelpn, m.Alamat, COALESCE(s.NamaLengkap, '') AS NamaSales
  FROM MasterCustomer m LEFT JOIN MasterStaff s ON s.KodeStaff = m.KodeStaff
 WHERE date(m.CreateDate) = @p0 AND m.CreateBy = @p1 ORDER BY m.CreateDate DESC;

-- kode: DATEFILTERALL report
-- p0 a day -> every staff's customers made that day.
SELECT m.Kode, m.Nama, m.StatusAwal, m.CreateDate, m.Status, m.NotaSPK, m.NoTelpn, m.Alamat, COALESCE(s.NamaLengkap, '') AS NamaSales
  FROM MasterCustomer m LEFT JOIN MasterStaff s ON s.KodeStaff = m.KodeStaff
 WHERE date(m.CreateDate) = @p0 ORDER BY m.CreateDate DESC;

-- kode: TEXTFILTER report
-- p0 a text, p1 the user -> the user's customers whose name, phone or address holds it.
SELECT m.Kode, m.Nama, m.StatusAwal, m.CreateDate, m.Status, m.NotaSPK, m.NoTelpn, m.Alamat, COALESCE(s.NamaLengkap, '') AS NamaSales
  FROM MasterCustomer m LEFT JOIN MasterStaff s ON s.KodeStaff = m.KodeStaff
 WHERE (m.Nama LIKE '%' || @p0 || '%' OR m.NoTelpn LIKE '%' || @p0 || '%' OR m.Alamat LIKE '%' || @p0 || '%')
   AND m.CreateBy = @p1 ORDER BY m.Nama;

-- kode: TEXTFILTERALL report
SELECT m.Kode, m.Nama, m.StatusAwal, m.CreateDate, m.Status, m.NotaSPK, m.NoTelpn, m.Alamat, COALESCE(s.NamaLengkap, '') AS NamaSales
  FROM MasterCustomer m LEFT JOIN MasterStaff s ON s.KodeStaff = m.KodeStaff
 WHERE m.Nama LIKE '%' || @p0 || '%' OR m.NoTelpn LIKE '%' || @p0 || '%' OR m.Alamat LIKE '%' || @p0 || '%'
 ORDER BY m.Nama;

-- kode: ADDLOGCALL
-- p0 the number, p1 the list it was called from, p2 Phone or WhatsApp, p3 KodeStaff.
INSERT INTO LogCall (NoTelpn, Sumber, Media, KodeStaff, TglEntry)
VALUES (@p0, @p1, @p2, @p3, strftime('%Y-%m-%d %H:%M:%f','now','localtime'));

-- kode: JENISSBE
SELECT Kode, Keterangan FROM JenisSBE ORDER BY Kode;

-- kode: GETSPAREPARTKSC
SELECT Brg, NamaBarang FROM MasterSparepart ORDER BY Brg;

-- kode: InsertSparepartSOLVENO
-- staff (the user) and one field per question; Details the parts as JSON [{Brg, NamaBarang, Jml}].
INSERT INTO SparepartSOLVENO (Staff, NoPol, NamaCust, Alamat, ModelUnit, JenisService, Keluhan, Kilometer, Payment, TglEntry)
VALUES (@staff, @NoPol, @NamaCust, @Alamat, @ModelUnit, @JenisService, @Keluhan, @Kilometer, @Payment,
        strftime('%Y-%m-%d %H:%M:%f','now','localtime'));
INSERT INTO SparepartSOLVENODetail (IdSOLVENO, Brg, NamaBarang, Jml)
SELECT (SELECT MAX(Id) FROM SparepartSOLVENO), json_extract(value, '$.Brg'), json_extract(value, '$.NamaBarang'), json_extract(value, '$.Jml')
  FROM json_each(COALESCE(@Details, '[]'));
