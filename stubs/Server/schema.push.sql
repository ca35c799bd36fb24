-- Push part: the quotes that the triggerapps#quote push shows (MASTERQUOTENEW), the
-- fields of Service/Respons/Quote.cs.
CREATE TABLE IF NOT EXISTS MasterQuote (
    Kode TEXT PRIMARY KEY, QuoteIndo TEXT NOT NULL, QuoteIngris TEXT NOT NULL,
    Aktif TEXT NOT NULL DEFAULT '1', Quoters TEXT NOT NULL, TglEntry TEXT NOT NULL
);
