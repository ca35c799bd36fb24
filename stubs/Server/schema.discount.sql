-- Discount requests (PagePengajuanDiskon) and unit matching (PageDetailMachingUnit,
-- PageMatchingUnitStok, PageMatchingUnitSPK).

-- The unit list a request sends ("KODE.Model.Unit.Tahun,…", its dots, commas and quotes written
-- <titik>, <koma>, <petiksatu>; KODE NEW_n for a new unit), held only
-- while its trigger applies it; KirimanUnitData reads it as rows.
CREATE TABLE IF NOT EXISTS KirimanUnit (KodeCust TEXT NOT NULL, Data TEXT NOT NULL);
CREATE VIEW IF NOT EXISTS KirimanUnitData AS
SELECT k.KodeCust, json_extract(j.value, '$[0]') AS Kode,
       replace(replace(replace(json_extract(j.value, '$[1]'), '<titik>', '.'), '<koma>', ','), '<petiksatu>', '''') AS Model,
       replace(replace(replace(json_extract(j.value, '$[2]'), '<titik>', '.'), '<koma>', ','), '<petiksatu>', '''') AS Unit,
       replace(replace(replace(json_extract(j.value, '$[3]'), '<titik>', '.'), '<koma>', ','), '<petiksatu>', '''') AS Tahun
  FROM KirimanUnit k,
       json_each('[["' || replace(replace(replace(replace(k.Data, '\', '\\'), '"', '\"'), ',', '"],["'), '.', '","') || '"]]') j
 WHERE json_array_length(j.value) = 4;
-- The list is applied to the customer's owned units as it arrives: listed units changed, NEW_n
-- units added.
CREATE TRIGGER IF NOT EXISTS KirimanUnitMasuk AFTER INSERT ON KirimanUnit BEGIN
UPDATE DetailCustLastUnit SET Model = d.Model, Keterangan = d.Unit, TahunUnit = d.Tahun FROM KirimanUnitData d
 WHERE d.KodeCust = DetailCustLastUnit.KodeCust AND d.Kode = DetailCustLastUnit.Kode;
INSERT INTO DetailCustLastUnit (Kode, KodeCust, Model, Keterangan, TahunUnit)
SELECT KodeCust || '_' || ((SELECT COUNT(*) FROM DetailCustLastUnit x WHERE x.KodeCust = d.KodeCust) + row_number() OVER (ORDER BY d.Kode)),
       KodeCust, Model, Unit, Tahun FROM KirimanUnitData d WHERE Kode LIKE 'NEW%';
DELETE FROM KirimanUnit;
END;

-- One discount request per customer; the fields of Service/Respons/PengajuanDiskon.cs.
-- StatusPengajuan 'Pengajuan' while open, 'Approve' once approved; Diajukan 2 forwarded to SM,
-- 3 to Kacab.
CREATE TABLE IF NOT EXISTS PengajuanDiskon (
    KodeCust TEXT NOT NULL PRIMARY KEY, KodeStaff TEXT NOT NULL,
    NominalDiskon TEXT DEFAULT '', NominalTandaJadi TEXT DEFAULT '', TandaJadiMethod TEXT DEFAULT '', Keterangan TEXT DEFAULT '',
    Wilayah TEXT DEFAULT '', Bonus TEXT DEFAULT '', NominalKomisi TEXT DEFAULT '', KomisiName TEXT DEFAULT '',
    TglJanjiBayar TEXT DEFAULT '', DownPaymentCustomer TEXT DEFAULT '', Demografi TEXT DEFAULT '', PaymentMethod TEXT DEFAULT '',
    NamaLeasing TEXT DEFAULT '', TDP TEXT DEFAULT '', JmlAngsuran TEXT DEFAULT '', AdaKTP TEXT DEFAULT '', AdaKK TEXT DEFAULT '',
    AdaNPWP TEXT DEFAULT '', AdaRek TEXT DEFAULT '', AdaKepemilikanRumah TEXT DEFAULT '', JadwalSurvey TEXT DEFAULT '',
    TglPelunasan TEXT DEFAULT '', NoSPK TEXT DEFAULT '', StatusPengajuan TEXT NOT NULL DEFAULT 'Pengajuan',
    Diajukan INTEGER NOT NULL DEFAULT 0, ConfirmBy TEXT DEFAULT '', TglConfirm TEXT DEFAULT '', Special INTEGER NOT NULL DEFAULT 0,
    TglEntry TEXT
);

-- The discussion of a request and its events (GETDETAILPENGAJUANDISKON).
CREATE TABLE IF NOT EXISTS DetailPengajuanDiskon (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeCust TEXT NOT NULL, KodeStaff TEXT NOT NULL, Pesan TEXT NOT NULL,
    TglEntry TEXT NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%S','now','localtime'))
);

-- Each version of a request as it was asked, updated or approved (REPORTHISTORYDISKON).
CREATE TABLE IF NOT EXISTS HistoryPengajuanDiskon (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeCust TEXT NOT NULL, Aksi TEXT NOT NULL, NominalDiskon TEXT,
    NominalKomisi TEXT, Bonus TEXT, KodeStaff TEXT, TglEntry TEXT NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%S','now','localtime'))
);

-- The largest discount a role may approve (CEKAPPROVEDISKON).
CREATE TABLE IF NOT EXISTS LimitDiskon (Jabatan TEXT NOT NULL PRIMARY KEY COLLATE NOCASE, MaxDiskon INTEGER NOT NULL);

-- Stock units by chassis number; NoSPK the SPK it is matched to ('' none).
CREATE TABLE IF NOT EXISTS StokUnit (
    NoRangka TEXT NOT NULL PRIMARY KEY, RRN TEXT NOT NULL DEFAULT '', Katashiki TEXT, Suffix TEXT, Tahun TEXT,
    Warna TEXT, StatusUnit TEXT, PosisiUnit TEXT, TglWS TEXT, NoSPK TEXT NOT NULL DEFAULT ''
);

-- SPKs; NoRangka the unit matched to it ('' none), TglJanjiBayar the payment promise ('' none).
CREATE TABLE IF NOT EXISTS MasterSPK (
    KodeNota TEXT NOT NULL PRIMARY KEY, NamaDebitur TEXT, NamaSales TEXT, JenisPembayaran TEXT, Katashiki TEXT,
    TglSPK TEXT, TglJanjiBayar TEXT NOT NULL DEFAULT '', KetJanjiBayar TEXT NOT NULL DEFAULT '',
    NoRangka TEXT NOT NULL DEFAULT ''
);

-- Every match and clear of a unit (UNITDETAILMACHINGHISTORY).
CREATE TABLE IF NOT EXISTS HistoryMatchingUnit (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, NoRangka TEXT NOT NULL, KodeNota TEXT NOT NULL, Keterangan TEXT,
    Operator TEXT, TglEntry TEXT NOT NULL DEFAULT (strftime('%Y-%m-%d %H:%M:%S','now','localtime'))
);
