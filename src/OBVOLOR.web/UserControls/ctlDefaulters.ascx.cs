/*
 * Builds, on every load, an HTML table of select lists from the course details into litLists, so
 * the ...Methods properties must be set before Page_Load runs. The course list calls
 * ctlDefaultersFilter() ahead of CourseMethods, and each option carries its row's course id in
 * data-course.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using NsCAPDAL;

// Course, branch, semester and (IsShowSection) section lists; each list runs its ...Methods script on change.
public partial class UserControls_ctlDefaulters : System.Web.UI.UserControl
{
    public string CourseMethods { get; set; }
    public string BranchMethods { get; set; }
    public string SemesterMethods { get; set; }
    public string SectionMethods { get; set; }
    public bool IsShowSection { get; set; }

    protected void Page_Load(object sender, EventArgs e)
    {
        DataSet ds = new CAPAdminDAL().GetCourseDetails();
        StringBuilder sb = new StringBuilder("<table>");
        sb.Append(List("Course", "ddlCourse", ds.Tables[0], false, "ctlDefaultersFilter();" + CourseMethods));
        sb.Append(List("Branch", "ddlBranch", ds.Tables[1], true, BranchMethods));
        sb.Append(List("Semester", "ddlSemester", ds.Tables[2], false, SemesterMethods));
        if (IsShowSection)
        {
            sb.Append(List("Section", "ddlSection", ds.Tables[3], true, SectionMethods));
        }
        sb.Append("</table>");
        litLists.Text = sb.ToString();
    }

    // A list of the last two columns of table (value, text), each option with its course.
    string List(string caption, string id, DataTable table, bool withAll, string methods)
    {
        // The last column gives the text and the one before it the value: a branch row (CourseId,
        // BranchId, BranchName) gives value BranchId. Sections have no CourseId column, so their
        // data-course is empty.
        int last = table.Columns.Count - 1;
        StringBuilder sb = new StringBuilder("<tr><td>" + caption + "</td><td><select id='" + id + "' style='width:200px' onchange=\"" + HttpUtility.HtmlAttributeEncode(methods) + "\">");
        if (withAll)
        {
            // Value 0 matches the DAL filters, where 0 means any.
            sb.Append("<option value='0'>--All--</option>");
        }
        foreach (DataRow dr in table.Rows)
        {
            sb.Append("<option value='" + dr[last - 1] + "' data-course='" + (table.Columns.Contains("CourseId") ? dr["CourseId"] : "") + "'>"
                + HttpUtility.HtmlEncode(dr[last].ToString()) + "</option>");
        }
        sb.Append("</select></td></tr>");
        return sb.ToString();
    }
}
