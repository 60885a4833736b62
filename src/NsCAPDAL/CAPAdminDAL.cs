/*
 * Reads and writes the site's admin data through CAPDataHelper. Most methods send one batch of
 * semicolon-separated SELECTs and get back a DataSet with one table per statement. Callers
 * therefore index tables by position, and the order of the statements is part of each method's
 * contract. The shared fragments DuesSql and ReceiptsSql are repeated within a batch, so every
 * table of that batch covers the same selection. InsertGovtReceipts is the only writer, and
 * ShowDayReport builds its second batch from the heads its first one finds.
 */
using System;
using System.Data;
using System.Text;
using MySqlConnector;
using NsCAPData;

namespace NsCAPDAL
{
    public class CAPAdminDAL
    {
        const string CourseYearsSql = "SELECT CourseId, YearId FROM CourseYears ORDER BY CourseId, YearId;";
        const string CoursesSql = "SELECT CourseId, CourseName FROM Courses ORDER BY CourseId;";
        const string BranchesSql = "SELECT CourseId, BranchId, BranchName FROM Branches ORDER BY BranchId;";
        const string SemestersSql = "SELECT CourseId, SemesterId, SemesterName FROM Semesters ORDER BY SemesterId;";
        /// <summary>
        /// Three statements, each ending in a semicolon, so it yields three tables in this order:
        /// courses, branches, semesters; anything appended must start a new statement.
        /// </summary>
        const string CourseListsSql = CoursesSql + BranchesSql + SemestersSql;
        // 0 (for the seat type '0') in a filter means any.
        const string DuesSql = " FROM StudentFees f JOIN Students s ON s.StudentId = f.StudentId JOIN FeeTypes t ON t.FeeTypeId = f.FeeTypeId"
            + " WHERE f.Amount > f.PaidAmount AND (@course = 0 OR s.CourseId = @course) AND (@branch = 0 OR s.BranchId = @branch)"
            + " AND (@semester = 0 OR s.SemesterId = @semester) AND (@section = 0 OR s.SectionId = @section)"
            + " AND (@seat = '0' OR s.SeatType = @seat) AND (@feetype = 0 OR f.FeeTypeId = @feetype)";
        const string ReceiptsSql = " FROM Receipts r JOIN ReceiptDetails d ON d.ReceiptNo = r.ReceiptNo JOIN RevenueHeads h ON h.HeadId = d.HeadId"
            + " JOIN Students s ON s.StudentId = r.StudentId JOIN Courses c ON c.CourseId = s.CourseId"
            + " JOIN CourseYears y ON y.CourseId = s.CourseId AND y.YearId = r.YearId"
            + " WHERE r.ReceiptDate BETWEEN @from AND @to AND (@course < 1 OR s.CourseId = @course)";

        // Courses, branches, semesters and sections, for the lists of the pages.
        public DataSet GetCourseDetails()
        {
            // Tables come back as [0] courses, [1] branches, [2] semesters and [3] sections;
            // ctlDefaulters reads them by these indexes.
            return CAPDataHelper.GetDataSet(CourseListsSql + "SELECT SectionId, SectionName FROM Sections ORDER BY SectionId");
        }

        // [0] a row per admission of the students (all with courseId 0, branchId 0, yearId -1, rollNo ""),
        // with a scholarship of scholarshipType only if isScholarship; [1] courses, [2] course years, [3] branches, [4] semesters.
        public DataSet GetScholarshipStudents(int courseId, int branchId, int yearId, bool isScholarship, string rollNo, char scholarshipType)
        {
            // Here -1, not 0, is the any-year value; with isScholarship false the scholarship test
            // is skipped and scholarshipType is ignored.
            return CAPDataHelper.GetDataSet("SELECT ApplicationNo, AcadamicBatch, JoinedYear, RollNo, YearId, CourseId AS CId, AdmissionStatus, StudentId, StudentName"
                + " FROM Students WHERE (@course = 0 OR CourseId = @course) AND (@branch = 0 OR BranchId = @branch) AND (@year = -1 OR YearId = @year)"
                + " AND (NOT @scholarship OR ScholarshipType = @type) AND (@roll = '' OR RollNo = @roll);"
                + CoursesSql + CourseYearsSql + BranchesSql + SemestersSql,
                "@course", courseId, "@branch", branchId, "@year", yearId, "@scholarship", isScholarship, "@roll", rollNo, "@type", scholarshipType.ToString());
        }

