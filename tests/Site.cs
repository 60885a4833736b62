/*
 * Talks to a running copy of the site over HTTP, and to its MariaDB database directly. One
 * HttpClient with a cookie container keeps the session cookie, so SignIn, Upload and later calls
 * share one session. Open stores a page's HTML, which Call then searches for the Ajax proxy URL,
 * so Open must come before Call. Sql and Seed reach the database without the site. Tests run one
 * at a time because every test class reseeds the same tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MySqlConnector;
using NPOI.HSSF.UserModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The site started by scripts/start, used as its pages' scripts use it, over the database they share.
public class Site
{
    /// <summary>
    /// Root is the web project folder, reached from the test build output. Files the site writes
    /// under App_Data are read from here.
    /// </summary>
    public static readonly string Root = Path.GetFullPath("../../../../src/OBVOLOR.web/", AppContext.BaseDirectory);
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
        { BaseAddress = new Uri("http://127.0.0.1:8080/"), Timeout = TimeSpan.FromMinutes(3) };
    /// <summary>
    /// This holds the HTML of the last page opened. Call searches it, so Call before any Open has
    /// nothing to search.
    /// </summary>
    string html;

    public async Task<string> Open(string page) => html = await client.GetStringAsync(page);

    // Calls an Ajax method through the client proxy of the opened page, with the arguments by name.
    public async Task<(string Value, string Error)> Call(string type, string method, params object[] nameValues)
    {
        // Finds the URL in a script call such as ajaxCall('/ajax/Type,...', 'Method'. An empty
        // match means the page offers no such method, and the assertion then stops the test.
        string url = Regex.Match(html, "ajaxCall\\('(/ajax/" + type + ",[^']*)', '" + method + "'").Groups[1].Value;
        Assert.NotEqual("", url);
        var form = new List<KeyValuePair<string, string>>();
        for (int i = 0; i < nameValues.Length; i += 2)
        {
            // Each value goes as its Convert.ToString text, so the int 0 is sent as "0" and null
            // as an empty string. An odd count of nameValues throws when the last name has no
            // value.
            form.Add(new((string)nameValues[i], Convert.ToString(nameValues[i + 1])));
        }
        // The method name travels in the query string m and the arguments as form fields. The JSON
        // answer carries value and error, and either may be null.
        HttpResponseMessage response = await client.PostAsync(url + "?m=" + method, new FormUrlEncodedContent(form));
        using JsonDocument answer = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        return (answer.RootElement.GetProperty("value").GetString(), answer.RootElement.GetProperty("error").GetString());
    }

    /// <summary>
    /// The cookie container keeps the session this request signs in, for the calls that follow.
    /// </summary>
    public Task SignIn(int userId) => client.GetStringAsync("SignIn.ashx?UserId=" + userId);

    // Uploads an .xls of one sheet (rows of cells: string, double or null) as the page's file box does; answers the stored name.
    public async Task<string> Upload(string sheetName, params object[][] rows)
    {
        // HSSFWorkbook writes the binary .xls format.
        var book = new HSSFWorkbook();
        var sheet = book.CreateSheet(sheetName);
        for (int r = 0; r < rows.Length; r++)
        {
            for (int c = 0; c < rows[r].Length; c++)
            {
                // Each row is created on its first cell. A null value still creates an empty cell,
                // which the OleDb stub reads as DBNull.
                var cell = (sheet.GetRow(r) ?? sheet.CreateRow(r)).CreateCell(c);
                // Only double and string values are written. A value of any other type leaves the
                // cell empty.
                if (rows[r][c] is double number) cell.SetCellValue(number);
                if (rows[r][c] is string text) cell.SetCellValue(text);
            }
        }
        var stream = new MemoryStream();
        book.Write(stream);
        // The workbook is posted in the file field as receipts.xls. The answer text is the stored
        // file name the import methods take.
        var content = new MultipartFormDataContent { { new ByteArrayContent(stream.ToArray()), "file", "receipts.xls" } };
        return await (await client.PostAsync("Upload.ashx", content)).Content.ReadAsStringAsync();
    }

    // Runs SQL on the site's database; answers the first value it selects.
    public static string Sql(string sql)
    {
        // Fixed credentials to the local obvolor database, the one the site's pages read and
        // write.
        using var cn = new MySqlConnection("Server=localhost;Database=obvolor;User ID=obvolor;Password=obvolor");
        cn.Open();
        // ExecuteScalar gives the first column of the first row, and Convert.ToString turns null
        // or DBNull into an empty string.
        return Convert.ToString(new MySqlCommand(sql, cn).ExecuteScalar());
    }

    // Two courses (B.Tech with two branches, MBA with none), three students, their dues and receipts.
    public static void Seed() => Sql(@"
        DELETE FROM Courses; DELETE FROM CourseYears; DELETE FROM Branches; DELETE FROM Semesters; DELETE FROM Sections;
        DELETE FROM Students; DELETE FROM FeeTypes; DELETE FROM StudentFees; DELETE FROM Receipts; DELETE FROM ReceiptDetails;
        DELETE FROM GovtReceipts; DELETE FROM GovtReceiptDetails;
        INSERT INTO Courses VALUES (1, 'B.Tech'), (2, 'MBA');
        INSERT INTO CourseYears VALUES (1, 1, 'I Year'), (1, 2, 'II Year'), (1, 3, 'III Year'), (1, 4, 'IV Year'), (2, 1, 'I Year'), (2, 2, 'II Year');
        INSERT INTO Branches VALUES (1, 1, 'CSE'), (2, 1, 'ECE');
        INSERT INTO Semesters VALUES (1, 1, 'I Sem'), (2, 1, 'II Sem'), (3, 2, 'I Sem');
        INSERT INTO Sections VALUES (1, 'A'), (2, 'B');
        INSERT INTO Students VALUES (1, '1001', '21CS01', 'Asha Rao', 1, 1, 1, 1, 1, 'C', 'BC', '9876543210', 2021, 2021, NULL, 'F', 1),
            (2, '1002', '21CS02', 'Ravi Kumar', 1, 1, 1, 2, 1, 'M', 'OC', '98765x', 2021, 2021, NULL, 'F', 0),
            (3, '2001', '21MB01', 'Meena Shah', 2, 0, 3, 0, 1, 'C', 'SC', NULL, 2021, 2021, NULL, NULL, 1);
        INSERT INTO FeeTypes VALUES (1, 'Tuition Fee'), (2, 'Bus Fee');
        INSERT INTO StudentFees VALUES (1, 1, 50000, 20000), (1, 2, 8000, 8000), (2, 1, 60000, 0), (2, 2, 8000, 3000), (3, 1, 40000, 10000);
        INSERT INTO Receipts VALUES (101, '2026-12-01', 1, 1, 'C'), (102, '2026-12-02', 2, 1, 'B'), (103, '2026-12-05', 3, 1, 'C');
        INSERT INTO ReceiptDetails VALUES (101, 7, 20000), (101, 10, 1500.50), (102, 7, 3000), (103, 7, 10000);");
}
