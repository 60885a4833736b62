-- The MariaDB schema of the fee-payments pages, with the reference rows the code names by number.
-- Loaded by scripts/start as root; keeps the data already there.
CREATE DATABASE IF NOT EXISTS obvolor;
CREATE USER IF NOT EXISTS 'obvolor'@'localhost' IDENTIFIED BY 'obvolor';
GRANT ALL ON obvolor.* TO 'obvolor'@'localhost';
USE obvolor;

CREATE TABLE IF NOT EXISTS Courses (CourseId INT PRIMARY KEY, CourseName VARCHAR(50) NOT NULL);
CREATE TABLE IF NOT EXISTS CourseYears (CourseId INT NOT NULL, YearId INT NOT NULL, YearName VARCHAR(20) NOT NULL, PRIMARY KEY (CourseId, YearId));
CREATE TABLE IF NOT EXISTS Branches (BranchId INT PRIMARY KEY, CourseId INT NOT NULL, BranchName VARCHAR(50) NOT NULL);
CREATE TABLE IF NOT EXISTS Semesters (SemesterId INT PRIMARY KEY, CourseId INT NOT NULL, SemesterName VARCHAR(30) NOT NULL);
CREATE TABLE IF NOT EXISTS Sections (SectionId INT PRIMARY KEY, SectionName VARCHAR(10) NOT NULL);
-- A row per admission: a student admitted again gets a new StudentId with the same ApplicationNo.
-- BranchId 0: a course without branches. SeatType: C convener, M management. ScholarshipType: F fee reimbursement.
CREATE TABLE IF NOT EXISTS Students (StudentId INT PRIMARY KEY, ApplicationNo VARCHAR(20) NOT NULL, RollNo VARCHAR(20) NOT NULL,
  StudentName VARCHAR(100) NOT NULL, CourseId INT NOT NULL, BranchId INT NOT NULL DEFAULT 0, SemesterId INT NOT NULL,
  SectionId INT NOT NULL DEFAULT 0, YearId INT NOT NULL, SeatType CHAR(1) NOT NULL DEFAULT 'C', Caste VARCHAR(20), MobileNo VARCHAR(15),
  AcadamicBatch INT NOT NULL, JoinedYear INT NOT NULL, AdmissionStatus CHAR(1), ScholarshipType CHAR(1), IsHosteller BOOL NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS FeeTypes (FeeTypeId INT PRIMARY KEY, FeeName VARCHAR(50) NOT NULL);
CREATE TABLE IF NOT EXISTS StudentFees (StudentId INT NOT NULL, FeeTypeId INT NOT NULL, Amount DECIMAL(12,2) NOT NULL,
  PaidAmount DECIMAL(12,2) NOT NULL DEFAULT 0, PRIMARY KEY (StudentId, FeeTypeId));
CREATE TABLE IF NOT EXISTS RevenueHeads (HeadId INT PRIMARY KEY, HeadName VARCHAR(50) NOT NULL);
-- PayMode: C cash, B bank. YearId: the course year the receipt is for.
CREATE TABLE IF NOT EXISTS Receipts (ReceiptNo INT PRIMARY KEY, ReceiptDate DATE NOT NULL, StudentId INT NOT NULL, YearId INT NOT NULL, PayMode CHAR(1) NOT NULL);
CREATE TABLE IF NOT EXISTS ReceiptDetails (ReceiptNo INT NOT NULL, HeadId INT NOT NULL, Amount DECIMAL(12,2) NOT NULL, PRIMARY KEY (ReceiptNo, HeadId));
-- ReceiptType: T fee reimbursement, H hostel scholarship.
CREATE TABLE IF NOT EXISTS GovtReceipts (GovtReceiptId INT AUTO_INCREMENT PRIMARY KEY, ProceedingNo VARCHAR(50) NOT NULL, ProceedingDate DATE NOT NULL,
  TotalAmount INT NOT NULL, ChequeNo VARCHAR(50) NOT NULL, BankName VARCHAR(50) NOT NULL, Remarks VARCHAR(200) NOT NULL,
  ReceiptType CHAR(1) NOT NULL, UserId INT NOT NULL);
CREATE TABLE IF NOT EXISTS GovtReceiptDetails (GovtReceiptId INT NOT NULL, StudentId INT NOT NULL, YearId INT NOT NULL, Amount INT NOT NULL,
  RevenueId INT NOT NULL, AcademicYear INT NOT NULL);
CREATE TABLE IF NOT EXISTS ModemSettings (SettingId INT PRIMARY KEY, PortId INT NOT NULL, BaudRate INT NOT NULL, TimeOut INT NOT NULL);

INSERT IGNORE INTO RevenueHeads VALUES (3, 'Hostel Fee'), (7, 'Tuition Fee'), (10, 'Special Fee');
INSERT IGNORE INTO ModemSettings VALUES (1, 1, 9600, 300);
