-- Kode table, customer detail part: the detail page and its tabs, follow-ups, SPK,
-- plan SPK, units and billing promises. Notes (p2) come with their quotes doubled by the app.

-- kode: DETAILCUSTDATA
-- p0 KodeCust -> Jawaban: each answer (Kode its row, KodePertanyaan the question's text,
-- NextProses the question's code), and a row Kode 'planning' with KodePertanyaan 'on' while a
-- plan SPK runs, 'off' when one was stopped today (no new plan today).
SELECT d.Kode, d.Keterangan, COALESCE(p.Keterangan, d.KodeSoal) AS KodePertanyaan, d.KodeSoal AS NextProses
  FROM DetailCustomer d LEFT JOIN MasterPertanyaan p ON p.Kode = d.KodeSoal
 WHERE d.KodeCust = @p0
UNION ALL
SELECT 'planning', '', CASE WHEN x.Aksi = 'start' THEN 'on' ELSE 'off' END, ''
  FROM (SELECT Aksi, TglEntry FROM PlanSPK WHERE KodeCust = @p0 ORDER BY Id DESC LIMIT 1) x
 WHERE x.Aksi = 'start' OR date(x.TglEntry) = date('now','localtime');

-- kode: LASTUNITCUST
-- p0 KodeCust -> Jawaban: Kode the unit's row, KodePertanyaan the brand, Keterangan the car, Tahun.
SELECT Kode, Model AS KodePertanyaan, Keterangan, TahunUnit AS Tahun FROM DetailCustLastUnit WHERE KodeCust = @p0 ORDER BY Kode;

-- kode: GETDATABELUMLENGKAP
-- p0 KodeCust, p1 the status' code -> ModelUmum: the questions that status needs and the
-- customer has not answered.
SELECT w.KodeSoal AS Kode, p.Keterangan FROM SoalWajibStatus w JOIN MasterPertanyaan p ON p.Kode = w.KodeSoal
 WHERE w.Status = @p1 AND NOT EXISTS (SELECT 1 FROM DetailCustomer d
       WHERE d.KodeCust = @p0 AND d.KodeSoal = w.KodeSoal AND COALESCE(d.Keterangan, '') <> '');

-- kode: DETAILNOTASPK
-- p0 nota -> FollowUP: Keterangan the STNK name, KodeCust the debtor, NamaSales, NamaUnit.
SELECT s.KodeNota AS Kode, s.NamaSTNK AS Keterangan, s.NamaDebitur AS KodeCust, st.NamaLengkap AS NamaSales, s.NamaUnit
  FROM DataSPK s LEFT JOIN MasterStaff st ON st.KodeStaff = s.KodeStaff
 WHERE s.KodeNota = @p0;

-- kode: CEKNOTASPK
-- p0 nota -> the nota when it exists and no customer holds it yet.
SELECT s.KodeNota AS Kode, s.NamaSTNK AS Keterangan, s.NamaDebitur AS KodeCust FROM DataSPK s
 WHERE s.KodeNota = @p0 AND NOT EXISTS (SELECT 1 FROM MasterCustomer m WHERE m.NotaSPK = s.KodeNota);

-- kode: CEKNOTASPKNEW
-- p0 nota -> the staff's own nota, Status 'free' while no customer holds it, else 'used'.
SELECT s.KodeNota AS Kode, s.NamaSTNK AS Keterangan, s.NamaDebitur AS KodeCust,
       CASE WHEN EXISTS (SELECT 1 FROM MasterCustomer m WHERE m.NotaSPK = s.KodeNota) THEN 'used' ELSE 'free' END AS Status
  FROM DataSPK s WHERE s.KodeNota = @p0 AND s.KodeStaff = @staff;

-- kode: CUSTFOLLOWUP
-- p0 KodeCust, p1 status text ('FOLLOW UP' keeps the status), p2 note, p3 UserName, p4 nota (SPK),
-- p5 janji bayar date, p6 payment type, p7 answers "kode.jawaban,…" ('.', ',' and quote masked as
-- <titik>, <koma>, <petiksatu>). SPK: the customer takes the nota and the janji bayar becomes a
-- billing promise.
INSERT INTO DetailStatusCust (Kode, Tgl, Status, Keterangan, KodeCust, CreateBy, Operator)
VALUES (@p3 || '_' || strftime('%Y%m%d%H%M%f','now','localtime'), strftime('%Y-%m-%d %H:%M:%f','now','localtime'),
        @p1, replace(@p2, '''''', ''''), @p0, @p3, @p3);
UPDATE MasterCustomer SET
       Status = CASE WHEN @p1 = 'FOLLOW UP' THEN Status ELSE @p1 END,
       TanggalStatus = CASE WHEN @p1 = 'FOLLOW UP' THEN TanggalStatus ELSE strftime('%Y-%m-%d %H:%M:%f','now','localtime') END,
       TanggalLastFollowUP = strftime('%Y-%m-%d %H:%M:%f','now','localtime'),
       NotaSPK = CASE WHEN @p1 = 'SPK' THEN @p4 ELSE NotaSPK END,
       Operator = @p3, TglEntry = strftime('%Y-%m-%d %H:%M:%f','now','localtime')
 WHERE Kode = @p0;
INSERT INTO Penagihan (KodeCust, Status, Keterangan, Tgl, CreateBy, CreateDate)
SELECT @p0, @p6, 'Janji bayar SPK ' || @p4, @p5, @p3, strftime('%Y-%m-%d %H:%M:%f','now','localtime') WHERE @p1 = 'SPK';
WITH RECURSIVE s(pair, rest) AS (SELECT '', COALESCE(@p7, '') || ','
        UNION ALL SELECT substr(rest, 1, instr(rest, ',') - 1), substr(rest, instr(rest, ',') + 1) FROM s WHERE rest <> ''),
    j(soal, jawab) AS (SELECT substr(pair, 1, instr(pair, '.') - 1),
        replace(replace(replace(substr(pair, instr(pair, '.') + 1), '<titik>', '.'), '<koma>', ','), '<petiksatu>', '''')
        FROM s WHERE instr(pair, '.') > 1)
UPDATE DetailCustomer SET Keterangan = (SELECT jawab FROM j WHERE j.soal = DetailCustomer.KodeSoal), Operator = @p3,
       TglEntry = strftime('%Y-%m-%d %H:%M:%f','now','localtime')
 WHERE KodeCust = @p0 AND KodeSoal IN (SELECT soal FROM j);
WITH RECURSIVE s(pair, rest) AS (SELECT '', COALESCE(@p7, '') || ','
        UNION ALL SELECT substr(rest, 1, instr(rest, ',') - 1), substr(rest, instr(rest, ',') + 1) FROM s WHERE rest <> ''),
    j(soal, jawab) AS (SELECT substr(pair, 1, instr(pair, '.') - 1),
        replace(replace(replace(substr(pair, instr(pair, '.') + 1), '<titik>', '.'), '<koma>', ','), '<petiksatu>', '''')
        FROM s WHERE instr(pair, '.') > 1)
INSERT INTO DetailCustomer (Kode, KodeCust, KodeSoal, Keterangan, CreateBy, Operator)
SELECT soal || '_' || @p0, @p0, soal, jawab, @p3, @p3 FROM j
 WHERE NOT EXISTS (SELECT 1 FROM DetailCustomer d WHERE d.KodeCust = @p0 AND d.KodeSoal = j.soal);

-- kode: DETAILCUSTFOLLOW
-- p0 KodeCust -> FollowUP rows of the history, newest first.
SELECT Kode, Tgl, Status, Keterangan, KodeCust, CreateDate FROM DetailStatusCust WHERE KodeCust = @p0 ORDER BY Tgl DESC;

-- kode: CUSTPLANINGSPK
-- p0 KodeCust, p1 UserName, p2 start | stop, p3 reason, p4 plan date. A started plan allows the
-- customer's discount request.
INSERT INTO PlanSPK (KodeCust, UserName, Aksi, Alasan, TglPlan, TglEntry)
VALUES (@p0, @p1, @p2, @p3, @p4, strftime('%Y-%m-%d %H:%M:%f','now','localtime'));
UPDATE MasterCustomer SET BolehPengajuanDiskon = CASE WHEN @p2 = 'start' THEN '1' ELSE '0' END WHERE Kode = @p0;

-- kode: DETAILCUSTTAGIH
-- p0 KodeCust -> FollowUP: the billing promises, newest first (Tgl the next billing date).
SELECT Kode, Tgl, Status, Keterangan, KodeCust, CreateDate FROM Penagihan WHERE KodeCust = @p0 ORDER BY CreateDate DESC, Kode DESC;

-- kode: CUSTCEKTYPEPEMBAYARAN
-- p0 KodeCust -> Jawaban: the customer's answer TUNAI or KREDIT.
SELECT Kode, Keterangan FROM DetailCustomer WHERE KodeCust = @p0 AND upper(Keterangan) IN ('TUNAI', 'KREDIT');

-- kode: CUSTPENAGIHANADD
-- p0 KodeCust, p1 status, p2 note, p3 UserName, p4 next billing date.
INSERT INTO Penagihan (KodeCust, Status, Keterangan, Tgl, CreateBy, CreateDate)
VALUES (@p0, @p1, replace(@p2, '''''', ''''), @p4, @p3, strftime('%Y-%m-%d %H:%M:%f','now','localtime'));

-- kode: db/cekStatusLunasSPK
-- kodecust, kodespk (empty: the customer's own nota) -> Kode the nota, Keterangan LUNAS / BELUM LUNAS.
SELECT s.KodeNota AS Kode, CASE WHEN s.Lunas = 1 THEN 'LUNAS' ELSE 'BELUM LUNAS' END AS Keterangan FROM DataSPK s
 WHERE s.KodeNota = COALESCE(NULLIF(@kodespk, ''), (SELECT NotaSPK FROM MasterCustomer WHERE Kode = @kodecust));
