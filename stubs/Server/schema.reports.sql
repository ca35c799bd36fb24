-- Reports (issue 7): the report list, each report's settings and row actions, option lists, and
-- the small tables that the seeded reports read and write.

-- The report list (REPORTMASTERLIST): the fields of Service/Respons/MasterReport.cs. Type PAGE
-- opens the page QueryReport names, any other Type the report grid; Jabatan holds the roles that
-- see the report, upper-case and '#'-separated, or '%' for every role.
CREATE TABLE IF NOT EXISTS MasterReport (
    Kode TEXT PRIMARY KEY, Keterangan TEXT NOT NULL, QueryReport TEXT NOT NULL DEFAULT '', Type TEXT NOT NULL DEFAULT 'GRID',
    LinkDetail INTEGER NOT NULL DEFAULT 0, DetailReport TEXT NOT NULL DEFAULT '', Urutan INTEGER NOT NULL DEFAULT 1,
    QueryDetail TEXT NOT NULL DEFAULT '', useRangeDate TEXT NOT NULL DEFAULT '0', FilterText TEXT NOT NULL DEFAULT '',
    MessageNotif TEXT NOT NULL DEFAULT '', GroupReport TEXT NOT NULL DEFAULT '', KeteranganGroup TEXT NOT NULL DEFAULT '',
    KodeWarna TEXT NOT NULL DEFAULT '#ffffff', Jabatan TEXT NOT NULL DEFAULT '%', Aktif INTEGER NOT NULL DEFAULT 1,
    CreateBy TEXT NOT NULL DEFAULT '', CreateDate TEXT
);

-- Settings and row actions of a report (REPORTACTIONDATANEW): the fields of
-- Service/Respons/ModelUmum.cs. KodeLinked is the report; IsMaster '1' its list, '0' its detail
-- pages; IsSetting '1' a page setting (Type HIDECOLUMN, WIDTHCOLUMN, SHOW, FILTERDATA, USESORTING,
-- EXPORTEXCEL, DATACOLUMNACTION …), '0' a row action (Type ACTION, ACTIONINFO, ACTIONREVIEW,
-- ACTIONINPUT, ACTIONUPDATE, PAGE, FOLLOWUP, DETAIL, SENDWHATSAPP): Keterangan its button,
-- LinkDetail the column the button carries, HakAkses the roles or staff codes ('#'-separated, or
-- '%') that get it. An action's Kode is the kode of detailReportAction/KODE and its kin.
CREATE TABLE IF NOT EXISTS ReportSetting (
    Kode TEXT PRIMARY KEY, KodeLinked TEXT NOT NULL, Keterangan TEXT NOT NULL DEFAULT '', Type TEXT NOT NULL,
    Data TEXT NOT NULL DEFAULT '', LinkDetail TEXT NOT NULL DEFAULT '', Urutan TEXT NOT NULL DEFAULT '1',
    SettingColumn TEXT NOT NULL DEFAULT '', IsSetting TEXT NOT NULL DEFAULT '1', HakAkses TEXT NOT NULL DEFAULT '%',
    IsMaster TEXT NOT NULL DEFAULT '1'
);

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

-- Customers counted by the sales and unit reports (reportNew, reportdetailnew), with the status
-- names the app uses (SUSPECT, PROSPECT, HOTPROSPECT LOW|MEDIUM|HIGH, SPK, PEMBATALAN SPK, LUNAS …).
CREATE TABLE IF NOT EXISTS ReportPelanggan (
    Kode TEXT PRIMARY KEY, Nama TEXT NOT NULL, NoTelpn TEXT NOT NULL DEFAULT '', Kota TEXT NOT NULL DEFAULT '',
    TypeUnit TEXT NOT NULL DEFAULT '', Status TEXT NOT NULL, KodeStaff TEXT NOT NULL, TglStatus TEXT NOT NULL, TglFU TEXT
);

-- Notes on a sales person or a customer written from the sales report (ADDNOTESALES).
CREATE TABLE IF NOT EXISTS ReportCatatanSales (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeAction TEXT, Kode TEXT, Catatan TEXT, UserName TEXT, TglEntry TEXT
);
