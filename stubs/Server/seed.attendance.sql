-- Attendance: the offices (the main office in Malang where the app centres its map).

INSERT INTO KaryawanAbsenLokasi (Id, Latitude, Longitude, Akurasi, Aktif, Alamat, Kota) VALUES
    (1, '-7.936564', '112.626447', 100, 1, 'Jl. Soekarno Hatta 1', 'Malang'),
    (2, '-7.265757', '112.734146', 150, 1, 'Jl. Basuki Rahmat 2', 'Surabaya'),
    (3, '-7.982300', '112.630400', 100, 0, 'Jl. Kawi 9 (tutup)', 'Malang');

INSERT INTO FormIzinFilter (KodeAPI, Kode, Keterangan, LinkedCode, Urutan) VALUES
    ('Filter', 'Staff', 'Izin Saya', '0', 1),
    ('Filter', 'NEEDAPPROVE', 'Perlu Approve', '0', 2),
    ('Filter', 'ALL', 'Semua Izin', '0', 3),
    ('DBLOAD', 'DB', 'HRD', '0', 1),
    ('Jenis', 'CUTI', 'Cuti', '1', 1),
    ('Jenis', 'SAKIT', 'Sakit', '0', 2),
    ('Jenis', 'DINAS', 'Dinas Luar', '0', 3),
    ('Tipe', 'TAHUNAN', 'Cuti Tahunan', '1', 1),
    ('Tipe', 'MELAHIRKAN', 'Cuti Melahirkan', '0', 2),
    ('Tipe', 'BERSAMA', 'Cuti Bersama', '0', 3),
    ('JumlahTipe', '0', 'Tidak Ada', '0', 1),
    ('JumlahTipe', '1', '1 Kali', '0', 2),
    ('JumlahTipe', '2', '2 Kali', '0', 3);

-- HRD (the administrator) makes and sees every form, may remove a form's person in charge and
-- may date a leave 7 days back (FORMIZINMINDATE's value is its NamaJabatan).
INSERT INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('MANAGEFORMIZIN', 'Buat form izin', 'administrator', 'Administrator', 20),
    ('SHOWALLFORMIZIN', 'Lihat semua form izin', 'administrator', 'Administrator', 21),
    ('CANREMOVEMAINSTAFF', 'Hapus penanggung jawab izin', 'administrator', 'Administrator', 22),
    ('FORMIZINMINDATE', 'Batas mundur tanggal izin', 'administrator', '7', 23);

-- Forms HRD has made this month: one still open for Budi Sales, two of Toni's
-- waiting for approval.
INSERT INTO FormIzin (Kode, KodeStaff, Jenis, Tipe, JumlahTipe, NextTipe, DBLoad, Status, Operator, TglEntry) VALUES
    ('IZN00001', 'STF003', 'CUTI', 'TAHUNAN', '0', '', 'HRD', 'OPEN', 'STF001', strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    ('IZN00002', 'STF005', 'SAKIT', '', '', '', 'HRD', 'NEEDAPPROVE', 'STF001', strftime('%Y-%m-%d %H:%M:%f','now','localtime')),
    ('IZN00003', 'STF005', 'DINAS', '', '', '', 'HRD', 'NEEDAPPROVE', 'STF001', strftime('%Y-%m-%d %H:%M:%f','now','localtime'));
INSERT INTO FormIzinStaff (KodeForm, KodeStaff) VALUES
    ('IZN00001', 'STF003'), ('IZN00002', 'STF005'), ('IZN00003', 'STF005');
INSERT INTO FormIzinTanggal (KodeForm, No, TglAwal, TglAkhir, Keterangan) VALUES
    ('IZN00002', 1, date('now','localtime'), date('now','localtime','+1 day'), 'Demam, surat dokter menyusul'),
    ('IZN00003', 1, date('now','localtime','+3 day'), date('now','localtime','+3 day'), 'Pameran di Batu');

-- The attendance report ("Lihat Report Absensi" opens the report named "log absensi").
INSERT INTO MasterReport (Kode, Keterangan, QueryReport, Type, Urutan, useRangeDate, GroupReport, KeteranganGroup, Jabatan) VALUES
    ('REPORT_LOGABSENSI', 'Log Absensi', 'logabsensi', 'GRID', 20, '1', 'ABSENSI', 'Absensi', '%');

-- The row buttons of the leave form grid (PageAbsenMasterIzin), for the approvers: approve, the
-- dates, a review that approves on Accept.
INSERT INTO ReportAction (KodeReport, IsMaster, Kode, Keterangan, KodeLinked, Type, Data, LinkDetail, Urutan, IsSetting, HakAkses) VALUES
    ('FORMIZINMASTERDATA', '1', 'APPROVEFORMIZIN', 'Approve', 'FORMIZINMASTERDATA', 'ACTION', '', 'Column1', '1', '0', 'supervisor#administrator'),
    ('FORMIZINMASTERDATA', '1', 'INFOFORMIZIN', 'Tanggal', 'FORMIZINMASTERDATA', 'ACTIONINFO', '', 'Column1', '2', '0', 'supervisor#administrator'),
    ('FORMIZINMASTERDATA', '1', 'REVIEWFORMIZIN', 'Review', 'FORMIZINMASTERDATA', 'ACTIONREVIEW', '1', 'Column1', '3', '0', 'supervisor#administrator');
