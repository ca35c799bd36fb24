-- Push part: the kodes that push messages call (pushReceicePing, logOutUser, ACTIVITYLOGIN and
-- PAGEMENU are in kodes.sql).

-- kode: MASTERQUOTENEW
-- p0 the newest TglEntry the phone holds ('' when none), p1 the page (1, 2 …; 50 a page) -> Quote.
SELECT Kode, QuoteIndo, QuoteIngris, Aktif, Quoters, TglEntry FROM MasterQuote
 WHERE Aktif = '1' AND TglEntry > COALESCE(@p0, '') ORDER BY TglEntry, Kode
 LIMIT 50 OFFSET (CAST(COALESCE(NULLIF(@p1, ''), '1') AS INTEGER) - 1) * 50;

-- kode: ADDCUSTGETSOAL
-- -> Pertanyaan: the questions asked about a customer.
SELECT Kode, Keterangan, Type, Proses, NextProses, GroupPage, Urutan, TglEntry FROM SoalCustomer ORDER BY GroupPage, Urutan;

-- kode: ADDCUSTGETJAWABAN
-- -> Jawaban: the answers of those questions.
SELECT Kode, Keterangan, KodePertanyaan, NextProses, LoadQuery, TglEntry FROM JawabanSoalCustomer ORDER BY KodePertanyaan, Kode;
