-- Discount requests (PagePengajuanDiskon) and unit matching (PageDetailMachingUnit,
-- PageMatchingUnitStok, PageMatchingUnitSPK).

-- kode: GETLEASINGAPPS
SELECT Kode, Keterangan FROM MasterLeasing ORDER BY Keterangan;

-- kode: GETLASTUNITCUST
-- p0 KodeCust -> the units he owns: KodePertanyaan the unit's code, Kode the make, Keterangan the car.
SELECT Kode AS KodePertanyaan, Model AS Kode, Keterangan, TahunUnit AS Tahun FROM DetailCustLastUnit WHERE KodeCust = @p0 ORDER BY rowid;

-- kode: PENGAJUANDISKONNEWJW
-- p0 KodeCust, p1…p24 the answers in PagePengajuanDiskon.lsParamsNew order, p25 the unit list.
INSERT INTO PengajuanDiskon (KodeCust, KodeStaff, NominalDiskon, NominalTandaJadi, Keterangan, Wilayah, Bonus, NominalKomisi,
       KomisiName, TglJanjiBayar, DownPaymentCustomer, Demografi, PaymentMethod, NamaLeasing, TDP, JmlAngsuran, AdaKTP, AdaKK,
       AdaNPWP, AdaRek, AdaKepemilikanRumah, JadwalSurvey, TglPelunasan, NoSPK, TandaJadiMethod, TglEntry)
VALUES (@p0, @staff, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19,
        @p20, @p21, @p23, @p24, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));
INSERT INTO KirimanUnit (KodeCust, Data) VALUES (@p0, @p25);
INSERT INTO HistoryPengajuanDiskon (KodeCust, Aksi, NominalDiskon, NominalKomisi, Bonus, KodeStaff) VALUES (@p0, 'Pengajuan', @p1, @p6, @p5, @staff);
INSERT INTO DetailPengajuanDiskon (KodeCust, KodeStaff, Pesan) VALUES (@p0, @staff, 'Pengajuan diskon Rp ' || @p1 || ': ' || @p3);

-- kode: PENGAJUANDISKONJW
-- The older form: p1…p10 as above, p12 the unit list, p14 TandaJadiMethod.
INSERT INTO PengajuanDiskon (KodeCust, KodeStaff, NominalDiskon, NominalTandaJadi, Keterangan, Wilayah, Bonus, NominalKomisi,
       KomisiName, TglJanjiBayar, DownPaymentCustomer, Demografi, TandaJadiMethod, TglEntry)
VALUES (@p0, @staff, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p14, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));
INSERT INTO KirimanUnit (KodeCust, Data) VALUES (@p0, @p12);
INSERT INTO HistoryPengajuanDiskon (KodeCust, Aksi, NominalDiskon, NominalKomisi, Bonus, KodeStaff) VALUES (@p0, 'Pengajuan', @p1, @p6, @p5, @staff);
INSERT INTO DetailPengajuanDiskon (KodeCust, KodeStaff, Pesan) VALUES (@p0, @staff, 'Pengajuan diskon Rp ' || @p1 || ': ' || @p3);

-- kode: UPDATEPENGAJUANDISKONNEWJW
-- p0 KodeCust, p1…p23 the answers in PagePengajuanDiskon.lsParamsUpdateNew order, p24 the unit
-- list; only a request still in 'Pengajuan' changes.
UPDATE PengajuanDiskon SET NominalDiskon = @p1, NominalTandaJadi = @p2, Keterangan = @p3, Bonus = @p4, NominalKomisi = @p5,
       KomisiName = @p6, TglJanjiBayar = @p7, DownPaymentCustomer = @p8, Demografi = @p9, PaymentMethod = @p10, NamaLeasing = @p11,
       TDP = @p12, JmlAngsuran = @p13, AdaKTP = @p14, AdaKK = @p15, AdaNPWP = @p16, AdaRek = @p17, AdaKepemilikanRumah = @p18,
       JadwalSurvey = @p19, TglPelunasan = @p20, NoSPK = @p22, TandaJadiMethod = @p23
 WHERE KodeCust = @p0 AND StatusPengajuan = 'Pengajuan';
