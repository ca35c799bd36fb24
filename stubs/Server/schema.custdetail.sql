-- Server stand-in store, customer detail part: the customer, its answers, statuses,
-- units, SPKs, plans and billing promises. Shared tables use the column names of the app's own
-- SQL and response classes (Service/Respons/Customer.cs, Respons.Jawaban.cs, Pertanyaan.cs).

-- The questions (proses S0003) a customer must have answered before taking a status
-- (GETDATABELUMLENGKAP; Status is the follow-up radio's code: SPK, HOTPROSPECTHIGH, …).
CREATE TABLE IF NOT EXISTS SoalWajibStatus (Status TEXT NOT NULL, KodeSoal TEXT NOT NULL, PRIMARY KEY (Status, KodeSoal));

-- Car brands (MEREKMOBIL) and leasing companies (the look-up SQL of a LoadQuery answer).
CREATE TABLE IF NOT EXISTS MasterLeasing (Kode TEXT PRIMARY KEY, Keterangan TEXT NOT NULL);

-- SPKs (orders) issued by the dealer; a nota is taken when a customer's NotaSPK names it.
CREATE TABLE IF NOT EXISTS DataSPK (
    KodeNota TEXT PRIMARY KEY, NamaSTNK TEXT, NamaDebitur TEXT, KodeStaff TEXT, NamaUnit TEXT,
    Lunas INTEGER NOT NULL DEFAULT 0
);

-- Plan SPK starts and stops (CUSTPLANINGSPK).
CREATE TABLE IF NOT EXISTS PlanSPK (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, KodeCust TEXT NOT NULL, UserName TEXT, Aksi TEXT NOT NULL,
    Alasan TEXT, TglPlan TEXT, TglEntry TEXT
);

-- Billing promises (CUSTPENAGIHANADD, and the janji bayar of an SPK follow-up): Tgl the next date.
CREATE TABLE IF NOT EXISTS Penagihan (
    Kode INTEGER PRIMARY KEY AUTOINCREMENT, KodeCust TEXT NOT NULL, Status TEXT, Keterangan TEXT, Tgl TEXT,
    CreateBy TEXT, CreateDate TEXT
);
