-- Push part: 51 active quotes (one more than a page of MASTERQUOTENEW) and one inactive; two
-- customer questions with their answers.
INSERT INTO MasterQuote (Kode, QuoteIndo, QuoteIngris, Aktif, Quoters, TglEntry)
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 51)
SELECT printf('QT%03d', i), 'Kerja keras hari ini ' || i, 'Hard work today ' || i, '1', 'Penulis ' || i,
       printf('2024-01-01 08:%02d:00', i) FROM n;
INSERT INTO MasterQuote (Kode, QuoteIndo, QuoteIngris, Aktif, Quoters, TglEntry) VALUES
    ('QT999', 'Kutipan lama', 'Old quote', '0', 'Penulis lama', '2024-02-01 08:00:00');

INSERT INTO SoalCustomer (Kode, Keterangan, Type, Proses, NextProses, GroupPage, Urutan, TglEntry) VALUES
    ('SOAL01', 'Sumber informasi', 'PILIHAN', 'SUSPECT', '', 1, 1, '2024-01-01 08:00:00'),
    ('SOAL02', 'Rencana pembelian', 'PILIHAN', 'SUSPECT', '', 1, 2, '2024-01-01 08:00:00');

INSERT INTO JawabanSoalCustomer (Kode, Keterangan, KodePertanyaan, NextProses, LoadQuery, TglEntry) VALUES
    ('JWB01', 'Pameran', 'SOAL01', '', '0', '2024-01-01 08:00:00'),
    ('JWB02', 'Media sosial', 'SOAL01', '', '0', '2024-01-01 08:00:00'),
    ('JWB03', 'Bulan ini', 'SOAL02', '', '0', '2024-01-01 08:00:00');
