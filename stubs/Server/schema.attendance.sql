-- Attendance (issue 10): offices, check-ins, leave forms and location reports.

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
