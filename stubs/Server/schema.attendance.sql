-- Attendance: offices, check-ins, leave forms and location reports.

-- Offices where a check-in counts (KARYAWANABSENLOKASI); Akurasi is the range in metres.
CREATE TABLE IF NOT EXISTS KaryawanAbsenLokasi (
    Id INTEGER PRIMARY KEY, Latitude TEXT NOT NULL, Longitude TEXT NOT NULL, Akurasi INTEGER NOT NULL,
    Aktif INTEGER NOT NULL DEFAULT 1, Alamat TEXT, Kota TEXT
);

-- Check-ins (KARYAWANABSENINSERT): Status Valid / Invalid / Fake / Emulator, Keterangan MASUK KERJA …
CREATE TABLE IF NOT EXISTS KaryawanAbsen (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeStaff TEXT NOT NULL, Latitude TEXT, Longitude TEXT,
    Lokasi TEXT, Status TEXT, Keterangan TEXT, DeviceID TEXT, DeviceOS TEXT, DeviceName TEXT,
    TglAbsen TEXT NOT NULL
);

-- Leave forms (SAVEFORMIZIN): HRD makes one ("NEW") for its staff, who fill in the dates;
-- Status OPEN -> NEEDAPPROVE (the staff saved it) -> APPROVED (detailReportAction APPROVEFORMIZIN).
-- KodeStaff is the person in charge (the first staff of the form).
CREATE TABLE IF NOT EXISTS FormIzin (
    Kode TEXT PRIMARY KEY, KodeStaff TEXT NOT NULL, Jenis TEXT, Tipe TEXT, JumlahTipe TEXT, NextTipe TEXT,
    DBLoad TEXT, Status TEXT NOT NULL DEFAULT 'OPEN', Operator TEXT, TglEntry TEXT NOT NULL,
    ApproveBy TEXT, TglApprove TEXT
);
CREATE TABLE IF NOT EXISTS FormIzinStaff (KodeForm TEXT NOT NULL, KodeStaff TEXT NOT NULL, PRIMARY KEY (KodeForm, KodeStaff));
CREATE TABLE IF NOT EXISTS FormIzinTanggal (
    KodeForm TEXT NOT NULL, No INTEGER NOT NULL, TglAwal TEXT, TglAkhir TEXT, Keterangan TEXT,
    PRIMARY KEY (KodeForm, No)
);

-- The choices of FORMIZINFILTER, by KodeAPI: Filter, DBLOAD, Jenis, Tipe, JumlahTipe (the
-- periods are the last months, made by the kode). LinkedCode '1' opens the next picker.
CREATE TABLE IF NOT EXISTS FormIzinFilter (
    KodeAPI TEXT NOT NULL, Kode TEXT NOT NULL, Keterangan TEXT, LinkedCode TEXT NOT NULL DEFAULT '0',
    Urutan INTEGER NOT NULL DEFAULT 1, PRIMARY KEY (KodeAPI, Kode)
);

-- Location reports (SAVELOCATION): a fix, or the reason there is none in Pesan.
CREATE TABLE IF NOT EXISTS LokasiStaff (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeStaff TEXT, Latitude TEXT, Longitude TEXT, Pesan TEXT, TglEntry TEXT
);
