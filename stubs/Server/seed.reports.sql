-- Reports seed: the report list, each report's settings and actions, their options,
-- a few prospects and document problems, and the models the seeded customers want.

INSERT OR IGNORE INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('SHOWPHONEADDRESS', 'Lihat telepon dan alamat', 'administrator', 'Administrator', 20),
    ('MODIFIKENDALADOC', 'Ubah kendala dokumen', 'administrator', 'Administrator', 21),
    ('ADDNOTESALES', 'Catatan sales', 'administrator', 'Administrator', 22);

INSERT OR IGNORE INTO MasterReport (Kode, Keterangan, QueryReport, Type, LinkDetail, DetailReport, Urutan, QueryDetail, useRangeDate, GroupReport, KeteranganGroup, KodeWarna, Jabatan) VALUES
    ('RPT_PROSPEK', 'Daftar Prospek', 'prospek', 'GRID', 0, 'Prospek per sales dengan catatannya', 1, 'catatan prospek :linkmaster', '1', 'PJ', 'Penjualan', '#c8e6c9', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_SALES', 'Report Sales', 'salesreport', 'PAGE', 0, 'Status customer per sales', 2, '', '0', 'PJ', 'Penjualan', '#c8e6c9', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_UNIT', 'Report Unit', 'unitreport', 'PAGE', 0, 'Status customer per unit', 3, '', '0', 'PJ', 'Penjualan', '#c8e6c9', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_FILTER', 'Rekap Prospek', 'reportfilter#2#RPTF_MASTER#RPTF_DETAIL', 'PAGE', 0, 'Jumlah prospek per sales dan status', 4, '', '0', 'PJ', 'Penjualan', '#c8e6c9', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_PELANGGAN', 'Daftar Pelanggan', 'pelanggan', 'GRID', 0, 'Pelanggan per sales', 5, '', '0', 'PJ', 'Penjualan', '#c8e6c9', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_DOKUMEN', 'Kendala Dokumen Unit', 'dokumen', 'GRID', 0, 'Kendala dokumen unit terjual', 1, '', '0', 'DK', 'Dokumen', '#ffe0b2', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_STAFF', 'Staff Aktif', 'staff', 'GRID', 0, 'Staff yang aktif', 1, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR'),
    ('RPT_BOOKING', 'Report Booking', 'reportbooking', 'PAGE', 0, 'Booking per staff', 2, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_SBE', 'Reminder SBE', 'remindersbe', 'PAGE', 0, 'Reminder servis berkala', 3, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_QUOTE', 'Riwayat Quotation', 'quotelist', 'PAGE', 0, 'Quote yang sudah tampil', 4, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_LAIN', 'Halaman Lain', 'halamanlain', 'PAGE', 0, 'Halaman yang belum ada', 5, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR#SUPERVISOR');

INSERT OR IGNORE INTO ReportAction (KodeReport, IsMaster, Kode, Keterangan, KodeLinked, Type, Data, LinkDetail, Urutan, SettingColumn, IsSetting, HakAkses) VALUES
    ('RPT_PROSPEK', '1', 'RPT_PROSPEK_HIDE', '', 'RPT_PROSPEK', 'HIDECOLUMN', 'KodeStaff', '', '1', '', '1', '%'),
    ('RPT_PROSPEK', '1', 'RPT_PROSPEK_WIDTH', '', 'RPT_PROSPEK', 'WIDTHCOLUMN', 'Nama=150#Telp=130', '', '1', '', '1', '%'),
    ('RPT_PROSPEK', '1', 'RPT_PROSPEK_SHOW', '', 'RPT_PROSPEK', 'SHOW', 'FILTERDATA', '', '1', '', '1', '%'),
    ('RPT_PROSPEK', '1', 'RPT_PROSPEK_FILTER', '', 'RPT_PROSPEK', 'FILTERDATA', '%', '', '1', '', '1', '%'),
    ('RPT_PROSPEK', '1', 'RPT_PROSPEK_SORT', '', 'RPT_PROSPEK', 'USESORTING', '1', '', '1', '', '1', '%'),
    ('RPT_PROSPEK', '1', 'RPT_PROSPEK_EXPORT', '', 'RPT_PROSPEK', 'EXPORTEXCEL', '1', '', '1', '', '1', '%'),
    ('RPT_PROSPEK', '1', 'RPT_PROSPEK_TGL', '', 'RPT_PROSPEK', 'DATACOLUMNACTION', 'Tanggal', '', '2', '', '1', '%'),
    ('RPT_PROSPEK', '1', 'RPT_PROSPEK_HASIL', '', 'RPT_PROSPEK', 'DATACOLUMNACTION', 'Hasil', '', '1', '', '1', '%'),
    ('RPT_PROSPEK', '1', 'RPT_PROSPEK_SOAL', '', 'RPT_PROSPEK', 'DATACOLUMNACTION', 'SOAL', '', '30', '[{"Kode":"Catatan","Keterangan":"Catatan Prospek","Type":"FREETEXT"}]', '1', '%'),
    ('RPT_PROSPEK', '1', 'ACT_SELESAI', 'Selesai', 'RPT_PROSPEK', 'ACTION', '', 'Column1', '1', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_INFO', 'Info', 'RPT_PROSPEK', 'ACTIONINFO', '', 'Column1', '2', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_REVIEW', 'Review', 'RPT_PROSPEK', 'ACTIONREVIEW', '1', 'Column1', '3', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_LIHAT', 'Lihat', 'RPT_PROSPEK', 'ACTIONREVIEW', 'noaction', 'Column1', '4', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_CATAT', 'Catat', 'RPT_PROSPEK', 'ACTIONINPUT', 'Tanggal#Hasil#Catatan', 'Column1', '5', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_UBAH', 'Ubah', 'RPT_PROSPEK', 'ACTIONUPDATE', 'Nama#Kota', 'Column1', '6', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_FU', 'FollowUp', 'RPT_PROSPEK', 'FOLLOWUP', 'Dihubungi:Tertarik#Belum_Tertarik,Tidak_Diangkat', 'Column1', '7', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_RIWAYAT', 'Riwayat', 'RPT_PROSPEK', 'DETAIL', '', 'Column1', '8', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_WA', 'WA', 'RPT_PROSPEK', 'SENDWHATSAPP', '', 'Column1', '9', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_SERVIS', 'Servis', 'RPT_PROSPEK', 'PAGE', 'historynoka', 'Column1', '10', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_BOOKING', 'Booking', 'RPT_PROSPEK', 'PAGE', 'pagemrabooking', 'Column1', '11', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_JADWAL', 'Jadwal', 'RPT_PROSPEK', 'PAGE', 'pagedetailbooking', 'Column1', '12', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_UNITM', 'Unit', 'RPT_PROSPEK', 'PAGE', 'detailmachingunit', 'Column1', '13', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_CLEANSING', 'Cleansing', 'RPT_PROSPEK', 'PAGE', 'fucleasingunit', 'Column1', '14', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_BARU', 'Baru', 'RPT_PROSPEK', 'PAGE', 'halamanbaru', 'Column1', '15', '', '0', '%'),
    ('RPT_PROSPEK', '1', 'ACT_HAPUS', 'Hapus', 'RPT_PROSPEK', 'ACTION', '', 'Column1', '16', '', '0', 'administrator'),
    ('RPT_PROSPEK', '0', 'RPT_PROSPEKD_WIDTH', '', 'RPT_PROSPEK', 'WIDTHCOLUMN', 'Catatan=250', '', '1', '', '1', '%'),
    ('RPT_DOKUMEN', '1', 'RPT_DOKUMEN_HIDE', '', 'RPT_DOKUMEN', 'HIDECOLUMN', 'Kode', '', '1', '', '1', '%'),
    ('RPT_DOKUMEN', '1', 'ACT_KENDALA', 'Kendala', 'RPT_DOKUMEN', 'PAGE', 'pagedetaildokumen', 'Column1', '1', '', '0', '%'),
    ('RPT_FILTER', '1', 'RPTF_HIDE', '', 'RPT_FILTER', 'HIDECOLUMN', 'KodeStaff', '', '1', '', '1', '%'),
    ('RPT_FILTER', '1', 'RPTF_NORMAL', '', 'RPT_FILTER', 'NORMALCOLUMN', 'Sales', '', '1', '', '1', '%'),
    ('RPT_FILTER', '1', 'RPTF_FILTER', '', 'RPT_FILTER', 'FILTERDATA', '%', '', '1', '', '1', '%'),
    ('RPT_FILTER', '1', 'RPTF_EXPORT', '', 'RPT_FILTER', 'EXPORTEXCEL', '1', '', '1', '', '1', '%'),
    ('RPT_FILTER', '1', 'ACTF_MATCHING', 'Matching', 'RPT_FILTER', 'PAGE', 'pagematchingspk', 'Column1', '1', '', '0', '%'),
    ('RPT_FILTER', '0', 'RPTFD_SORT', '', 'RPT_FILTER', 'USESORTING', '1', '', '1', '', '1', '%'),
    ('RPT_FILTER', '0', 'RPTFD_EXPORT', '', 'RPT_FILTER', 'EXPORTEXCEL', '1', '', '1', '', '1', '%'),
    ('RPT_FILTER', '0', 'ACTF_SELESAI', 'Selesai', 'RPT_FILTER', 'ACTION', '', 'Column1', '2', '', '0', '%'),
    ('RPT_PELANGGAN', '1', 'ACT_PELANGGAN', 'Pelanggan', 'RPT_PELANGGAN', 'PAGE', 'pagedetailcust', 'Column1', '1', '', '0', '%');

INSERT INTO ReportPilihan (KodeSetting, Kode, Keterangan, Urutan) VALUES
    ('RPT_PROSPEK_FILTER', '%', 'Semua', 1), ('RPT_PROSPEK_FILTER', 'BARU', 'Baru', 2),
    ('RPT_PROSPEK_FILTER', 'PROSES', 'Proses', 3), ('RPT_PROSPEK_FILTER', 'SELESAI', 'Selesai', 4),
    ('RPT_PROSPEK_HASIL', 'H1', 'Tertarik', 1), ('RPT_PROSPEK_HASIL', 'H2', 'Belum tertarik', 2),
    ('RPT_PROSPEK_HASIL', 'H3', 'Minta dihubungi lagi', 3),
    ('RPTF_FILTER', '%', 'Semua Kota', 1), ('RPTF_FILTER', 'Malang', 'Malang', 2), ('RPTF_FILTER', 'Batu', 'Batu', 3);

INSERT INTO ReportProspek (Kode, Nama, Telp, Alamat, Kota, Status, KodeStaff, TglEntry) VALUES
    ('P001', 'Citra Lestari', '081311110001', 'Jl. Bromo 1', 'Malang', 'BARU', 'STF003', date('now', 'localtime')),
    ('P002', 'Dedi Kurniawan', '081311110002', 'Jl. Panderman 2', 'Batu', 'PROSES', 'STF003', date('now', 'localtime')),
    ('P003', 'Eka Putri', '081311110003', 'Jl. Kawi 3', 'Malang', 'SELESAI', 'STF005', date('now', 'localtime')),
    ('P004', 'Fajar Nugroho', '081311110004', 'Jl. Ijen 4', 'Malang', 'BARU', 'STF005', date('now', 'localtime', '-20 days'));

INSERT INTO ReportProspekCatatan (KodeProspek, Tanggal, Hasil, KodeHasil, Catatan, UserName, TglEntry) VALUES
    ('P001', date('now', 'localtime', '-1 days'), 'Tertarik', 'H1', 'Minta brosur', 'sales', datetime('now', 'localtime', '-1 days'));

INSERT INTO ReportFollowUp (KodeReport, KodeData, Status, Keterangan, UserName, TglEntry) VALUES
    ('RPT_PROSPEK', 'P001', 'Dihubungi-Tertarik', 'Sudah ditelepon', 'sales', datetime('now', 'localtime', '-1 days'));

INSERT INTO ReportDokumenUnit (KodeSPK, TypeUnit, NamaCust, Kendala, IsClose, UserName, TglEntry) VALUES
    ('SPK001', 'AVANZA', 'Citra Lestari', 'BPKB belum terbit', '0', 'admin', datetime('now', 'localtime', '-2 days')),
    ('SPK002', 'XENIA', 'Dedi Kurniawan', '', '0', '', NULL);

-- The model each of the sales' customers is interested in, as the add-customer wizard stores it
-- (the unit report counts by it).
INSERT OR IGNORE INTO DetailCustomer (Kode, KodeCust, KodeSoal, Keterangan, CreateBy, Operator) VALUES
    ('CST000001_S0002_20200330182916', 'CST000001', 'S0002_20200330182916', 'AVANZA', 'sales', 'sales'),
    ('CST000002_S0002_20200330182916', 'CST000002', 'S0002_20200330182916', 'RUSH', 'sales', 'sales'),
    ('CST000003_S0002_20200330182916', 'CST000003', 'S0002_20200330182916', 'AVANZA', 'sales', 'sales'),
    ('CST000004_S0002_20200330182916', 'CST000004', 'S0002_20200330182916', 'RUSH', 'sales', 'sales');
