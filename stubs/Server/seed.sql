-- Server stand-in seed: one staff per role (administrator, supervisor, sales) with known
-- passwords, an inactive user and a user locked to another device; the menu and the module
-- access of each role; the released version, equal to the app's own (Global.getVersiApps).

INSERT INTO MasterStaff (KodeStaff, UserName, Password, NamaLengkap, Alamat, Telp, Jabatan, NamaJabatan, SubJabatan, kodesales, kodesupervisior, Agama, TglLahir, NIP, TglMasuk, Aktif, LogedIn, DeviceID, DeviceName, DeviceOS) VALUES
    ('STF001', 'admin', 'admin123', 'Andi Administrator', 'Jl. Merdeka 1, Malang', '081200000001', 'administrator', 'Administrator', '', '', '', 'Islam', '1985-01-10', 'NIP001', '2015-03-01', 1, 0, '', '', ''),
    ('STF002', 'supervisor', 'spv123', 'Siti Supervisor', 'Jl. Ijen 2, Malang', '081200000002', 'supervisor', 'Supervisor', '', 'STF002', '', 'Islam', '1988-05-20', 'NIP002', '2016-07-01', 1, 0, '', '', ''),
    ('STF003', 'sales', 'sales123', 'Budi Sales', 'Jl. Soekarno Hatta 3, Malang', '081200000003', 'sales', 'Sales', '', 'STF003', 'STF002', 'Kristen', '1992-11-02', 'NIP003', '2019-01-15', 1, 0, '', '', ''),
    ('STF004', 'nonaktif', 'nonaktif123', 'Nina Nonaktif', 'Jl. Kawi 4, Malang', '081200000004', 'sales', 'Sales', '', 'STF004', 'STF002', 'Islam', '1990-02-14', 'NIP004', '2018-04-01', 0, 0, '', '', ''),
    ('STF005', 'terkunci', 'terkunci123', 'Toni Terkunci', 'Jl. Semeru 5, Malang', '081200000005', 'sales', 'Sales', '', 'STF005', 'STF002', 'Islam', '1993-08-17', 'NIP005', '2020-09-01', 1, 1, 'device-lain', 'Samsung SM-A515F', 'Android');

-- terkunci once signed in on the Android stand-in's default device (TALSAVEX_DEVICE_ID unset),
-- so UNLOCKKSMUSER from that device frees him.
INSERT INTO FcmToken (Email, DeviceID, RegID, DeviceName, DeviceOS, TglEntry) VALUES
    ('terkunci', 'standin-device', '', 'Standin Device', 'Android', '2024-01-02 08:00:00.000');

INSERT INTO MasterMenu (Kode, Keterangan, Jabatan, NamaJabatan, Urutan, Icon) VALUES
    ('1', 'Dashboard', 'administrator', 'Administrator', 1, 'icon_dashboard'),
    ('9', 'Customer', 'administrator', 'Administrator', 2, 'icon_report'),
    ('5', 'Report', 'administrator', 'Administrator', 3, 'icon_report'),
    ('2', 'Add Cust', 'administrator', 'Administrator', 4, 'icon_add'),
    ('10', 'Add Cust Staff', 'administrator', 'Administrator', 5, 'icon_add'),
    ('3', 'FollowUP', 'administrator', 'Administrator', 6, 'icon_followup'),
    ('4', 'Penagihan', 'administrator', 'Administrator', 7, 'icon_penagihan'),
    ('6', 'Booking', 'administrator', 'Administrator', 8, 'icon_report'),
    ('7', 'Reminder', 'administrator', 'Administrator', 9, 'icon_report'),
    ('8', 'Chatting', 'administrator', 'Administrator', 10, 'icon_report'),
    ('11', 'Sparepart SOLVENO', 'administrator', 'Administrator', 11, 'icon_edit'),
    ('1', 'Dashboard', 'supervisor', 'Supervisor', 1, 'icon_dashboard'),
    ('9', 'Customer', 'supervisor', 'Supervisor', 2, 'icon_report'),
    ('5', 'Report', 'supervisor', 'Supervisor', 3, 'icon_report'),
    ('3', 'FollowUP', 'supervisor', 'Supervisor', 4, 'icon_followup'),
    ('6', 'Booking', 'supervisor', 'Supervisor', 5, 'icon_report'),
    ('7', 'Reminder', 'supervisor', 'Supervisor', 6, 'icon_report'),
    ('8', 'Chatting', 'supervisor', 'Supervisor', 7, 'icon_report'),
    ('1', 'Dashboard', 'sales', 'Sales', 1, 'icon_dashboard'),
    ('2', 'Add Cust', 'sales', 'Sales', 2, 'icon_add'),
    ('3', 'FollowUP', 'sales', 'Sales', 3, 'icon_followup'),
    ('4', 'Penagihan', 'sales', 'Sales', 4, 'icon_penagihan'),
    ('6', 'Booking', 'sales', 'Sales', 5, 'icon_report'),
    ('7', 'Reminder', 'sales', 'Sales', 6, 'icon_report'),
    ('8', 'Chatting', 'sales', 'Sales', 7, 'icon_report');

INSERT INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('SHOWALLCUSTOMER', 'Lihat semua customer', 'administrator', 'Administrator', 1),
    ('LOADALLDATA', 'Muat semua data', 'administrator', 'Administrator', 2),
    ('ADDCUSTOMER', 'Tambah customer', 'administrator', 'Administrator', 3),
    ('ADDFOLLOWUP', 'Tambah follow up', 'administrator', 'Administrator', 4),
    ('ADDTAGIH', 'Tambah penagihan', 'administrator', 'Administrator', 5),
    ('APPROVEABSEN', 'Approve absen', 'administrator', 'Administrator', 6),
    ('SHOWALLCUSTOMER', 'Lihat semua customer', 'supervisor', 'Supervisor', 1),
    ('ADDFOLLOWUP', 'Tambah follow up', 'supervisor', 'Supervisor', 2),
    ('APPROVEABSEN', 'Approve absen', 'supervisor', 'Supervisor', 3),
    ('ADDCUSTOMER', 'Tambah customer', 'sales', 'Sales', 1),
    ('ADDFOLLOWUP', 'Tambah follow up', 'sales', 'Sales', 2),
    ('ADDTAGIH', 'Tambah penagihan', 'sales', 'Sales', 3);

INSERT INTO AppsVersi (Id, Kode, Keterangan) VALUES
    (1, '1.0', 'https://apps.retailer.example/download/talsavex.apk');
