-- Bookings: branches, the booking form's options, the booking rights of each role,
-- and bookings dated from today (yesterday, today, tomorrow), so the list's filters hold rows.
INSERT INTO Cabang (Kode, KodeKategori, NamaCabang) VALUES
    ('C01', '00001/01', 'Malang Kota'),
    ('C02', '00001/02', 'Malang Blimbing'),
    ('C03', '00001/03', 'Batu');

INSERT INTO BookingType (Kode, Keterangan, KodePertanyaan, Urutan) VALUES
    ('SERVICE', 'SERVICE', '1', 1), ('SBE', 'SBE', '1', 2), ('AUTODETAILING', 'AUTODETAILING', '1', 3),
    ('WARRANTY', 'WARRANTY', '1', 4), ('TOWING', 'TOWING', '1', 5),
    ('SBE 10K', 'SBE 10.000 KM', '2', 1), ('SBE 20K', 'SBE 20.000 KM', '2', 2),
    ('S01', 'Cek Rem', '3', 1), ('S02', 'Spooring Balancing', '3', 2);

INSERT INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('READBOOKING', 'Terima booking', 'administrator', 'Administrator', 20),
    ('ADDBOOKING', 'Tambah booking', 'administrator', 'Administrator', 21),
    ('REALISASIBOOKING', 'Realisasi booking', 'administrator', 'Administrator', 22),
    ('RESCHADULEBOOKING', 'Reschedule booking', 'administrator', 'Administrator', 23),
    ('UPDATENOPOLBOOKING', 'Ubah nopol booking', 'administrator', 'Administrator', 24),
    ('BATALBOOKING', 'Batal booking', 'administrator', 'Administrator', 25),
    ('CALLSTAFFBOOKING', 'Telepon staff booking', 'administrator', 'Administrator', 26),
    ('READBOOKING', 'Terima booking', 'supervisor', 'Supervisor', 20),
    ('REALISASIBOOKING', 'Realisasi booking', 'supervisor', 'Supervisor', 21),
    ('CALLSTAFFBOOKING', 'Telepon staff booking', 'supervisor', 'Supervisor', 22),
    ('ADDBOOKING', 'Tambah booking', 'sales', 'Sales', 20),
    ('RESCHADULEBOOKING', 'Reschedule booking', 'sales', 'Sales', 21),
    ('BATALBOOKING', 'Batal booking', 'sales', 'Sales', 22);

INSERT INTO Pkb (Kode, NOPOL, Status, TglEntry) VALUES ('PKB-0001', 'N7777KL', 'OPEN', '2024-01-02 08:00:00');

