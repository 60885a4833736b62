/*
 * Uploads generated .xls sheets to the government receipts page and checks, by querying the
 * database directly, what ImportGovtReceipts and ImportHostelReceipts saved. Each import opens the
 * page first so Site.Call can find the proxy URL. It then uploads the rows and passes the stored
 * file name and a sheet name to the method. A successful import answers an empty string. The
 * faulty sheets here answer an error table and leave GovtReceipts empty.
 */
using System.Threading.Tasks;
using Xunit;

// Feepayments/govtreceiptsoffline.aspx, ImportGovtReceipts and ImportHostelReceipts.
// A sheet: a header row, the proceeding (no, date) in the second row, then a row a student:
// [1] year + application no, [6] special fee (hostel fee in the hostel sheet), [7] tuition fee.
public class ImportTests
{
    const string Page = "Feepayments_govtreceiptsoffline";
    /// <summary>
    /// The proceeding date is text in dd/MM/yyyy and is saved as 2026-11-15.
    /// </summary>
    static readonly object[] Header = { "SlNo", "ApplicationNo", "Name", "Course", "Caste", "Year", "Amount", "Tuition" };
    static readonly object[] Proceeding = { null, "GO-123", "15/11/2026" };
    readonly Site site = new Site();

    public ImportTests() => Site.Seed();

    /// <summary>
    /// Saved flattens each GovtReceipts row into one string. It holds the proceeding number, date,
    /// total, receipt type and user, then each detail as
    /// StudentId:YearId:Amount:RevenueId:AcademicYear, sorted by student, revenue and year and
    /// joined by commas.
    /// </summary>
    const string Saved = "SELECT CONCAT_WS('|', g.ProceedingNo, g.ProceedingDate, g.TotalAmount, g.ReceiptType, g.UserId,"
        + " GROUP_CONCAT(CONCAT_WS(':', d.StudentId, d.YearId, d.Amount, d.RevenueId, d.AcademicYear) ORDER BY d.StudentId, d.RevenueId, d.AcademicYear))"
        + " FROM GovtReceipts g JOIN GovtReceiptDetails d ON d.GovtReceiptId = g.GovtReceiptId GROUP BY g.GovtReceiptId";

    async Task<(string Value, string Error)> Import(string method, string sheetName, params object[][] rows)
    {
        await site.Open("Feepayments/govtreceiptsoffline.aspx");
        // Upload always names its sheet Sheet1, so any other sheetName asks for a sheet the
        // workbook lacks.
        string fileName = await site.Upload("Sheet1", rows);
        return await site.Call(Page, method, "fileName", fileName, "sheetName", sheetName);
    }

    [Fact]
    public async Task GovtReceiptsOfTwoStudentsAreSaved()
    {
        // The session's user 7 is what the import saves as UserId.
        await site.SignIn(7);
        // 20221001 is year 2022 with application 1001, which maps to student 1, seeded with
        // '1001'. Application numbers are text here, but doubles in the hostel test.
        var (value, error) = await Import("ImportGovtReceipts", "Sheet1", Header, Proceeding,
            new object[] { 1d, "20221001", "Asha Rao", null, null, null, 5000d, 20000d },
            new object[] { 2d, "20211002", "Ravi Kumar", null, null, null, null, 15000d },
            new object[] { 3d, "20221002", "Ravi Kumar", null, null, null, 4000d, null });
        Assert.Null(error);
        // The total 44000 is 20000 + 5000 + 15000 + 4000. The tuition column is saved as revenue 7
        // and the special fee as revenue 10.
        Assert.Equal("", value);
        // Asha joined 2021: the sheet's 2022 is her second year; Ravi's 2021 his first. An empty tuition cell is no tuition.
        Assert.Equal("GO-123|2026-11-15|44000|T|7|1:2:20000:7:2022,1:2:5000:10:2022,2:1:15000:7:2021,2:2:4000:10:2022", Site.Sql(Saved));
    }

    [Fact]
    public async Task HostelReceiptsAreSaved()
    {
        await site.SignIn(7);
        // Hostel rows have no tuition column. Both amounts go to revenue 3 with type H, for a
        // total of 12000 + 3000 = 15000.
        var (value, _) = await Import("ImportHostelReceipts", "Sheet1", Header, Proceeding,
            new object[] { 1d, 20221001d, "Asha Rao", null, null, null, 12000d },
            new object[] { 2d, 20251001d, "Asha Rao", null, null, null, 3000d });
        Assert.Equal("", value);
        // 2025 is past her four-year course: it goes to its last year, as in the government receipts.
        Assert.Equal("GO-123|2026-11-15|15000|H|7|1:2:12000:3:2022,1:4:3000:3:2025", Site.Sql(Saved));
    }

    [Fact]
    public async Task FaultySheetsSaveNothing()
    {
        await site.SignIn(7);
        // One unknown application, 9999 of 2022, fails the whole sheet, so Asha's good row is not
        // saved either.
        var (value, _) = await Import("ImportGovtReceipts", "Sheet1", Header, Proceeding,
            new object[] { 1d, "20221001", "Asha Rao", null, null, null, 5000d, 20000d },
            new object[] { 2d, "20229999", "Unknown", null, null, null, 5000d, 20000d });
        Assert.Contains("Data couldn't save...Problems in sheet or database", value);
        Assert.Contains("Application.No:20229999 has not mapped with ECAP</td>", value);
        (value, _) = await Import("ImportHostelReceipts", "Sheet1", Header, Proceeding,
            new object[] { 1d, 20221002d, "Ravi Kumar", null, null, null, 12000d });
        Assert.Contains("Application.No:20221002 has not mapped with ECAP/not a hostler", value);
        (value, _) = await Import("ImportGovtReceipts", "Receipts", Header, Proceeding);
        Assert.Contains("The workbook has no sheet 'Receipts'.", value);
        Assert.Equal("0", Site.Sql("SELECT COUNT(*) FROM GovtReceipts"));
    }

    [Fact]
    public async Task NoSignedInUser()
    {
        // No SignIn here, and site is new for each test with its own cookie container, so the
        // session has no user.
        var (value, _) = await Import("ImportGovtReceipts", "Sheet1", Header, Proceeding,
            new object[] { 1d, "20221001", "Asha Rao", null, null, null, 5000d, 20000d });
        Assert.Equal("SE", value);
        Assert.Equal("0", Site.Sql("SELECT COUNT(*) FROM GovtReceipts"));
    }
}
