-- Reports seed (issue 7): the report list, each report's settings and actions, their options,
-- and a few prospects, document problems and customers for the reports to show.

INSERT OR IGNORE INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('SHOWPHONEADDRESS', 'Lihat telepon dan alamat', 'administrator', 'Administrator', 20),
    ('MODIFIKENDALADOC', 'Ubah kendala dokumen', 'administrator', 'Administrator', 21),
    ('ADDNOTESALES', 'Catatan sales', 'administrator', 'Administrator', 22);

INSERT INTO MasterReport (Kode, Keterangan, QueryReport, Type, LinkDetail, DetailReport, Urutan, QueryDetail, useRangeDate, GroupReport, KeteranganGroup, KodeWarna, Jabatan) VALUES
    ('RPT_PROSPEK', 'Daftar Prospek', 'prospek', 'GRID', 0, 'Prospek per sales dengan catatannya', 1, 'catatan prospek :linkmaster', '1', 'PJ', 'Penjualan', '#c8e6c9', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_SALES', 'Report Sales', 'salesreport', 'PAGE', 0, 'Status customer per sales', 2, '', '0', 'PJ', 'Penjualan', '#c8e6c9', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_UNIT', 'Report Unit', 'unitreport', 'PAGE', 0, 'Status customer per unit', 3, '', '0', 'PJ', 'Penjualan', '#c8e6c9', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_FILTER', 'Rekap Prospek', 'reportfilter#2#RPTF_MASTER#RPTF_DETAIL', 'PAGE', 0, 'Jumlah prospek per sales dan status', 4, '', '0', 'PJ', 'Penjualan', '#c8e6c9', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_DOKUMEN', 'Kendala Dokumen Unit', 'dokumen', 'GRID', 0, 'Kendala dokumen unit terjual', 1, '', '0', 'DK', 'Dokumen', '#ffe0b2', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_STAFF', 'Staff Aktif', 'staff', 'GRID', 0, 'Staff yang aktif', 1, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR'),
    ('RPT_BOOKING', 'Report Booking', 'reportbooking', 'PAGE', 0, 'Booking per staff', 2, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_SBE', 'Reminder SBE', 'remindersbe', 'PAGE', 0, 'Reminder servis berkala', 3, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_QUOTE', 'Riwayat Quotation', 'quotelist', 'PAGE', 0, 'Quote yang sudah tampil', 4, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR#SUPERVISOR'),
    ('RPT_LAIN', 'Halaman Lain', 'halamanlain', 'PAGE', 0, 'Halaman yang belum ada', 5, '', '0', 'UM', 'Umum', '#e1f5fe', 'ADMINISTRATOR#SUPERVISOR');

INSERT INTO ReportSetting (Kode, KodeLinked, Keterangan, Type, Data, LinkDetail, Urutan, SettingColumn, IsSetting, HakAkses, IsMaster) VALUES
    ('RPT_PROSPEK_HIDE', 'RPT_PROSPEK', '', 'HIDECOLUMN', 'KodeStaff', '', '1', '', '1', '%', '1'),
    ('RPT_PROSPEK_WIDTH', 'RPT_PROSPEK', '', 'WIDTHCOLUMN', 'Nama=150#Telp=130', '', '1', '', '1', '%', '1'),
    ('RPT_PROSPEK_SHOW', 'RPT_PROSPEK', '', 'SHOW', 'FILTERDATA', '', '1', '', '1', '%', '1'),
    ('RPT_PROSPEK_FILTER', 'RPT_PROSPEK', '', 'FILTERDATA', '%', '', '1', '', '1', '%', '1'),
    ('RPT_PROSPEK_SORT', 'RPT_PROSPEK', '', 'USESORTING', '1', '', '1', '', '1', '%', '1'),
    ('RPT_PROSPEK_EXPORT', 'RPT_PROSPEK', '', 'EXPORTEXCEL', '1', '', '1', '', '1', '%', '1'),
    ('RPT_PROSPEK_TGL', 'RPT_PROSPEK', '', 'DATACOLUMNACTION', 'Tanggal', '', '2', '', '1', '%', '1'),
    ('RPT_PROSPEK_HASIL', 'RPT_PROSPEK', '', 'DATACOLUMNACTION', 'Hasil', '', '1', '', '1', '%', '1'),
    ('RPT_PROSPEK_SOAL', 'RPT_PROSPEK', '', 'DATACOLUMNACTION', 'SOAL', '', '30', '[{"Kode":"Catatan","Keterangan":"Catatan Prospek","Type":"FREETEXT"}]', '1', '%', '1'),
    ('ACT_SELESAI', 'RPT_PROSPEK', 'Selesai', 'ACTION', '', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_INFO', 'RPT_PROSPEK', 'Info', 'ACTIONINFO', '', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_REVIEW', 'RPT_PROSPEK', 'Review', 'ACTIONREVIEW', '1', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_LIHAT', 'RPT_PROSPEK', 'Lihat', 'ACTIONREVIEW', 'noaction', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_CATAT', 'RPT_PROSPEK', 'Catat', 'ACTIONINPUT', 'Tanggal#Hasil#Catatan', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_UBAH', 'RPT_PROSPEK', 'Ubah', 'ACTIONUPDATE', 'Nama#Kota', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_FU', 'RPT_PROSPEK', 'FollowUp', 'FOLLOWUP', 'Dihubungi:Tertarik#Belum_Tertarik,Tidak_Diangkat', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_RIWAYAT', 'RPT_PROSPEK', 'Riwayat', 'DETAIL', '', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_WA', 'RPT_PROSPEK', 'WA', 'SENDWHATSAPP', '', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_SERVIS', 'RPT_PROSPEK', 'Servis', 'PAGE', 'historynoka', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_BOOKING', 'RPT_PROSPEK', 'Booking', 'PAGE', 'pagemrabooking', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_JADWAL', 'RPT_PROSPEK', 'Jadwal', 'PAGE', 'pagedetailbooking', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_UNITM', 'RPT_PROSPEK', 'Unit', 'PAGE', 'detailmachingunit', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_CLEANSING', 'RPT_PROSPEK', 'Cleansing', 'PAGE', 'fucleasingunit', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_BARU', 'RPT_PROSPEK', 'Baru', 'PAGE', 'halamanbaru', 'Column1', '1', '', '0', '%', '1'),
    ('ACT_HAPUS', 'RPT_PROSPEK', 'Hapus', 'ACTION', '', 'Column1', '1', '', '0', 'administrator', '1'),
    ('RPT_PROSPEKD_WIDTH', 'RPT_PROSPEK', '', 'WIDTHCOLUMN', 'Catatan=250', '', '1', '', '1', '%', '0'),
    ('RPT_DOKUMEN_HIDE', 'RPT_DOKUMEN', '', 'HIDECOLUMN', 'Kode', '', '1', '', '1', '%', '1'),
    ('ACT_KENDALA', 'RPT_DOKUMEN', 'Kendala', 'PAGE', 'pagedetaildokumen', 'Column1', '1', '', '0', '%', '1'),
    ('RPTF_HIDE', 'RPT_FILTER', '', 'HIDECOLUMN', 'KodeStaff', '', '1', '', '1', '%', '1'),
    ('RPTF_NORMAL', 'RPT_FILTER', '', 'NORMALCOLUMN', 'Sales', '', '1', '', '1', '%', '1'),
    ('RPTF_FILTER', 'RPT_FILTER', '', 'FILTERDATA', '%', '', '1', '', '1', '%', '1'),
    ('RPTF_EXPORT', 'RPT_FILTER', '', 'EXPORTEXCEL', '1', '', '1', '', '1', '%', '1'),
    ('ACTF_MATCHING', 'RPT_FILTER', 'Matching', 'PAGE', 'pagematchingspk', 'Column1', '1', '', '0', '%', '1'),
    ('RPTFD_SORT', 'RPT_FILTER', '', 'USESORTING', '1', '', '1', '', '1', '%', '0'),
    ('RPTFD_EXPORT', 'RPT_FILTER', '', 'EXPORTEXCEL', '1', '', '1', '', '1', '%', '0'),
    ('ACTF_SELESAI', 'RPT_FILTER', 'Selesai', 'ACTION', '', 'Column1', '1', '', '0', '%', '0');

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

INSERT INTO ReportPelanggan (Kode, Nama, NoTelpn, Kota, TypeUnit, Status, KodeStaff, TglStatus, TglFU) VALUES
    ('C001', 'Gita Permata', '081322220001', 'Malang', 'AVANZA', 'SUSPECT', 'STF003', date('now', 'localtime'), NULL),
    ('C002', 'Hadi Santoso', '081322220002', 'Malang', 'AVANZA', 'PROSPECT', 'STF003', date('now', 'localtime'), date('now', 'localtime')),
    ('C003', 'Indra Wijaya', '081322220003', 'Batu', 'XENIA', 'SPK', 'STF003', date('now', 'localtime'), NULL),
    ('C004', 'Joko Susilo', '081322220004', 'Malang', 'XENIA', 'SUSPECT', 'STF005', date('now', 'localtime'), NULL),
    ('C005', 'Kiki Amalia', '081322220005', 'Batu', 'AVANZA', 'SUSPECT', 'STF005', date('now', 'localtime'), NULL),
    ('C006', 'Lina Marlina', '081322220006', 'Malang', 'AVANZA', 'LUNAS', 'STF003', date('now', 'localtime', '-40 days'), NULL);
