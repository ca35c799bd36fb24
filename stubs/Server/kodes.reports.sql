-- Reports. The report grid's kodes are generic: getReportList, getDetailReportList,
-- detailReportAction, detailReportActionInfo and getDetailReportAction run "METHOD/KODE", KODE
-- being the form's kode (the report, or the action of a ReportAction row); a report of another
-- part adds its own METHOD/KODE entries. REPORTACTIONDATANEW is kodes.customers.sql's. Dates come
-- as yyyy-MM-dd.

-- kode: REPORTMASTERLIST
-- p0 the role, upper-case -> the active reports that role sees (the reminders are REMINDERLIST's).
SELECT Kode, Keterangan, QueryReport, Type, LinkDetail, DetailReport, Urutan, QueryDetail, useRangeDate, FilterText,
       MessageNotif, GroupReport, KeteranganGroup, KodeWarna, CreateBy, CreateDate, Aktif
  FROM MasterReport
 WHERE Aktif = '1' AND GroupReport <> 'REMINDER'
   AND (Jabatan = '%' OR instr('#' || upper(Jabatan) || '#', '#' || upper(@p0) || '#') > 0)
 ORDER BY GroupReport, Urutan;

-- kode: getReportSetting
-- kode a FILTERDATA or DATACOLUMNACTION setting -> its options.
SELECT Kode, Keterangan FROM ReportPilihan WHERE KodeSetting = @kode ORDER BY Urutan, Kode;

-- kode: SALESSPV
-- The active supervisors and sales (Jabatan upper-case, as the pages compare it).
SELECT KodeStaff, UserName, NamaLengkap, upper(Jabatan) AS Jabatan, kodesales, kodesupervisior, NamaJabatan,
       (SELECT COUNT(*) FROM MasterStaff x WHERE x.kodesupervisior = MasterStaff.KodeStaff AND x.Aktif = 1) AS JmlSales
  FROM MasterStaff WHERE Aktif = 1 AND Jabatan IN ('supervisor', 'sales') ORDER BY Jabatan DESC, NamaLengkap;

-- kode: getReportList/RPT_PROSPEK report
-- The prospects entered from startdate to enddate with the filter's status ('%' all): every one
-- for an administrator, else the staff's own and those of the sales they supervise.
SELECT p.Kode, p.Nama, p.Telp, p.Kota, p.Status, s.NamaLengkap AS Sales, p.TglEntry AS Tanggal, p.KodeStaff
  FROM ReportProspek p JOIN MasterStaff s ON s.KodeStaff = p.KodeStaff JOIN MasterStaff u ON u.KodeStaff = @kodestaff
 WHERE p.TglEntry BETWEEN @startdate AND @enddate AND (COALESCE(@filter, '%') IN ('', '%') OR p.Status = @filter)
   AND (u.Jabatan = 'administrator' OR p.KodeStaff = u.KodeStaff OR s.kodesupervisior = u.KodeStaff)
 ORDER BY p.Kode;

-- kode: getDetailReportList/RPT_PROSPEK report
-- link a prospect -> its notes.
SELECT c.Tanggal, c.Hasil, c.Catatan, c.UserName AS Oleh, p.Telp, p.Alamat
  FROM ReportProspekCatatan c JOIN ReportProspek p ON p.Kode = c.KodeProspek
 WHERE c.KodeProspek = @link ORDER BY c.Id;

-- kode: detailReportAction/ACT_SELESAI
UPDATE ReportProspek SET Status = 'SELESAI' WHERE Kode = @p0;

-- kode: detailReportAction/ACTF_SELESAI
UPDATE ReportProspek SET Status = 'SELESAI' WHERE Kode = @p0;

-- kode: detailReportAction/ACT_REVIEW
UPDATE ReportProspek SET Status = 'PROSES' WHERE Kode = @p0 AND Status = 'BARU';

-- kode: detailReportAction/ACT_HAPUS
DELETE FROM ReportProspekCatatan WHERE KodeProspek = @p0;
DELETE FROM ReportProspek WHERE Kode = @p0;

-- kode: detailReportActionInfo/ACT_INFO
SELECT Kode, 'Prospek ' || Nama || ' (' || Status || '): ' ||
       (SELECT COUNT(*) FROM ReportProspekCatatan c WHERE c.KodeProspek = p.Kode) || ' catatan' AS Keterangan
  FROM ReportProspek p WHERE Kode = @p0;

-- kode: detailReportAction/ACT_WA
-- The numbers to send to (Kode), with the name (Keterangan) and the message (Data).
SELECT Telp AS Kode, Nama AS Keterangan, 'Halo ' || Nama || ', terima kasih atas kunjungannya' AS Data
  FROM ReportProspek WHERE Kode = @p0 AND Telp <> '';

-- kode: detailReportAction/ACT_CATAT
-- p0 the prospect, p1 Tanggal, p2 Hasil, p3 its option code, p4 Catatan.
INSERT INTO ReportProspekCatatan (KodeProspek, Tanggal, Hasil, KodeHasil, Catatan, UserName, TglEntry)
SELECT Kode, @p1, @p2, @p3, @p4, @username, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime') FROM ReportProspek WHERE Kode = @p0;

-- kode: detailReportAction/ACT_UBAH
-- p0 the prospect, p1 Nama, p2 Kota.
UPDATE ReportProspek SET Nama = @p1, Kota = @p2 WHERE Kode = @p0;

-- kode: getDetailReportAction/ACT_RIWAYAT report
-- p0 the report, p1 its row -> the row's follow-ups.
SELECT TglEntry AS Tanggal, Status, Keterangan, UserName AS Oleh
  FROM ReportFollowUp WHERE KodeReport = @p0 AND KodeData = @p1 ORDER BY Id;

-- kode: REPORTFOLLOWUP
-- p0 the report, p1 its row, p2 the status (status-detail), p3 the note, p4 the user.
INSERT INTO ReportFollowUp (KodeReport, KodeData, Status, Keterangan, UserName, TglEntry)
VALUES (@p0, @p1, @p2, @p3, @p4, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));

