-- Chat: lists (MasterChat rows), messages (DetailChat rows), sending, transfer and close.

-- kode: LOADLISTCHATCUST
-- p0 KodeStaff -> the customer chats this staff owns and the free ones, latest first.
SELECT m.Kode, m.KodePelanggan, m.NamaCust, m.KodeStaff, COALESCE(s.NamaLengkap, '') AS NamaStaff, m.StClose,
       (SELECT ChatDate FROM DetailChat WHERE KodeChat = m.Kode ORDER BY Id DESC LIMIT 1) AS LastChat,
       (SELECT Chatting FROM DetailChat WHERE KodeChat = m.Kode ORDER BY Id DESC LIMIT 1) AS Chatting
  FROM MasterChat m LEFT JOIN MasterStaff s ON s.KodeStaff = m.KodeStaff
 WHERE m.Jenis = 'CUST' AND m.KodeStaff IN (@p0, '') ORDER BY LastChat DESC;

-- kode: LOADLISTCHATNOTIF
-- p0 KodeStaff -> the notices to customers, latest first.
SELECT m.Kode, m.KodePelanggan, m.NamaCust, m.KodeStaff, m.StClose,
       (SELECT ChatDate FROM DetailChat WHERE KodeChat = m.Kode ORDER BY Id DESC LIMIT 1) AS LastChat,
       (SELECT Chatting FROM DetailChat WHERE KodeChat = m.Kode ORDER BY Id DESC LIMIT 1) AS Chatting
  FROM MasterChat m WHERE m.Jenis = 'NOTIF' ORDER BY LastChat DESC;

-- kode: LOADLISTCHATSTAFF
-- p0 KodeStaff -> his chats with colleagues; KodePelanggan and NamaCust are the colleague.
SELECT m.Kode, s.KodeStaff AS KodePelanggan, s.NamaLengkap AS NamaCust, @p0 AS KodeStaff, m.StClose,
       (SELECT ChatDate FROM DetailChat WHERE KodeChat = m.Kode ORDER BY Id DESC LIMIT 1) AS LastChat,
       (SELECT Chatting FROM DetailChat WHERE KodeChat = m.Kode ORDER BY Id DESC LIMIT 1) AS Chatting
  FROM MasterChat m JOIN MasterStaff s ON s.KodeStaff = CASE WHEN m.KodeStaff = @p0 THEN m.KodePelanggan ELSE m.KodeStaff END
 WHERE m.Jenis = 'STAFF' AND @p0 IN (m.KodeStaff, m.KodePelanggan) ORDER BY LastChat DESC;

-- kode: SHOWLASTCHATSTAFF
-- p0 chat Kode, p1 "%" -> every message; otherwise those from others not yet read. What others
-- wrote is read from now on.
SELECT KodeChat || '-' || Id AS Kode, Chatting, Pengirim, id_asal, id_tujuan, IsAdmin, StatusMessage, ChatDate
  FROM DetailChat WHERE KodeChat = @p0 AND (@p1 = '%' OR id_asal <> @staff AND StatusMessage <> 'R') ORDER BY Id;
UPDATE DetailChat SET StatusMessage = 'R' WHERE KodeChat = @p0 AND id_asal <> @staff;

-- kode: CEKFREECHAT
-- p0 chat Kode, p1 KodeStaff -> the chat with its owner now ('' while free).
SELECT Kode, KodePelanggan, NamaCust, KodeStaff, StClose FROM MasterChat WHERE Kode = @p0;

-- kode: SendChat
-- token, kode (KodePelanggan), pesan, staff, isadmin: a free open chat becomes the staff's and
-- the message is stored; none (closed, or another's) answers status "false". With istransfer
-- "1" the open chat goes to staff and pesan is his notice only.
UPDATE MasterChat SET KodeStaff = @staff
 WHERE Jenis = 'CUST' AND KodePelanggan = @kode AND StClose = 0 AND (KodeStaff = '' OR @istransfer = '1');
INSERT INTO DetailChat (KodeChat, Chatting, Pengirim, id_asal, id_tujuan, IsAdmin)
SELECT (SELECT Kode FROM MasterChat WHERE Jenis = 'CUST' AND KodePelanggan = @kode AND StClose = 0 AND KodeStaff = @staff),
       @pesan, (SELECT NamaLengkap FROM MasterStaff WHERE KodeStaff = @staff), @staff, @kode, @isadmin
 WHERE COALESCE(@istransfer, '') <> '1';

-- kode: SendChatStaff
-- token, kode (the sender), pesan, staff (the colleague), isadmin: stored in their chat,
-- made on the first message.
INSERT INTO MasterChat (Kode, Jenis, KodePelanggan, KodeStaff)
VALUES ('CS-' || min(@kode, @staff) || '-' || max(@kode, @staff), 'STAFF', @kode, @staff) ON CONFLICT (Kode) DO NOTHING;
INSERT INTO DetailChat (KodeChat, Chatting, Pengirim, id_asal, id_tujuan, IsAdmin)
VALUES ('CS-' || min(@kode, @staff) || '-' || max(@kode, @staff), @pesan,
        (SELECT NamaLengkap FROM MasterStaff WHERE KodeStaff = @kode), @kode, @staff, @isadmin);

-- kode: GETAKTIFSTAFF
-- p0 KodeStaff -> the other active staff; LinkDetail is the Kode of the chat with each.
SELECT KodeStaff AS Kode, NamaLengkap AS Keterangan, COALESCE(NamaJabatan, '') AS Data,
       'CS-' || min(KodeStaff, @p0) || '-' || max(KodeStaff, @p0) AS LinkDetail
  FROM MasterStaff WHERE Aktif = 1 AND KodeStaff <> @p0 ORDER BY NamaLengkap;

-- kode: DATAMODULCHAT
-- p0 "TRANSFER" -> the active staff a chat can go to.
SELECT KodeStaff AS Kode, NamaLengkap AS Keterangan FROM MasterStaff WHERE Aktif = 1 AND @p0 = 'TRANSFER' ORDER BY NamaLengkap;

-- kode: CLOSECHATTING
-- p0 chat Kode.
UPDATE MasterChat SET StClose = 1 WHERE Kode = @p0;
