/*
 * Drives the day report of dayreportbybatch.aspx through its Ajax proxy against freshly seeded
 * data. Each test opens the page first, because Site.Call finds the method's URL in that page's
 * HTML. It then checks fragments of the HTML the report returns. The seeded receipts 101, 102 and
 * 103 fall on 1, 2 and 5 December 2026, so each range below catches either some of them or none.
 */
using System.Threading.Tasks;
using Xunit;

// Feepayments/dayreportbybatch.aspx, ShowReport.
public class DayReportTests
{
    readonly Site site = new Site();

    /// <summary>
    /// xUnit builds a new instance for each test, so Seed runs before every test and each one
    /// starts from the same rows.
    /// </summary>
    public DayReportTests() => Site.Seed();

    [Fact]
    public async Task AllCoursesByCourseYearAndHead()
    {
        await site.Open("Feepayments/dayreportbybatch.aspx");
        var (value, error) = await site.Call("Feepayments_dayreportbybatch", "ShowReport", "fromDate", "01/12/2026", "toDate", "10/12/2026", "courseid", 0);
        Assert.Null(error);
        // The dd/MM/yyyy arguments come back in the heading as yyyy-MM-dd, the form
        // General.DateConversion gives.
        Assert.Contains("DAY REPORT FOR DATE RANGE 2026-12-01 To 2026-12-10", value);
        Assert.Contains("</b>101, 01/12/2026, 21CS01</td>", value);
        Assert.Contains("</b>103, 05/12/2026, 21MB01</td>", value);
        // B.Tech has receipts 101 and 102. Head 7 gives 20000 + 3000 = 23000.00 and head 10 gives
        // 1500.50. Cash is receipt 101 (21500.50) and bank is receipt 102 (3000.00), which is paid
        // as B.
        Assert.Contains("<td class='cellBorder'>Tuition Fee</td><td class='cellBorder'>Special Fee</td><td class='cellBorder'>Total</td>", value);
        // head 7, head 10, total, cash, bank
        Assert.Contains("B.Tech, I Year</td><td class='cellBorder'>23000.00</td><td class='cellBorder'>1500.50</td><td class='cellBorder'>24500.50</td><td class='cellBorder'>21500.50</td><td class='cellBorder'>3000.00</td>", value);
        // MBA has only receipt 103, 10000 of head 7 in cash, so its Special Fee cell shows 0.00
        // and its bank cell 0.00.
        Assert.Contains("MBA, I Year</td><td class='cellBorder'>10000.00</td><td class='cellBorder'>0.00</td><td class='cellBorder'>10000.00</td><td class='cellBorder'>10000.00</td><td class='cellBorder'>0.00</td>", value);
        // TOTALS adds the two rows: 23000 + 10000 = 33000.00, and 24500.50 + 10000 = 34500.50, the
        // amount spelled out in words below.
        Assert.Contains("TOTALS</td><td class='cellBorder'>33000.00</td><td class='cellBorder'>1500.50</td><td class='cellBorder'>34500.50</td><td>31500.50</td><td>3000.00</td>", value);
        Assert.Contains("Rupees Thirty Four Thousand Five Hundred and Paise Fifty Only", value);
    }

    [Fact]
    public async Task OneCourseFromTheCourseList()
    {
        await site.Open("Feepayments/dayreportbybatch.aspx");
        var (courses, _) = await site.Call("AjaxGeneral", "GetCourses");
        Assert.Contains("<option value='2'>MBA</option>", courses);
        var (value, error) = await site.Call("Feepayments_dayreportbybatch", "ShowReport", "fromDate", "01/12/2026", "toDate", "10/12/2026", "courseid", 2);
        Assert.Null(error);
        Assert.DoesNotContain("B.Tech", value);
        Assert.DoesNotContain("Start Receipt", value);
        // Only receipt 103 counts, so TOTALS has one head column. A bank sum with no bank receipt
        // shows here as .00, not the 0.00 of the all-courses report.
        Assert.Contains("TOTALS</td><td class='cellBorder'>10000.00</td><td class='cellBorder'>10000.00</td><td>10000.00</td><td>.00</td>", value);
        Assert.Contains("Rupees Ten Thousand Only", value);
    }

    [Fact]
    public async Task NoReceiptsOrBadDate()
    {
        await site.Open("Feepayments/dayreportbybatch.aspx");
        var (value, _) = await site.Call("Feepayments_dayreportbybatch", "ShowReport", "fromDate", "06/12/2026", "toDate", "31/12/2026", "courseid", 0);
        // No receipt falls between 6 and 31 December, so the whole answer is the no-data message.
        Assert.Equal("<span class='style24'>No data found !</span>", value);
        // A date that is not in dd/MM/yyyy form gives no value, and the parse error comes back in
        // the error field of the Ajax answer.
        var (none, error) = await site.Call("Feepayments_dayreportbybatch", "ShowReport", "fromDate", "2026-12-01", "toDate", "10/12/2026", "courseid", 0);
        Assert.Null(none);
        Assert.Contains("not recognized as a valid DateTime", error);
    }
}
