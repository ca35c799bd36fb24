-- Chats (LOADLISTCHATCUST / STAFF / NOTIF): Jenis CUST is a customer's chat (KodeStaff its
-- owner, '' while free), STAFF two colleagues (KodePelanggan and KodeStaff), NOTIF notices to a
-- customer, read only.
CREATE TABLE IF NOT EXISTS MasterChat (
    Kode TEXT NOT NULL PRIMARY KEY, Jenis TEXT NOT NULL DEFAULT 'CUST',
    KodePelanggan TEXT NOT NULL, NamaCust TEXT NOT NULL DEFAULT '',
    KodeStaff TEXT NOT NULL DEFAULT '', StClose INTEGER NOT NULL DEFAULT 0
);

-- Messages of a chat, in Id order; StatusMessage S sent, R read by the other side.
CREATE TABLE IF NOT EXISTS DetailChat (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeChat TEXT NOT NULL, Chatting TEXT NOT NULL,
    Pengirim TEXT, id_asal TEXT NOT NULL, id_tujuan TEXT, IsAdmin TEXT NOT NULL DEFAULT '0',
    StatusMessage TEXT NOT NULL DEFAULT 'S',
    ChatDate TEXT NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%S','now','localtime'))
);