-- kode: getReportList/RPT_DOKUMEN report
SELECT KodeSPK || '_' || TypeUnit AS Kode, KodeSPK AS SPK, TypeUnit AS Unit, NamaCust AS Customer, Kendala,
       CASE IsClose WHEN '1' THEN 'CLOSE' ELSE 'OPEN' END AS Status
  FROM ReportDokumenUnit ORDER BY KodeSPK;

-- kode: REPORTDOCUMENTKENDALA
-- p0 the SPK, p1 the unit type -> the problem note (Keterangan) and its close flag (Type).
SELECT KodeSPK AS Kode, Kendala AS Keterangan, IsClose AS Type FROM ReportDokumenUnit WHERE KodeSPK = @p0 AND TypeUnit = @p1;

-- kode: REPORTDOCUMENTKENDALAMODIF
-- p0 the SPK, p1 the unit type, p2 the note (quotes doubled), p3 the close flag.
INSERT INTO ReportDokumenUnit (KodeSPK, TypeUnit, Kendala, IsClose, UserName, TglEntry)
VALUES (@p0, @p1, replace(@p2, '''''', ''''), COALESCE(NULLIF(@p3, ''), '0'), @username, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'))
ON CONFLICT (KodeSPK, TypeUnit) DO UPDATE SET Kendala = excluded.Kendala, IsClose = excluded.IsClose,
    UserName = excluded.UserName, TglEntry = excluded.TglEntry;

-- kode: getReportList/RPT_STAFF report
SELECT KodeStaff AS Kode, NamaLengkap AS Nama, NamaJabatan AS Jabatan, Telp FROM MasterStaff WHERE Aktif = 1 ORDER BY KodeStaff;

-- kode: RPTF_MASTER report
-- Prospects per sales and status: p0 a supervisor's code, a sales code or '%' (all), p1 the city
-- ('%' all), p2 and p3 the dates. KodeStaff is the row's id for the count buttons.
SELECT s.KodeStaff, s.NamaLengkap AS Sales, COUNT(CASE p.Status WHEN 'BARU' THEN 1 END) AS BARU,
       COUNT(CASE p.Status WHEN 'PROSES' THEN 1 END) AS PROSES, COUNT(CASE p.Status WHEN 'SELESAI' THEN 1 END) AS SELESAI,
       COUNT(p.Kode) AS TOTAL
  FROM MasterStaff s LEFT JOIN ReportProspek p ON p.KodeStaff = s.KodeStaff AND p.TglEntry BETWEEN @p2 AND @p3
       AND (COALESCE(@p1, '%') IN ('', '%') OR p.Kota = @p1)
 WHERE s.Jabatan = 'sales' AND s.Aktif = 1 AND (@p0 = '%' OR s.kodesupervisior = @p0 OR s.KodeStaff = @p0)
 GROUP BY s.KodeStaff ORDER BY s.NamaLengkap;

-- kode: RPTF_DETAIL report
-- p0 the sales, p1 the status counted (TOTAL every status), p2 and p3 the dates, p4 the city.
SELECT Kode, Nama, Telp, Kota, Status, TglEntry AS Tanggal
  FROM ReportProspek
 WHERE KodeStaff = @p0 AND (@p1 = 'TOTAL' OR Status = @p1) AND TglEntry BETWEEN @p2 AND @p3
   AND (COALESCE(@p4, '%') IN ('', '%') OR Kota = @p4)
 ORDER BY Kode;

-- kode: REPORTBOOKINGSTAFF report
-- Report Booking: bookings per staff and booking status. p0 a supervisor's code (his team and
-- himself), a staff code, 'OTHER' (staff outside the sales teams) or '%' (all); p1 the unit's
-- status ('1' SHOW, '0' NOSHOW, '%' all); p2 and p3 the booking dates. KodeStaff is the row's id
-- for the count buttons.
SELECT s.KodeStaff, s.UserName, s.NamaLengkap, COUNT(CASE b.StatusBooking WHEN 'CREATE' THEN 1 END) AS "CREATE",
       COUNT(CASE b.StatusBooking WHEN 'RESCHEDULE' THEN 1 END) AS RESCHEDULE, COUNT(CASE b.StatusBooking WHEN 'WORKSHOP' THEN 1 END) AS WORKSHOP,
       COUNT(CASE b.StatusBooking WHEN 'BATAL' THEN 1 END) AS BATAL, COUNT(b.Kode) AS TOTAL
  FROM MasterStaff s LEFT JOIN Booking b ON b.KodeStaff = s.KodeStaff AND date(b.TglBooking) BETWEEN @p2 AND @p3
       AND (@p1 = '%' OR b.StatusUnit = CASE @p1 WHEN '1' THEN 'SHOW' ELSE 'NOSHOW' END)
 WHERE s.Aktif = 1 AND (@p0 = '%' OR s.KodeStaff = @p0 OR s.kodesupervisior = @p0
       OR @p0 = 'OTHER' AND s.Jabatan NOT IN ('sales', 'supervisor'))
 GROUP BY s.KodeStaff ORDER BY s.NamaLengkap;

-- kode: REPORTBOOKINGDETAIL report
-- The bookings behind one count: p0 the staff, p1 the booking status counted (TOTAL every
-- status), p2 and p3 the dates, p4 the unit's status as in REPORTBOOKINGSTAFF.
SELECT Kode, NamaBooking AS Nama, TglBooking AS Tanggal, NOPOL, TypeUnit AS Unit, StatusBooking AS Status,
       StatusUnit, NoTelpn, Keterangan
  FROM Booking
 WHERE KodeStaff = @p0 AND (@p1 = 'TOTAL' OR StatusBooking = @p1) AND date(TglBooking) BETWEEN @p2 AND @p3
   AND (@p4 = '%' OR StatusUnit = CASE @p4 WHEN '1' THEN 'SHOW' ELSE 'NOSHOW' END)
 ORDER BY TglBooking;

-- kode: GETDATAKOTACUST
-- p0 a supervisor's or sales code, or '%' -> the cities of their customers.
SELECT DISTINCT c.Kota AS Kode, c.Kota AS Keterangan
  FROM MasterCustomer c JOIN MasterStaff s ON s.KodeStaff = c.KodeStaff
 WHERE COALESCE(c.Kota, '') <> '' AND (@p0 = '%' OR s.kodesupervisior = @p0 OR s.KodeStaff = @p0) ORDER BY c.Kota;

-- kode: reportNew
-- staff a supervisor's or sales code ('%' all), startdate, enddate, kota ('%' all) -> per active
-- sales the customers whose status dates from the range, counted by status; with unit (the sales
-- scope, '%' all) the same per model of interest (the answer to a "Model yang diminati" question).
WITH c AS (
    SELECT c.*, s.UserName, s.NamaLengkap, s.kodesales, s.kodesupervisior, s.Aktif AS StaffAktif,
           (SELECT d.Keterangan FROM DetailCustomer d JOIN MasterPertanyaan q ON q.Kode = d.KodeSoal
             WHERE d.KodeCust = c.Kode AND q.Keterangan = 'Model yang diminati') AS Model
      FROM MasterCustomer c JOIN MasterStaff s ON s.KodeStaff = c.KodeStaff
     WHERE substr(c.TanggalStatus, 1, 10) BETWEEN @startdate AND @enddate AND (@kota = '%' OR c.Kota = @kota)
)
SELECT s.UserName, s.NamaLengkap, s.kodesales, s.kodesupervisior, upper(s.Jabatan) AS Jabatan,
       COUNT(CASE c.Status WHEN 'SUSPECT' THEN 1 END) AS LEADS, COUNT(CASE c.Status WHEN 'PROSPECT' THEN 1 END) AS PROSPECT,
       COUNT(CASE c.Status WHEN 'HOTPROSPECT LOW' THEN 1 END) AS HOTPROSPECTLOW, COUNT(CASE c.Status WHEN 'HOTPROSPECT MEDIUM' THEN 1 END) AS HOTPROSPECTMED,
       COUNT(CASE c.Status WHEN 'HOTPROSPECT HIGH' THEN 1 END) AS HOTPROSPECTHIGH, COUNT(CASE c.Status WHEN 'SPK' THEN 1 END) AS SPK,
       0 AS EDITSPK, COUNT(CASE c.Status WHEN 'PEMBATALAN SPK' THEN 1 END) AS BATALSPK, COUNT(CASE c.Status WHEN 'LUNAS' THEN 1 END) AS LUNAS,
       COUNT(CASE c.Status WHEN 'FOLLOW UP' THEN 1 END) AS FOLLOWUP, COUNT(CASE c.Status WHEN 'PLANTSPK' THEN 1 END) AS PLANTSPK,
       COUNT(CASE c.Status WHEN 'SUSPEND' THEN 1 END) AS SUSPEND, COUNT(CASE c.Status WHEN 'STOP FOLLOWUP' THEN 1 END) AS STOPFU
  FROM MasterStaff s LEFT JOIN c ON c.KodeStaff = s.KodeStaff
 WHERE @unit IS NULL AND s.Jabatan = 'sales' AND s.Aktif = 1 AND (@staff = '%' OR s.kodesupervisior = @staff OR s.KodeStaff = @staff)
 GROUP BY s.KodeStaff
UNION ALL
SELECT c.Model, c.Model, '', '', '',
       COUNT(CASE c.Status WHEN 'SUSPECT' THEN 1 END), COUNT(CASE c.Status WHEN 'PROSPECT' THEN 1 END),
       COUNT(CASE c.Status WHEN 'HOTPROSPECT LOW' THEN 1 END), COUNT(CASE c.Status WHEN 'HOTPROSPECT MEDIUM' THEN 1 END),
       COUNT(CASE c.Status WHEN 'HOTPROSPECT HIGH' THEN 1 END), COUNT(CASE c.Status WHEN 'SPK' THEN 1 END),
       0, COUNT(CASE c.Status WHEN 'PEMBATALAN SPK' THEN 1 END), COUNT(CASE c.Status WHEN 'LUNAS' THEN 1 END),
       COUNT(CASE c.Status WHEN 'FOLLOW UP' THEN 1 END), COUNT(CASE c.Status WHEN 'PLANTSPK' THEN 1 END),
       COUNT(CASE c.Status WHEN 'SUSPEND' THEN 1 END), COUNT(CASE c.Status WHEN 'STOP FOLLOWUP' THEN 1 END)
  FROM c
 WHERE @unit IS NOT NULL AND c.Model IS NOT NULL AND c.StaffAktif = 1
   AND (@unit = '%' OR c.kodesupervisior = @unit OR c.KodeStaff = @unit)
 GROUP BY c.Model
 ORDER BY 2;

-- kode: reportdetailnew
-- The customers behind one count: staff the sales' user name (or, with kodesales set, the model
-- within the sales scope kodesales), statuscust ('%' all), startdate, enddate, kota, search; page
-- (from 1) of rows. UmurCust each customer's age in days.
SELECT c.Kode, c.KodeStaff, c.Nama, c.Status, c.TanggalStatus, c.TanggalLastFollowUP, c.StatusAwal, c.NoTelpn,
       c.Alamat, c.Kota, c.NotaSPK, c.NamaCustAltius, c.CreateDate, s.NamaLengkap AS NamaSales,
       CAST(julianday('now', 'localtime') - julianday(c.CreateDate) AS INTEGER) AS UmurCust
  FROM MasterCustomer c JOIN MasterStaff s ON s.KodeStaff = c.KodeStaff
 WHERE substr(c.TanggalStatus, 1, 10) BETWEEN @startdate AND @enddate AND (COALESCE(@kota, '') IN ('', '%') OR c.Kota = @kota)
   AND (@statuscust = '%' OR c.Status = @statuscust)
   AND (COALESCE(@kodesales, '') = '' AND s.UserName = @staff
        OR COALESCE(@kodesales, '') <> '' AND s.Aktif = 1 AND (@kodesales = '%' OR s.kodesupervisior = @kodesales OR s.KodeStaff = @kodesales)
           AND EXISTS (SELECT 1 FROM DetailCustomer d JOIN MasterPertanyaan q ON q.Kode = d.KodeSoal
                        WHERE d.KodeCust = c.Kode AND q.Keterangan = 'Model yang diminati' AND d.Keterangan = @staff))
   AND (@search IS NULL OR c.Nama LIKE '%' || @search || '%')
 ORDER BY c.Nama
 LIMIT CAST(@rows AS INTEGER) OFFSET (CAST(@page AS INTEGER) - 1) * CAST(@rows AS INTEGER);

-- kode: detailReportAction/ACTIONREPORT_20200924115750
-- The sales report's note on a sales person: p0 the user name, p1 the note.
INSERT INTO ReportCatatanSales (KodeAction, Kode, Catatan, UserName, TglEntry)
VALUES (@kode, @p0, @p1, @username, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));

-- kode: detailReportAction/ACTIONREPORT_20200924133443
-- The sales report detail's note on a customer: p0 the customer, p1 the note.
INSERT INTO ReportCatatanSales (KodeAction, Kode, Catatan, UserName, TglEntry)
VALUES (@kode, @p0, @p1, @username, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));

-- kode: getReportList/RPT_PELANGGAN report
-- The customers: every one for an administrator, else the staff's own and those of the sales he
-- supervises. Kode is the link of the pagedetailcust action.
SELECT c.Kode, c.Nama, c.Status, c.Kota, s.NamaLengkap AS Sales
  FROM MasterCustomer c JOIN MasterStaff s ON s.KodeStaff = c.KodeStaff JOIN MasterStaff u ON u.KodeStaff = @kodestaff
 WHERE u.Jabatan = 'administrator' OR c.KodeStaff = u.KodeStaff OR s.kodesupervisior = u.KodeStaff
 ORDER BY c.Nama;
