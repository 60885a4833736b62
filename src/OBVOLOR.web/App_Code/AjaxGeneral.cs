using System.Data;
using System.Text;
using System.Web;
using NsCAPDAL;

// Ajax methods shared by the pages.
public class AjaxGeneral
{
    // The course list ddlCourse: all courses (0) or one.
    [Ajax.AjaxMethod()]
    public string GetCourses()
    {
        StringBuilder sb = new StringBuilder("<select id='ddlCourse'><option value='0'>--All--</option>");
        foreach (DataRow dr in new CAPAdminDAL().GetCourseDetails().Tables[0].Rows)
        {
            sb.Append("<option value='" + dr["CourseId"] + "'>" + HttpUtility.HtmlEncode(dr["CourseName"].ToString()) + "</option>");
        }
        sb.Append("</select>");
        return sb.ToString();
    }
}