INSERT INTO HistoryPengajuanDiskon (KodeCust, Aksi, NominalDiskon, NominalKomisi, Bonus, KodeStaff)
SELECT @p0, 'Update', @p1, @p5, @p4, @staff WHERE changes() > 0;
INSERT INTO DetailPengajuanDiskon (KodeCust, KodeStaff, Pesan) SELECT @p0, @staff, 'Pengajuan diskon diupdate Rp ' || @p1 || ': ' || @p3 WHERE changes() > 0;
INSERT INTO KirimanUnit (KodeCust, Data) SELECT @p0, @p24 WHERE changes() > 0;

-- kode: UPADTEPENGAJUANDISKONJW
-- The older form: p1…p9 as above, p11 the unit list, p13 TandaJadiMethod.
UPDATE PengajuanDiskon SET NominalDiskon = @p1, NominalTandaJadi = @p2, Keterangan = @p3, Bonus = @p4, NominalKomisi = @p5,
       KomisiName = @p6, TglJanjiBayar = @p7, DownPaymentCustomer = @p8, Demografi = @p9, TandaJadiMethod = @p13
 WHERE KodeCust = @p0 AND StatusPengajuan = 'Pengajuan';
INSERT INTO HistoryPengajuanDiskon (KodeCust, Aksi, NominalDiskon, NominalKomisi, Bonus, KodeStaff)
SELECT @p0, 'Update', @p1, @p5, @p4, @staff WHERE changes() > 0;
INSERT INTO DetailPengajuanDiskon (KodeCust, KodeStaff, Pesan) SELECT @p0, @staff, 'Pengajuan diskon diupdate Rp ' || @p1 || ': ' || @p3 WHERE changes() > 0;
INSERT INTO KirimanUnit (KodeCust, Data) SELECT @p0, @p11 WHERE changes() > 0;

-- kode: GETMASTERPENGAJUANDISKON
-- p0 KodeCust -> the request (PengajuanDiskon); NamaSales the customer's owner.
SELECT p.KodeCust, p.NominalDiskon, p.NominalTandaJadi, p.TandaJadiMethod, p.Keterangan, p.Wilayah, p.Bonus, p.NominalKomisi,
       p.KomisiName, p.TglJanjiBayar, p.DownPaymentCustomer || '%' AS DownPaymentCustomer, p.StatusPengajuan, p.ConfirmBy,
       p.TglConfirm, COALESCE(s.NamaLengkap, '') AS NamaSales, p.NoSPK, p.PaymentMethod
  FROM PengajuanDiskon p LEFT JOIN MasterCustomer c ON c.Kode = p.KodeCust LEFT JOIN MasterStaff s ON s.KodeStaff = c.KodeStaff
 WHERE p.KodeCust = @p0;

