/*
 * Checks the fee defaulters page: its course, branch and semester lists, its fee types for a
 * course and semester, the defaulter list for a selection and for all students, and its SMS
 * sending. In the seeded dues (due, paid), Asha owes 50000 - 20000 = 30000 of tuition and nothing
 * of bus fee. Ravi owes 60000 of tuition and 8000 - 3000 = 5000 of bus fee. Meena, of MBA, owes
 * 40000 - 10000 = 30000 of tuition.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// Feepayments/FeeDefaulters.aspx with its ctlDefaulters lists.
public class DefaulterTests
{
    const string Page = "Feepayments_FeeDefaulters";
    readonly Site site = new Site();

    public DefaulterTests() => Site.Seed();

    /// <summary>
    /// Only branch, semester, section and seat type change between calls. Course 1, fee type 0 and
    /// the captions the report prints stay fixed. The arguments must alternate name and value, as
    /// Site.Call pairs them.
    /// </summary>
    Task<(string Value, string Error)> List(int branch, int semester, int section, string seatType) => site.Call(Page, "ShowFeeDefaultersList",
        "courseid", 1, "branchid", branch, "semsterid", semester, "sectionid", section, "seatTyp", seatType, "feetypeid", 0,
        "Course", "B.Tech", "Branch", "CSE", "Semester", "I Sem", "SeatType", "All");

    [Fact]
    public async Task ListsAndFeeTypesOfACourseAndSemester()
    {
        string html = await site.Open("Feepayments/FeeDefaulters.aspx");
        // The course list's onchange refilters the ctlDefaulters lists. The data-course attribute
        // on each branch and semester option names its course, so ECE belongs to course 1 and
        // semester 3 to course 2, as seeded.
        Assert.Contains("<select id='ddlCourse' style='width:200px' onchange=\"ctlDefaultersFilter();RefreshDetails();getFeeType()\">", html);
        Assert.Contains("<option value='2' data-course='1'>ECE</option>", html);
        Assert.Contains("<option value='3' data-course='2'>I Sem</option>", html);
        Assert.Contains("<select id='ddlSection'", html);
        // Only B.Tech students have bus fee dues in the seed, so Bus Fee is offered for course 1
        // semester 1 but not for course 2 semester 3.
        var (value, _) = await site.Call(Page, "GetFeeTypeByCourse", "courseid", 1, "SemesterId", 1);
        Assert.Contains("<option value='0'>--All--</option><option value='1'>Tuition Fee</option><option value='2'>Bus Fee</option></select>", value);
        (value, _) = await site.Call(Page, "GetFeeTypeByCourse", "courseid", 2, "SemesterId", 3);
        Assert.DoesNotContain("Bus Fee", value);
    }

    [Fact]
    public async Task DefaultersOfASelection()
    {
        await site.Open("Feepayments/FeeDefaulters.aspx");
        var (value, _) = await List(1, 1, 0, "0");
        // Tuition sub-total is Asha's 30000 + Ravi's 60000 = 90,000.00. The bus fee sub-total is
        // Ravi's 5,000.00, and the grand total is 95,000.00.
        Assert.Contains("<td align='left'>21CS01</td><td align='left'>Asha Rao</td><td align='right'>30,000.00</td><td align='center'>BC</td>", value);
        Assert.Contains("Sub.Total</td><td align='right'>Rs 90,000.00</td>", value);
        Assert.Contains("Fee Name : <span class='reportData2'>Bus Fee</span>", value);
        Assert.Contains("Sub.Total</td><td align='right'>Rs 5,000.00</td>", value);
        Assert.Contains("<b>Rs 95,000.00</b>", value);
        // _sendSMS gets names and numbers as two comma-terminated lists in the same order, one
        // entry for each listed due, so Ravi appears once for each fee he owes.
        Assert.Contains("_sendSMS('Asha Rao,Ravi Kumar,Ravi Kumar,','9876543210,98765x,98765x,')", value);
        (value, _) = await List(0, 1, 1, "0");
        Assert.DoesNotContain("Ravi Kumar", value);
        (value, _) = await List(0, 1, 0, "M");
        Assert.DoesNotContain("Asha Rao", value);
        (value, _) = await List(2, 1, 0, "0");
        Assert.Equal("<span class='style24'>No data found</span>", value);
    }

    [Fact]
    public async Task SmsToTheParentsThroughTheModem()
    {
        // Sent messages are read back from App_Data/modem-outbox.txt. Deleting it first lets the
        // line count below show just what this call sent.
        string outbox = Path.Combine(Site.Root, "App_Data", "modem-outbox.txt");
        if (File.Exists(outbox)) File.Delete(outbox);
        await site.Open("Feepayments/FeeDefaulters.aspx");
        var (value, _) = await site.Call(Page, "SendSMS", "StudentNames", "Asha Rao,Ravi Kumar,", "MobileNos", "9876543210,98765x,", "FeeName", "Tuition Fee");
        // Only 9876543210 reaches the outbox. Ravi's 98765x comes back in the answer's table
        // instead.
        Assert.EndsWith("<tr><td>Ravi Kumar</td><td>98765x</td></tr></table>", value);
        string[] sent = File.ReadAllLines(outbox);
        Assert.Single(sent);
        Assert.EndsWith("COM1 9600 baud, time-out 300 ms, to 9876543210: Dear parent please pay Tuition Fee of your child Asha Rao", sent[0]);
        // A comma in a name keeps each name with its number, as the list hands them on.
        Site.Sql("UPDATE Students SET StudentName = 'Rao, Asha' WHERE StudentId = 1");
        var (list, _) = await List(1, 1, 0, "0");
        // The arguments are taken from the list's own _sendSMS call, so names and numbers go in
        // just as the page would hand them on.
        var args = Regex.Match(list, @"_sendSMS\('([^']*)','([^']*)'\)").Groups;
        (value, _) = await site.Call(Page, "SendSMS", "StudentNames", args[1].Value, "MobileNos", args[2].Value, "FeeName", "Tuition Fee");
        // 'Rao, Asha' reaches the message as 'Rao  Asha': the comma became a space and the space
        // after it stayed.
        Assert.EndsWith("to 9876543210: Dear parent please pay Tuition Fee of your child Rao  Asha", File.ReadAllLines(outbox)[1]);
        // Ravi's two dues give him two rows in the returned table.
        Assert.EndsWith("<tr><td>Ravi Kumar</td><td>98765x</td></tr><tr><td>Ravi Kumar</td><td>98765x</td></tr></table>", value);
    }

    [Fact]
    public async Task AllDefaulters()
    {
        await site.Open("Feepayments/FeeDefaulters.aspx");
        var (value, _) = await site.Call(Page, "ShowAllDefaultersList");
        // B.Tech rows are grouped under course, branch and semester. MBA has no branch, so it is
        // captioned Course/Semester.
        Assert.Contains("Course/Branch/Semester :</td><td align='left' colspan='5' class='reportData1'>B.Tech/CSE/I Sem</td>", value);
        // Ravi's bus fee row shows due 8000.00, paid 3000.00 and balance 5000.00, as seeded.
        Assert.Contains("<td>3</td><td align='left'>21CS02</td><td align='left'>Ravi Kumar</td><td align='left'>Bus Fee</td><td align='right'>8000.00</td><td align='right'>3000.00</td><td align='right'>5000.00</td>", value);
        Assert.Contains("Total : </td><td align='right' colspan='2'>95000.00</td>", value);
        Assert.Contains("Course/Semester :</td><td align='left' colspan='5' class='reportData1'>MBA/I Sem</td>", value);
        Assert.Contains("Total : </td><td align='right' colspan='2'>30000.00</td>", value);
        // The grand total is B.Tech 95000 + MBA 30000 = 125,000.00, printed with thousands
        // separators, unlike the group totals. ECE has no students and gets no group.
        Assert.Contains("Grand Total : </td><td align='right' colspan='2'>125,000.00</td>", value);
        Assert.DoesNotContain("ECE", value);
    }
}
