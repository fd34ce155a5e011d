-- The two audit tables ActivityLog writes (SetUserActivityLog, LogTransaction). No other SQL of the
-- tree names them, so they are created here; run once on the company database.
-- ACTIVITY takes a word (New, Edit ...) or, from AccountSaveAndUpdate.SaveAccount, the account as
-- JSON; VCHRNO takes a voucher number or the key of a row, which for locations and warehouses is
-- their NAME.
IF OBJECT_ID('tblUserActivityLog') IS NULL
CREATE TABLE tblUserActivityLog (
    ID BIGINT IDENTITY PRIMARY KEY,
    TRNUSER VARCHAR(50), SESSIONID BIGINT, FORMNAME VARCHAR(100), ACTIVITY NVARCHAR(MAX),
    NOTE NVARCHAR(MAX), VCHRNO NVARCHAR(255), EXTRA NVARCHAR(MAX), TRNDATE DATETIME);

IF OBJECT_ID('tblTransactionLog') IS NULL
CREATE TABLE tblTransactionLog (
    ID BIGINT IDENTITY PRIMARY KEY,
    TRNUSER VARCHAR(50), TABLENAME VARCHAR(100), ACTION VARCHAR(10),
    WHERECLAUSE NVARCHAR(MAX), DATA NVARCHAR(MAX), TRNDATE DATETIME);
