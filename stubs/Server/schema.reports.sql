-- Reports: option lists and the small tables that the seeded reports read and write.

-- The report list (REPORTMASTERLIST) lives in MasterReport, a report's settings and row actions
-- (REPORTACTIONDATANEW) in ReportAction: both are made by schema.customers.sql. A report's Jabatan
-- here holds the roles that see it, upper-case and '#'-separated, or '%'; an action's Kode is the
-- kode of detailReportAction/KODE and its kin.

-- The options of a FILTERDATA or DATACOLUMNACTION setting (getReportSetting), by the setting's Kode.
CREATE TABLE IF NOT EXISTS ReportPilihan (
    KodeSetting TEXT NOT NULL, Kode TEXT NOT NULL, Keterangan TEXT NOT NULL, Urutan INTEGER NOT NULL DEFAULT 1,
    PRIMARY KEY (KodeSetting, Kode)
);

-- Prospects (RPT_PROSPEK, RPTF_MASTER): Status BARU, PROSES or SELESAI; TglEntry yyyy-MM-dd.
CREATE TABLE IF NOT EXISTS ReportProspek (
    Kode TEXT PRIMARY KEY, Nama TEXT NOT NULL, Telp TEXT NOT NULL DEFAULT '', Alamat TEXT NOT NULL DEFAULT '',
    Kota TEXT NOT NULL DEFAULT '', Status TEXT NOT NULL DEFAULT 'BARU', KodeStaff TEXT NOT NULL, TglEntry TEXT NOT NULL
);

-- Notes on a prospect (the "Catat" action), shown on the prospect's detail page.
CREATE TABLE IF NOT EXISTS ReportProspekCatatan (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeProspek TEXT NOT NULL, Tanggal TEXT, Hasil TEXT, KodeHasil TEXT,
    Catatan TEXT, UserName TEXT, TglEntry TEXT
);

-- Follow-ups of a report's rows (REPORTFOLLOWUP).
CREATE TABLE IF NOT EXISTS ReportFollowUp (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeReport TEXT, KodeData TEXT, Status TEXT, Keterangan TEXT,
    UserName TEXT, TglEntry TEXT
);

-- Document problems of a sold unit, by SPK and unit type (RPT_DOKUMEN, REPORTDOCUMENTKENDALA):
-- IsClose '1' once closed.
CREATE TABLE IF NOT EXISTS ReportDokumenUnit (
    KodeSPK TEXT NOT NULL, TypeUnit TEXT NOT NULL, NamaCust TEXT NOT NULL DEFAULT '', Kendala TEXT NOT NULL DEFAULT '',
    IsClose TEXT NOT NULL DEFAULT '0', UserName TEXT, TglEntry TEXT,
    PRIMARY KEY (KodeSPK, TypeUnit)
);

-- Notes on a sales person or a customer written from the sales report (ADDNOTESALES).
CREATE TABLE IF NOT EXISTS ReportCatatanSales (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeAction TEXT, Kode TEXT, Catatan TEXT, UserName TEXT, TglEntry TEXT
);
