CREATE TABLE MenuMaster (
    MenuID TEXT PRIMARY KEY,
    ProjectName TEXT NOT NULL,
    MenuName TEXT NOT NULL,
    ParentMenuID TEXT,
    URL TEXT NOT NULL DEFAULT '',
    Description TEXT NOT NULL DEFAULT '',
    DisplayOrder INTEGER NOT NULL DEFAULT 0,
    IsActive INTEGER NOT NULL DEFAULT 1
);
CREATE TABLE RoleMaster (
    RoleID TEXT PRIMARY KEY,
    RoleName TEXT NOT NULL,
    Description TEXT NOT NULL DEFAULT '',
    IsDefaultRole INTEGER NOT NULL DEFAULT 0,
    IsActive INTEGER NOT NULL DEFAULT 1,
    ByPassIP INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE RoleWiseMenuMapping (
    RoleID TEXT NOT NULL,
    MenuID TEXT NOT NULL,
    EncodeBy TEXT,
    EncodeDate TEXT
);
CREATE TABLE EmployeeWiseMenuMapping (
    EmployeeID TEXT NOT NULL,
    MenuID TEXT NOT NULL,
    EncodeBy TEXT,
    EncodeDate TEXT
);
-- The larger program's employees: this program only reads them.
CREATE TABLE EmployeeMaster (
    EmployeeID TEXT PRIMARY KEY,
    EmployeeCode TEXT NOT NULL UNIQUE,
    EmployeeName TEXT NOT NULL
);
INSERT INTO EmployeeMaster VALUES ('00000000-0000-0000-0000-000000000001', 'ADMIN', 'Administrator');
