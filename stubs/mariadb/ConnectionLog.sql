-- Stand-in for the SQL Server database that the page names: MariaDB, with the table of user
-- connection log rows and the stored procedure the page runs. -1, '' and 0 mean any.
CREATE DATABASE IF NOT EXISTS ConnectionLog;
USE ConnectionLog;

CREATE TABLE IF NOT EXISTS UserConnectionLog (
    sDealerCode VARCHAR(20) NOT NULL,
    cLogonLogoffFlag CHAR(1),
    nLogonLogoffTime BIGINT,
    nLoginAllowed INT,
    nSuccessFailure INT,
    sDealerId VARCHAR(20),
    sGroupId VARCHAR(20),
    sDetails VARCHAR(255),
    nModeOfConnection INT,
    nCategory INT NOT NULL,
    nApplication INT NOT NULL,
    nConnected INT NOT NULL,
    n2FA INT NOT NULL
);

DROP PROCEDURE IF EXISTS stp_UserConnectionLog;
CREATE PROCEDURE stp_UserConnectionLog(pCategory INT, pDealerCode VARCHAR(20), pApplication INT, pConnected INT, p2FA INT)
    SELECT sDealerCode, cLogonLogoffFlag, nLogonLogoffTime, nLoginAllowed, nSuccessFailure,
           sDealerId, sGroupId, sDetails, nModeOfConnection
    FROM UserConnectionLog
    WHERE (pCategory = -1 OR nCategory = pCategory)
      AND (pDealerCode = '' OR sDealerCode = pDealerCode)
      AND (pApplication = -1 OR nApplication = pApplication)
      AND (pConnected = 0 OR nConnected = pConnected)
      AND (p2FA = 0 OR n2FA = p2FA)
    ORDER BY nLogonLogoffTime;

CREATE USER IF NOT EXISTS 'connlog'@'127.0.0.1' IDENTIFIED BY 'connlog';
GRANT ALL PRIVILEGES ON ConnectionLog.* TO 'connlog'@'127.0.0.1';