-- kode: GETMASTERPENGAJUANDISKONLIST
-- p0 KodeCust -> the request as rows: Kode the field the app maps, Keterangan its value, Data the
-- label shown with every row.
SELECT json_extract(j.value, '$[0]') AS Kode, COALESCE(json_extract(j.value, '$[1]'), '') AS Keterangan, json_extract(j.value, '$[2]') AS Data
  FROM PengajuanDiskon p JOIN MasterCustomer c ON c.Kode = p.KodeCust LEFT JOIN MasterStaff s ON s.KodeStaff = c.KodeStaff,
       json_each(json_array(
           json_array('nama', c.Nama, 'Nama'), json_array('NominalDisk', p.NominalDiskon, 'Nominal Diskon'),
           json_array('NominalTandaJadi', p.NominalTandaJadi, 'Tanda Jadi'), json_array('TandaJadiMethod', p.TandaJadiMethod, 'Jenis Tanda Jadi'),
           json_array('Komisi', p.NominalKomisi, 'Komisi'), json_array('Mediator', p.KomisiName, 'Penerima Komisi'),
           json_array('Keterangan', p.Keterangan, 'Keterangan'), json_array('Wilayah', p.Wilayah, 'Wilayah'),
           json_array('Bonus', p.Bonus, 'Bonus'), json_array('JanjiBayar', p.TglJanjiBayar, 'Janji Bayar'),
           json_array('DP Cust', p.DownPaymentCustomer || '%', 'DP Cust'), json_array('NoSPK', p.NoSPK, 'No SPK'),
           json_array('Demografi', p.Demografi, 'Demografi'), json_array('PaymentMethod', p.PaymentMethod, 'Pembayaran'),
           json_array('NamaLeasing', p.NamaLeasing, 'Leasing'), json_array('TDP', p.TDP, 'TDP'),
           json_array('JmlAngsuran', p.JmlAngsuran, 'Angsuran'), json_array('AdaKTP', p.AdaKTP, 'KTP'),
           json_array('AdaKK', p.AdaKK, 'KK'), json_array('AdaNPWP', p.AdaNPWP, 'NPWP'), json_array('AdaRek', p.AdaRek, 'Rekening'),
           json_array('AdaKepemilikanRumah', p.AdaKepemilikanRumah, 'Bukti Rumah'), json_array('JadwalSurvey', p.JadwalSurvey, 'Jadwal Survey'),
           json_array('TglPelunasan', p.TglPelunasan, 'Pelunasan'), json_array('NamaSales', s.NamaLengkap, 'Sales'),
           json_array('Unit', (SELECT group_concat(Model || ' ' || Keterangan || ' ' || TahunUnit, ', ') FROM DetailCustLastUnit WHERE KodeCust = p.KodeCust), 'Unit'),
           json_array('StatusPengajuan', p.StatusPengajuan, 'Status'))) j
 WHERE p.KodeCust = @p0 ORDER BY j.key;

-- kode: GETDETAILPENGAJUANDISKON report
-- p0 KodeCust -> its discussion and events, oldest first.
SELECT d.TglEntry AS Tanggal, COALESCE(s.NamaLengkap, d.KodeStaff) AS Dari, d.Pesan
  FROM DetailPengajuanDiskon d LEFT JOIN MasterStaff s ON s.KodeStaff = d.KodeStaff WHERE d.KodeCust = @p0 ORDER BY d.Id;

