-- Reports (issue 7). The report grid's kodes are generic: getReportList, getDetailReportList,
-- detailReportAction, detailReportActionInfo and getDetailReportAction run "METHOD/KODE", KODE
-- being the form's kode (the report, or the action of a ReportSetting row); a report of another
-- part adds its own METHOD/KODE entries. Dates come as yyyy-MM-dd.

-- kode: REPORTMASTERLIST
-- p0 the role, upper-case -> the active reports that role sees.
SELECT Kode, Keterangan, QueryReport, Type, LinkDetail, DetailReport, Urutan, QueryDetail, useRangeDate, FilterText,
       MessageNotif, GroupReport, KeteranganGroup, KodeWarna, CreateBy, CreateDate, Aktif
  FROM MasterReport
 WHERE Aktif = 1 AND (Jabatan = '%' OR instr('#' || Jabatan || '#', '#' || @p0 || '#') > 0)
 ORDER BY GroupReport, Urutan;

-- kode: REPORTACTIONDATANEW
-- p0 the report, p1 '1' its list or '0' its detail pages -> its settings and row actions.
SELECT Kode, KodeLinked, Keterangan, Type, Data, LinkDetail, Urutan, SettingColumn, IsSetting, HakAkses, IsMaster
  FROM ReportSetting WHERE KodeLinked = @p0 AND IsMaster = @p1 ORDER BY rowid;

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