-- BK-S01 tomorrow and BK-S02 today are the sales user's open bookings; BK-S03 came in
-- yesterday; BK-A01…A06 fill tomorrow 10:00 (six at that hour); 00001/01/ALT01 came from the
-- workshop system.
INSERT INTO Booking (Kode, KodeStaff, NamaBooking, TglBooking, NOPOL, TypeUnit, OdooMeter, CreateBy, CreateDate, Operator, StatusBooking, Keterangan, NoTelpn, StatusUnit, KodeCabang, KetSaranBooking, KodeSales)
SELECT Kode, KodeStaff, NamaBooking, date('now', 'localtime', Hari) || ' ' || Jam, NOPOL, TypeUnit, OdooMeter, CreateBy,
       date('now', 'localtime', '-3 days') || ' 09:15:00', CreateBy, StatusBooking, Keterangan, NoTelpn, StatusUnit, '00001/02', '', KodeStaff
  FROM (SELECT 'BK-S01' AS Kode, 'STF003' AS KodeStaff, 'Rina Wulandari' AS NamaBooking, '+1 day' AS Hari, '09:00:00' AS Jam,
               'N1234AB' AS NOPOL, 'Avanza 1.3 G' AS TypeUnit, '25000' AS OdooMeter, 'sales' AS CreateBy, 'CREATE' AS StatusBooking,
               'Servis berkala' AS Keterangan, '081234500001' AS NoTelpn, 'NOSHOW' AS StatusUnit
        UNION ALL SELECT 'BK-S02', 'STF003', 'Hendra Gunawan', '+0 days', '13:00:00', 'N5678CD', 'Innova 2.0 V', '40000', 'sales', 'CREATE', 'Ganti oli', '081234500002', 'NOSHOW'
        UNION ALL SELECT 'BK-S03', 'STF003', 'Dewi Lestari', '-1 day', '10:00:00', 'N9012EF', 'Rush S', '15000', 'sales', 'WORKSHOP', 'Bunyi di kaki-kaki', '081234500003', 'SHOW'
        UNION ALL SELECT 'BK-A01', 'STF001', 'Agus Salim', '+1 day', '10:00:00', 'N4321GH', 'Fortuner VRZ', '60000', 'admin', 'CREATE', 'Poles body', '081234500004', 'NOSHOW'
        UNION ALL SELECT 'BK-A02', 'STF001', 'Bambang Irawan', '+1 day', '10:00:00', 'N2002AA', 'Yaris', '12000', 'admin', 'CREATE', 'Servis', '081234500005', 'NOSHOW'
        UNION ALL SELECT 'BK-A03', 'STF001', 'Citra Kirana', '+1 day', '10:00:00', 'N2003AA', 'Calya', '8000', 'admin', 'CREATE', 'Servis', '081234500006', 'NOSHOW'
        UNION ALL SELECT 'BK-A04', 'STF001', 'Dodi Prasetyo', '+1 day', '10:30:00', 'N2004AA', 'Agya', '9000', 'admin', 'CREATE', 'Servis', '081234500007', 'NOSHOW'
        UNION ALL SELECT 'BK-A05', 'STF001', 'Eka Putri', '+1 day', '10:00:00', 'N2005AA', 'Raize', '7000', 'admin', 'CREATE', 'Servis', '081234500008', 'NOSHOW'
        UNION ALL SELECT 'BK-A06', 'STF001', 'Fajar Nugroho', '+1 day', '10:00:00', 'N2006AA', 'Veloz', '5000', 'admin', 'CREATE', 'Servis', '081234500009', 'NOSHOW'
        UNION ALL SELECT '00001/01/ALT01', 'STF001', 'Gita Savitri', '+1 day', '11:00:00', 'N1111IJ', 'Camry', '30000', 'admin', 'CREATE', 'Dari Altius', '081234500010', 'NOSHOW');

INSERT INTO BookingService (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT Kode, s.Keterangan, CreateBy, CreateDate
  FROM Booking JOIN (SELECT 'BK-S01' AS K, 'SERVICE' AS Keterangan UNION ALL SELECT 'BK-S01', 'SBE 10K'
                     UNION ALL SELECT 'BK-S02', 'SERVICE' UNION ALL SELECT 'BK-S03', 'SERVICE'
                     UNION ALL SELECT 'BK-A01', 'AUTODETAILING' UNION ALL SELECT 'BK-A02', 'SERVICE'
                     UNION ALL SELECT 'BK-A03', 'SERVICE' UNION ALL SELECT 'BK-A04', 'SERVICE'
                     UNION ALL SELECT 'BK-A05', 'SERVICE' UNION ALL SELECT 'BK-A06', 'SERVICE'
                     UNION ALL SELECT '00001/01/ALT01', 'SERVICE') s ON s.K = Booking.Kode;

INSERT INTO BookingStatus (KodeBooking, Keterangan, CreateBy, CreateDate)
SELECT Kode, 'CREATE', CreateBy, CreateDate FROM Booking;

INSERT OR IGNORE INTO MasterWilayah (Kode, Keterangan, KodeMaster) VALUES
    ('050500', 'KOTA MALANG', '050000'), ('050600', 'KOTA BATU', '050000'),
    ('050501', 'LOWOKWARU', '050500'), ('050502', 'KLOJEN', '050500'), ('050601', 'BUMIAJI', '050600');
