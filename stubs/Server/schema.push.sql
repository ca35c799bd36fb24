-- Push part (issue 12): the quotes that the triggerapps#quote push shows (MASTERQUOTENEW) and the
-- customer questions with their answers that refreshsoalcust reloads (ADDCUSTGETSOAL,
-- ADDCUSTGETJAWABAN); the fields of Service/Respons/Quote.cs, Pertanyaan.cs, Respons.Jawaban.cs.
CREATE TABLE IF NOT EXISTS MasterQuote (
    Kode TEXT PRIMARY KEY, QuoteIndo TEXT NOT NULL, QuoteIngris TEXT NOT NULL,
    Aktif TEXT NOT NULL DEFAULT '1', Quoters TEXT NOT NULL, TglEntry TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS SoalCustomer (
    Kode TEXT PRIMARY KEY, Keterangan TEXT NOT NULL, Type TEXT NOT NULL, Proses TEXT, NextProses TEXT,
    GroupPage INTEGER NOT NULL DEFAULT 1, Urutan INTEGER NOT NULL DEFAULT 1, TglEntry TEXT
);

CREATE TABLE IF NOT EXISTS JawabanSoalCustomer (
    Kode TEXT PRIMARY KEY, Keterangan TEXT NOT NULL, KodePertanyaan TEXT NOT NULL, NextProses TEXT,
    LoadQuery TEXT NOT NULL DEFAULT '0', TglEntry TEXT
);
