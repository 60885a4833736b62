using System;
using System.Globalization;
using System.Text;
using System.Web;

// Helpers shared by the pages' reports.
public class General
{
    // dd/MM/yyyy to the database's date form, yyyy-MM-dd.
    public static string DateConversion(string date)
    {
        return DateTime.ParseExact(date.Trim(), new string[] { "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None).ToString("yyyy-MM-dd");
    }

    public static string ReportHead(string title)
    {
        return ReportHead(title, new string[0], new string[0]);
    }

    // The title (HTML), then each caption of left with the value (HTML) of right.
    public static string ReportHead(string title, string[] left, string[] right)
    {
        StringBuilder sb = new StringBuilder("<table width='90%' cellspacing='0' cellpadding='2'>");
        sb.Append("<tr><td colspan='2' align='center' class='reportHeading1'>" + title + "</td></tr>");
        for (int i = 0; i < left.Length; i++)
        {
            sb.Append("<tr><td align='right' class='reportHeading2' style='width:50%'>" + left[i] + " :</td><td align='left' class='reportData2'>" + right[i] + "</td></tr>");
        }
        sb.Append("</table>");
        return sb.ToString();
    }

    // The roll number as it is shown in a report; this program has no profile page to link it to.
    public static string AppendProfileLink(string rollNo, bool isNewWindow)
    {
        return HttpUtility.HtmlEncode(rollNo);
    }

    // The Print (isPrint) and Cancel buttons under a report; cancelScript runs on Cancel.
    public static string AppendUtilityButtons(bool isPrint, string cancelScript)
    {
        return "<div style='float:left'>" + (isPrint ? "<input type='button' value='Print' class='buttonStyle' onclick='PrintReport()'/>&nbsp;" : string.Empty)
            + "<input type='button' value='Cancel' class='buttonStyle' onclick=\"" + HttpUtility.HtmlAttributeEncode(cancelScript) + "\"/>&nbsp;</div>";
    }
}
