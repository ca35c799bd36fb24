-- Attendance (issue 10): the offices (the main office in Malang where the app centres its map).

INSERT INTO KaryawanAbsenLokasi (Id, Latitude, Longitude, Akurasi, Aktif, Alamat, Kota) VALUES
    (1, '-7.936564', '112.626447', 100, 1, 'Jl. Soekarno Hatta 1', 'Malang'),
    (2, '-7.265757', '112.734146', 150, 1, 'Jl. Basuki Rahmat 2', 'Surabaya'),
    (3, '-7.982300', '112.630400', 100, 0, 'Jl. Kawi 9 (tutup)', 'Malang');