-- kode: ADDDETAILPENGAJUANDISKON
-- p0 KodeCust, p1 the message (its quotes doubled by the app).
INSERT INTO DetailPengajuanDiskon (KodeCust, KodeStaff, Pesan) VALUES (@p0, @staff, replace(@p1, '''''', ''''));

-- kode: CEKAPPROVEDISKON
-- p0 KodeCust, p1 KodeStaff -> StatusPengajuan '1' when the discount is within his role's limit.
SELECT CASE WHEN CAST(replace(p.NominalDiskon, ',', '') AS INTEGER) <= COALESCE((SELECT l.MaxDiskon FROM LimitDiskon l
            JOIN MasterStaff s ON s.Jabatan = l.Jabatan WHERE s.KodeStaff = @p1), -1) THEN '1' ELSE '0' END AS StatusPengajuan
  FROM PengajuanDiskon p WHERE p.KodeCust = @p0;

-- kode: APPROVEPENGAJUANDISKONJWNEW
-- p0 KodeCust, p1 NominalDiskon, p2 NominalKomisi, p3 Bonus, p4 NominalTandaJadi,
-- p5 TandaJadiMethod, p6 'Special' for a special approve.
UPDATE PengajuanDiskon SET NominalDiskon = @p1, NominalKomisi = @p2, Bonus = @p3, NominalTandaJadi = @p4, TandaJadiMethod = @p5,
       StatusPengajuan = 'Approve', ConfirmBy = @staff, TglConfirm = strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'),
       Special = CASE WHEN @p6 = 'Special' THEN 1 ELSE 0 END
 WHERE KodeCust = @p0 AND StatusPengajuan = 'Pengajuan';
INSERT INTO HistoryPengajuanDiskon (KodeCust, Aksi, NominalDiskon, NominalKomisi, Bonus, KodeStaff)
SELECT @p0, CASE WHEN @p6 = 'Special' THEN 'Special Approve' ELSE 'Approve' END, @p1, @p2, @p3, @staff WHERE changes() > 0;
INSERT INTO DetailPengajuanDiskon (KodeCust, KodeStaff, Pesan)
SELECT @p0, @staff, CASE WHEN @p6 = 'Special' THEN 'Special approve' ELSE 'Approve' END || ' diskon Rp ' || @p1 WHERE changes() > 0;

-- kode: ACTIONMESSAGEPD
-- p0 KodeCust, p1 2 (forwarded to SM) or 3 (to Kacab).
UPDATE PengajuanDiskon SET Diajukan = CAST(@p1 AS INTEGER) WHERE KodeCust = @p0 AND StatusPengajuan = 'Pengajuan';
INSERT INTO DetailPengajuanDiskon (KodeCust, KodeStaff, Pesan)
SELECT @p0, @staff, 'Pengajuan diskon diteruskan ke ' || CASE @p1 WHEN '2' THEN 'SM' ELSE 'Kacab' END WHERE changes() > 0;

-- kode: GETMESSAGEDISKONLIST
-- p0 KodeCust -> the Kacab's (the administrator's) WhatsApp number, as KodeCust, and the text
-- asking him to approve.
SELECT k.Telp AS KodeCust, 'Mohon approve diskon ' || c.Nama || ' (Sales ' || COALESCE(s.NamaLengkap, '') || ') Rp ' || p.NominalDiskon
       || ', ' || p.Keterangan AS Keterangan
  FROM PengajuanDiskon p JOIN MasterCustomer c ON c.Kode = p.KodeCust LEFT JOIN MasterStaff s ON s.KodeStaff = c.KodeStaff
  JOIN MasterStaff k ON k.Jabatan = 'administrator' AND k.Aktif = 1
 WHERE p.KodeCust = @p0 ORDER BY k.KodeStaff LIMIT 1;

-- kode: REPORTHISTORYDISKON report
-- p0 KodeCust -> every version of its request, oldest first.
SELECT h.TglEntry AS Tanggal, h.Aksi, h.NominalDiskon AS Diskon, h.NominalKomisi AS Komisi, h.Bonus,
       COALESCE(s.NamaLengkap, h.KodeStaff) AS Oleh
  FROM HistoryPengajuanDiskon h LEFT JOIN MasterStaff s ON s.KodeStaff = h.KodeStaff WHERE h.KodeCust = @p0 ORDER BY h.Id;

-- kode: SendNotifDisc
-- token, kodecust, kodestaff (the sender), judul, pesan: a push to the customer's owner and to
-- everyone in its discussion but the sender.
INSERT INTO FcmPush (RegID, Data, Notification, TglEntry)
SELECT s.TokenFireBase, json_object('data', 'torlevex#sendnotifdisc#' || @kodecust, 'title', @judul, 'message', @pesan),
       json_object('title', @judul, 'body', @pesan), strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')
  FROM MasterStaff s
 WHERE s.KodeStaff <> COALESCE(@kodestaff, '') AND s.TokenFireBase <> ''
   AND (s.KodeStaff IN (SELECT KodeStaff FROM MasterCustomer WHERE Kode = @kodecust)
        OR s.KodeStaff IN (SELECT KodeStaff FROM DetailPengajuanDiskon WHERE KodeCust = @kodecust));

-- kode: SendNotifDiscToSM
-- As SendNotifDisc, to the SM: the supervisor of the customer's owner.
INSERT INTO FcmPush (RegID, Data, Notification, TglEntry)
SELECT s.TokenFireBase, json_object('data', 'torlevex#sendnotifdisc#' || @kodecust, 'title', @judul, 'message', @pesan),
       json_object('title', @judul, 'body', @pesan), strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')
  FROM MasterCustomer c JOIN MasterStaff o ON o.KodeStaff = c.KodeStaff JOIN MasterStaff s ON s.KodeStaff = o.kodesupervisior
 WHERE c.Kode = @kodecust AND s.Aktif = 1 AND s.TokenFireBase <> '';

-- kode: SendNotifDiscToKacab
-- As SendNotifDisc, to the Kacab (branch head): the administrators.
INSERT INTO FcmPush (RegID, Data, Notification, TglEntry)
SELECT TokenFireBase, json_object('data', 'torlevex#sendnotifdisc#' || @kodecust, 'title', @judul, 'message', @pesan),
       json_object('title', @judul, 'body', @pesan), strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')
  FROM MasterStaff WHERE Jabatan = 'administrator' AND Aktif = 1 AND TokenFireBase <> '';

-- kode: UNITDETAILMACHING report
-- p0 NoRangka -> the unit: labels, then values.
SELECT u.NoRangka, u.RRN, u.Katashiki, u.Suffix, u.Tahun, u.Warna, u.StatusUnit, u.PosisiUnit, u.TglWS,
       u.NoSPK, COALESCE(p.NamaDebitur, '') AS NamaDebitur
  FROM StokUnit u LEFT JOIN MasterSPK p ON p.KodeNota = u.NoSPK WHERE u.NoRangka = @p0;

-- kode: UNITDETAILMACHINGHISTORY report
-- p0 NoRangka -> its matchings, latest first.
SELECT h.Id AS Kode, h.TglEntry AS Tanggal, h.KodeNota AS NoSPK, h.Keterangan, h.Operator
  FROM HistoryMatchingUnit h WHERE h.NoRangka = @p0 ORDER BY h.Id DESC;

-- kode: MACHINGUNITADDMATCHING
-- p0 NoRangka, p1 the SPK ('CLEAR' unmatches the unit), p2 the note: each of unit and SPK is
-- matched to one at most.
UPDATE MasterSPK SET NoRangka = '' WHERE NoRangka = @p0 OR (KodeNota = @p1 AND @p1 <> 'CLEAR');
UPDATE StokUnit SET NoSPK = '' WHERE NoRangka = @p0 OR (NoSPK = @p1 AND @p1 <> 'CLEAR');
UPDATE MasterSPK SET NoRangka = @p0 WHERE KodeNota = @p1 AND @p1 <> 'CLEAR';
UPDATE StokUnit SET NoSPK = @p1 WHERE NoRangka = @p0 AND @p1 <> 'CLEAR';
INSERT INTO HistoryMatchingUnit (NoRangka, KodeNota, Keterangan, Operator)
VALUES (@p0, CASE WHEN @p1 = 'CLEAR' THEN '' ELSE @p1 END, @p2, @username);

-- kode: MACHINGUNITADDMATCHINGLIST
-- p0 'N.SPK.NoRangka' (N 1 the suggested SPK, 10 another), p1 the note: as MACHINGUNITADDMATCHING.
WITH a(r) AS (SELECT substr(@p0, instr(@p0, '.') + 1)), k(spk, noka) AS (SELECT substr(r, 1, instr(r, '.') - 1), substr(r, instr(r, '.') + 1) FROM a)
UPDATE MasterSPK SET NoRangka = '' WHERE NoRangka = (SELECT noka FROM k) OR KodeNota = (SELECT spk FROM k);
WITH a(r) AS (SELECT substr(@p0, instr(@p0, '.') + 1)), k(spk, noka) AS (SELECT substr(r, 1, instr(r, '.') - 1), substr(r, instr(r, '.') + 1) FROM a)
UPDATE StokUnit SET NoSPK = '' WHERE NoRangka = (SELECT noka FROM k) OR NoSPK = (SELECT spk FROM k);
WITH a(r) AS (SELECT substr(@p0, instr(@p0, '.') + 1)), k(spk, noka) AS (SELECT substr(r, 1, instr(r, '.') - 1), substr(r, instr(r, '.') + 1) FROM a)
UPDATE MasterSPK SET NoRangka = (SELECT noka FROM k) WHERE KodeNota = (SELECT spk FROM k);
WITH a(r) AS (SELECT substr(@p0, instr(@p0, '.') + 1)), k(spk, noka) AS (SELECT substr(r, 1, instr(r, '.') - 1), substr(r, instr(r, '.') + 1) FROM a)
UPDATE StokUnit SET NoSPK = (SELECT spk FROM k) WHERE NoRangka = (SELECT noka FROM k);
WITH a(r) AS (SELECT substr(@p0, instr(@p0, '.') + 1)), k(spk, noka) AS (SELECT substr(r, 1, instr(r, '.') - 1), substr(r, instr(r, '.') + 1) FROM a)
INSERT INTO HistoryMatchingUnit (NoRangka, KodeNota, Keterangan, Operator) SELECT noka, spk, @p1, @username FROM k;

-- kode: MACHINGUNITADDJANJIBAYAR
-- p0 the SPK, p1 the promised date, p2 the note.
UPDATE MasterSPK SET TglJanjiBayar = @p1, KetJanjiBayar = @p2 WHERE KodeNota = @p0;

-- kode: MACHINGSPKSUGGEST report
-- p0 NoRangka -> the SPKs of its type: the one it is matched to, then free ones, then those matched
-- elsewhere, oldest SPK first.
SELECT p.KodeNota, p.NamaDebitur, p.NamaSales, p.JenisPembayaran, p.TglJanjiBayar, p.NoRangka
  FROM MasterSPK p JOIN StokUnit u ON u.Katashiki = p.Katashiki
 WHERE u.NoRangka = @p0 ORDER BY p.NoRangka = @p0 DESC, p.NoRangka = '' DESC, p.TglSPK;

-- kode: MACHINGUNITSPKDATA report
-- p0 the SPK -> its data; StJanjiBayar SUDAH once a payment is promised, NoRangka its unit.
SELECT KodeNota, NamaDebitur, NamaSales, JenisPembayaran, Katashiki, TglJanjiBayar, KetJanjiBayar,
       CASE WHEN TglJanjiBayar <> '' THEN 'SUDAH' ELSE 'BELUM' END AS StJanjiBayar, NoRangka
  FROM MasterSPK WHERE KodeNota = @p0;

-- kode: MACHINGUNITSUGGEST report
-- p0 the SPK -> the units of its type: free ones first, oldest in stock first.
SELECT u.NoRangka, u.RRN, u.Katashiki, u.Suffix, u.Tahun, u.StatusUnit, u.PosisiUnit, u.TglWS,
       CAST(CAST(julianday('now', 'localtime') - julianday(u.TglWS) AS INTEGER) AS TEXT) AS UmurWS, u.NoSPK
  FROM StokUnit u JOIN MasterSPK p ON p.Katashiki = u.Katashiki
 WHERE p.KodeNota = @p0 ORDER BY u.NoSPK = '' DESC, u.TglWS;

-- kode: getReportList/RPT_STOKUNIT report
-- The stock units, longest in stock first; NoRangka is the link of the detailmachingunit action.
SELECT NoRangka, RRN, Katashiki, Warna, StatusUnit AS Status, PosisiUnit AS Posisi, TglWS, NoSPK
  FROM StokUnit ORDER BY TglWS, NoRangka;

-- kode: REPORTSPKUNIT report
-- The SPK Unit report (PageReportFilter): p1 the filter, 'SEMUA', 'BELUM MATCHING' or 'SUDAH
-- MATCHING' -> those SPKs, oldest first, with the unit matched to each; the SPK is the link of
-- the pagematchingspk action.
SELECT KodeNota AS SPK, NamaDebitur AS Debitur, NamaSales AS Sales, JenisPembayaran AS Bayar, Katashiki, TglSPK, NoRangka
  FROM MasterSPK
 WHERE @p1 = 'SEMUA' OR @p1 = CASE NoRangka WHEN '' THEN 'BELUM MATCHING' ELSE 'SUDAH MATCHING' END
 ORDER BY TglSPK, KodeNota;