        // [0] a row per admission of the hostel residents, [1] course years.
        public DataSet GetHostelScholarshipStudents()
        {
            return CAPDataHelper.GetDataSet("SELECT ApplicationNo, AcadamicBatch, StudentId, CourseId AS CId, RollNo, StudentName FROM Students WHERE IsHosteller;"
                + CourseYearsSql);
        }

        // Stores a government proceeding ('T' fee reimbursement, 'H' hostel) and its FeeDetails in one transaction.
        // Returns "" or the error's message.
        public string InsertGovtReceipts(int govtReceiptId, string proceedingDate, int totalAmount, string proceedingNo, DataTable FeeDetails,
            string chequeNo, string bankName, string remarks, char receiptType, int userId)
        {
            try
            {
                using (MySqlConnection cn = CAPDataHelper.OpenConnection())
                using (MySqlTransaction tr = cn.BeginTransaction())
                {
                    // NULLIF turns a govtReceiptId of 0 into NULL so the database assigns the id;
                    // the header must go in first because each detail row below takes its id from
                    // cmd.LastInsertedId.
                    MySqlCommand cmd = CAPDataHelper.Command(cn, tr, "INSERT INTO GovtReceipts VALUES (NULLIF(@id, 0), @no, @date, @total, @cheque, @bank, @remarks, @type, @user)",
                        "@id", govtReceiptId, "@no", proceedingNo, "@date", proceedingDate, "@total", totalAmount, "@cheque", chequeNo,
                        "@bank", bankName, "@remarks", remarks, "@type", receiptType.ToString(), "@user", userId);
                    cmd.ExecuteNonQuery();
                    // FeeDetails needs the columns StudentId, YearId, Amount, RevenueId and
                    // academicyear; if one is missing, the exception skips Commit and its message
                    // is returned. An empty table stores the header alone.
                    foreach (DataRow row in FeeDetails.Rows)
                    {
                        CAPDataHelper.Command(cn, tr, "INSERT INTO GovtReceiptDetails VALUES (@id, @student, @year, @amount, @head, @academicyear)",
                            "@id", cmd.LastInsertedId, "@student", row["StudentId"], "@year", row["YearId"], "@amount", row["Amount"],
                            "@head", row["RevenueId"], "@academicyear", row["academicyear"]).ExecuteNonQuery();
                    }
                    // Without this Commit the disposed transaction rolls back, so an exception
                    // anywhere above leaves neither header nor details stored.
                    tr.Commit();
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public DataTable GetFeeTypes(int courseId, int semesterId)
        {
            // DISTINCT collapses the join's row per student fee into one row per fee type; paid
            // fees count too, since no balance test is made.
            return CAPDataHelper.GetDataSet("SELECT DISTINCT t.FeeTypeId, t.FeeName FROM FeeTypes t JOIN StudentFees f ON f.FeeTypeId = t.FeeTypeId"
                + " JOIN Students s ON s.StudentId = f.StudentId WHERE s.CourseId = @course AND s.SemesterId = @semester ORDER BY t.FeeTypeId",
                "@course", courseId, "@semester", semesterId).Tables[0];
        }

        // [0] the fee types owed in the selection, [1] what each student of it owes of each.
        public DataSet GetFeeDefaulters(int courseId, int branchId, int semesterId, int sectionId, char seatType, int feeTypeId)
        {
            // Both statements share DuesSql and the same parameters, so table [0] lists exactly
            // the fee types found in table [1]. Amount 5000 with PaidAmount 3000 gives a row of
            // 2000, while a fully paid fee gives none.
            return CAPDataHelper.GetDataSet("SELECT DISTINCT f.FeeTypeId, t.FeeName AS FeeTypeName" + DuesSql + " ORDER BY f.FeeTypeId;"
                + "SELECT f.FeeTypeId, s.RollNo, s.StudentName, f.Amount - f.PaidAmount AS Amount, s.Caste, s.MobileNo" + DuesSql + " ORDER BY s.RollNo",
                "@course", courseId, "@branch", branchId, "@semester", semesterId, "@section", sectionId, "@seat", seatType.ToString(), "@feetype", feeTypeId);
        }

        // Courses, branches, semesters, students and the fees they owe.
        public DataSet GetFeeDefaulters()
        {
            // Five tables: [0] courses, [1] branches, [2] semesters, [3] students and [4] unpaid
            // fees.
            return CAPDataHelper.GetDataSet(CourseListsSql + "SELECT StudentId, CourseId, BranchId, SemesterId, RollNo, StudentName FROM Students ORDER BY RollNo;"
                + "SELECT f.StudentId, t.FeeName, f.Amount, f.PaidAmount, f.Amount - f.PaidAmount AS Balance FROM StudentFees f"
                + " JOIN FeeTypes t ON t.FeeTypeId = f.FeeTypeId WHERE f.Amount > f.PaidAmount ORDER BY f.FeeTypeId");
        }

        // Port, baud rate and time-out of the GSM modem.
        public int[] GetModemData()
        {
            // Only the first ModemSettings row is read, and an empty table makes Rows[0] throw;
            // the array order (port, baud rate, time-out) is the order GsmCommMain's constructor
            // takes.
            DataRow row = CAPDataHelper.GetDataSet("SELECT PortId, BaudRate, TimeOut FROM ModemSettings").Tables[0].Rows[0];
            return new int[] { Convert.ToInt32(row["PortId"]), Convert.ToInt32(row["BaudRate"]), Convert.ToInt32(row["TimeOut"]) };
        }

        // [0] a row per course and year of the receipts from fromDate to toDate (yyyy-MM-dd) of courseId (all below 1):
        // CourseYear, the amount of each head under its HeadId, TotalAmount, CashAmount, BankAmount; [1] the heads and their totals.
        // startNo and endNo: "receipt no, date, roll no" of the first and last receipt.
        public DataSet ShowDayReport(string fromDate, string toDate, ref string startNo, ref string endNo, int courseId)
        {
            object[] range = { "@from", fromDate, "@to", toDate, "@course", courseId };
            string receiptSql = "SELECT CONCAT(r.ReceiptNo, ', ', DATE_FORMAT(r.ReceiptDate, '%d/%m/%Y'), ', ', s.RollNo)" + ReceiptsSql + " ORDER BY r.ReceiptNo";
            // The batch gives three tables: [0] the heads with totals, [1] the first receipt and
            // [2] the last, because receiptSql ends in ORDER BY r.ReceiptNo and DESC reverses it.
            DataSet heads = CAPDataHelper.GetDataSet("SELECT h.HeadId, h.HeadName, SUM(d.Amount) AS TotalAmount" + ReceiptsSql
                + " GROUP BY h.HeadId, h.HeadName ORDER BY h.HeadId;" + receiptSql + " LIMIT 1;" + receiptSql + " DESC LIMIT 1", range);
            // With no receipts in range, startNo and endNo keep the values the caller passed; when
            // table [1] has a row, table [2] has one too.
            if (heads.Tables[1].Rows.Count > 0)
            {
                startNo = heads.Tables[1].Rows[0][0].ToString();
                endNo = heads.Tables[2].Rows[0][0].ToString();
            }
            StringBuilder columns = new StringBuilder();
            // Each head found becomes a summed column named by its HeadId, so heads 3 and 7 give
            // columns `3` and `7` per course and year; with no heads, only the fixed columns
            // remain.
            foreach (DataRow head in heads.Tables[0].Rows)
            {
                columns.Append("SUM(CASE WHEN d.HeadId = " + head["HeadId"] + " THEN d.Amount ELSE 0 END) AS `" + head["HeadId"] + "`, ");
            }
            // Pay modes other than 'C' and 'B' still count in TotalAmount but in neither
            // CashAmount nor BankAmount.
            DataSet ds = CAPDataHelper.GetDataSet("SELECT CONCAT(c.CourseName, ', ', y.YearName) AS CourseYear, " + columns + "SUM(d.Amount) AS TotalAmount,"
                + " SUM(CASE WHEN r.PayMode = 'C' THEN d.Amount ELSE 0 END) AS CashAmount, SUM(CASE WHEN r.PayMode = 'B' THEN d.Amount ELSE 0 END) AS BankAmount"
                + ReceiptsSql + " GROUP BY c.CourseId, c.CourseName, y.YearId, y.YearName ORDER BY c.CourseId, y.YearId", range);
            DataTable dtHeads = heads.Tables[0];
            // A DataTable can belong to only one DataSet, so it is removed from heads before it
            // becomes the second table of ds.
            heads.Tables.Remove(dtHeads);
            dtHeads.TableName = "Heads";
            ds.Tables.Add(dtHeads);
            return ds;
        }
    }
}
