-- Chats: Pak Joko's owned by sales, Bu Ani's free, Pak Darto's owned by the supervisor, a notice
-- to Pak Joko, and sales with the supervisor; the Notif tab for administrator and supervisor.
INSERT INTO MasterChat (Kode, Jenis, KodePelanggan, NamaCust, KodeStaff) VALUES
    ('CHT001', 'CUST', 'P001', 'Pak Joko', 'STF003'),
    ('CHT002', 'CUST', 'P002', 'Bu Ani', ''),
    ('CHT003', 'CUST', 'P003', 'Pak Darto', 'STF002'),
    ('CHT004', 'NOTIF', 'P001', 'Pak Joko', ''),
    ('CS-STF002-STF003', 'STAFF', 'STF003', '', 'STF002');

INSERT INTO DetailChat (KodeChat, Chatting, Pengirim, id_asal, id_tujuan, IsAdmin, StatusMessage, ChatDate) VALUES
    ('CHT001', 'Selamat pagi, Avanza hitam ready?', 'Pak Joko', 'P001', 'STF003', '0', 'R', datetime('now', 'localtime', '-1 day', '-3 hours')),
    ('CHT001', 'Ready pak, mau test drive?', 'Budi Sales', 'STF003', 'P001', '1', 'R', datetime('now', 'localtime', '-1 day', '-2 hours')),
    ('CHT001', 'Boleh, besok jam 10', 'Pak Joko', 'P001', 'STF003', '0', 'S', datetime('now', 'localtime', '-1 hours')),
    ('CHT002', 'Berapa DP Xenia?', 'Bu Ani', 'P002', '', '0', 'S', datetime('now', 'localtime', '-2 hours')),
    ('CHT003', 'Kapan unit saya dikirim?', 'Pak Darto', 'P003', 'STF002', '0', 'S', datetime('now', 'localtime', '-3 hours')),
    ('CHT004', 'Jadwal servis berkala Anda besok', 'Sistem', 'SYSTEM', 'P001', '1', 'R', datetime('now', 'localtime', '-2 days')),
    ('CHT004', 'Terima kasih', 'Pak Joko', 'P001', '', '0', 'S', datetime('now', 'localtime', '-2 days', '+1 hours')),
    ('CS-STF002-STF003', 'Bud, laporan SPK hari ini?', 'Siti Supervisor', 'STF002', 'STF003', '1', 'S', datetime('now', 'localtime', '-30 minutes'));

INSERT INTO ModulAkses (Kode, Keterangan, Jabatan, NamaJabatan, Urutan) VALUES
    ('SHOWCHATNOTIF', 'Lihat chat notif', 'administrator', 'Administrator', 20),
    ('SHOWCHATNOTIF', 'Lihat chat notif', 'supervisor', 'Supervisor', 20);
