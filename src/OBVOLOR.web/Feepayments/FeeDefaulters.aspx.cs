/*
 * Builds HTML fragments for a fee defaulters page through Ajax calls. These are a fee-type
 * dropdown, a defaulter report for one course, branch, semester, section and seat type, a report
 * across every course, and SMS reminders sent through a GSM modem. Page_Load wires client
 * callbacks so course or semester changes reload the fee types and refresh the report.
 * ShowFeeDefaultersList gathers the names and mobile numbers it shows into comma-separated lists,
 * which its Send SMS button passes back to SendSMS. ShowAllDefaultersList and its row helper share
 * the _rowIndex, _subTotal and _total fields, so the helper's running sums feed the group totals
 * and the grand total.
 */
using System;
using System.Data;
using NsCAPDAL;
using System.Text;
using System.Web;
using Ajax;
using GsmComm.GsmCommunication;
using GsmComm.PduConverter;

public partial class Feepayments_FeeDefaulters : System.Web.UI.Page
{
    /// <summary>
    /// Data access object for the queries here; SendSMS replaces it with a fresh instance before
    /// reading the modem settings.
    /// </summary>
    CAPAdminDAL dal = new CAPAdminDAL();
    /// <summary>
    /// Collects HTML table rows for messages that could not be sent. SendSMS creates it before
    /// calling SMSSending, which appends to it, so SMSSending depends on SendSMS having run first.
    /// </summary>
    StringBuilder sbFailedData;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Setup runs only on the first request; the Ajax registration and client wiring are not
        // repeated on postbacks.
        if (!IsPostBack)
        {
            Ajax.Utility.RegisterTypeForAjax(typeof(Feepayments_FeeDefaulters));
            // The master page must contain a control with ID MasterBody; otherwise FindControl
            // gives null and the next line throws.
            System.Web.UI.HtmlControls.HtmlGenericControl body = (System.Web.UI.HtmlControls.HtmlGenericControl)Master.FindControl("MasterBody");
            body.Attributes.Add("onload", "_onBodyLoad()");
            // Course and semester changes also call getFeeType, because the fee type list depends
            // on both values (see GetFeeTypeByCourse); branch and section changes only refresh the
            // report.
            ctlDefaulters.CourseMethods = "RefreshDetails();getFeeType()";
            ctlDefaulters.BranchMethods = "RefreshDetails()";
            ctlDefaulters.SemesterMethods = "RefreshDetails();getFeeType()";
            ctlDefaulters.SectionMethods = "RefreshDetails()";
            ctlDefaulters.IsShowSection = true;
        }
    }
    #region Ajax Methods

    [Ajax.AjaxMethod()]
    public string GetFeeTypeByCourse(int courseid, int SemesterId)
    {
        // Returns a complete select element whose first option, value 0, stands for all fee types.
        // Each option's value and text are HTML-encoded, and any change calls RefreshDetails on
        // the client.
        StringBuilder sb = new StringBuilder();
        DataTable dtFeeTypes = dal.GetFeeTypes(courseid, SemesterId);
        sb.Append("<select id='ddlFeeTypes' style='width:75%' onchange='RefreshDetails()'><option value='0'>--All--</option>");
        for (int rowIndex = 0; rowIndex < dtFeeTypes.Rows.Count; rowIndex++)
        {
            sb.Append("<option value='" + HttpUtility.HtmlAttributeEncode(dtFeeTypes.Rows[rowIndex]["FeeTypeId"].ToString()) + "'>" + HttpUtility.HtmlEncode(dtFeeTypes.Rows[rowIndex]["FeeName"].ToString()) + "</option>");
        }
        sb.Append("</select>");
        return sb.ToString();
    }

    [Ajax.AjaxMethod()]
    public string ShowFeeDefaultersList(int courseid, int branchid, int semsterid, int sectionid, string seatTyp, int feetypeid,string Course,string Branch,string Semester,string SeatType)
    {
        StringBuilder sb = new StringBuilder();
        StringBuilder sbStudentNames = new StringBuilder();
        StringBuilder sbMobileNos = new StringBuilder();
        // Char.Parse requires seatTyp to be exactly one character, or it throws. The data set is
        // expected to hold two tables: fee types first, then one row per student and unpaid fee,
        // linked by FeeTypeId. The strings Course, Branch, Semester and SeatType are used only in
        // the report heading.
        DataSet ds = dal.GetFeeDefaulters(courseid, branchid, semsterid, sectionid, Char.Parse(seatTyp), feetypeid);
        // Any other table count is reported as a database error instead of being indexed.
        if (ds != null && ds.Tables.Count == 2)
        {
            DataTable dtFeeTypes = ds.Tables[0];
            DataTable dtFees = ds.Tables[1];
            // Both tables must be non-empty for a report; otherwise only a no-data message is
            // returned.
            if (dtFeeTypes.Rows.Count > 0 && dtFees.Rows.Count > 0)
            {
                double _total = 0;
                sb.Append("<div id='tblReport' style='background-color:white'>");
                string[] _left = { "Course", "Semester", "Branch", "SeatType" };
                string[] _right = { HttpUtility.HtmlEncode(Course), HttpUtility.HtmlEncode(Semester), HttpUtility.HtmlEncode(Branch), HttpUtility.HtmlEncode(SeatType) };
                sb.Append(General.ReportHead("FEE DEFAULTERS LIST", _left, _right));
                sb.Append("<table width='90%' cellspacing='0' cellpadding='2'>");
                sb.Append("<tr  class='reportHeading1'><td style='width:15%' align='left'>Roll.No</td><td style='width:45%' align='left'>Student Name</td><td style='width:15%' align='right'>Amount</td><td align='center'>Category</td></tr>");
                sb.Append("<tr><td colspan='4'><hr/></td></tr>");
                // Each fee type becomes a section listing its students, a subtotal and separators;
                // a fee type with no matching student rows writes nothing.
                foreach (DataRow drFeeTypes in dtFeeTypes.Rows)
                {
                    int feetypes = Convert.ToInt16(drFeeTypes["FeeTypeId"]);
                    // Select filters the fee rows with a DataTable expression; FeeTypeId is first
                    // converted to a 16-bit integer, so the filter text is a plain number.
                    DataRow[] drStudents = dtFees.Select("FeeTypeId=" + feetypes);
                    if (drStudents.Length > 0)
                    {
                        sb.Append("<tr><td class='reportHeading2' colspan='3' align='left'>Fee Name : <span class='reportData2'>" + HttpUtility.HtmlEncode(drFeeTypes["FeeTypeName"].ToString()) + "</span></td></tr>");
                        // _subTotal is the shared class field, reset here for each fee type and
                        // added to _total after the student loop.
                        _subTotal = 0;
                        foreach (DataRow drStudent in drStudents)
                        {
                            double amount = Convert.ToDouble(drStudent["Amount"]);
                            string rollno=drStudent["RollNo"].ToString();
                            sb.Append("<tr class='reportData2'><td align='left'>" + General.AppendProfileLink(rollno,true) + "</td>");
                            sb.Append("<td align='left'>" + HttpUtility.HtmlEncode(drStudent["StudentName"].ToString()) + "</td>");
                            // Example: an amount of 1234.5 is shown as 1,234.50; subtotals and the
                            // total use the same pattern with an Rs prefix.
                            sb.Append("<td align='right'>" + string.Format("{0:#,##0.00}", amount) + "</td>");
                            sb.Append("<td align='center'>" + HttpUtility.HtmlEncode(drStudent["Caste"].ToString()) + "</td></tr>");
                            _subTotal += amount;
                            // Only students with a mobile number are added to the SMS lists.
                            // Commas are removed from names because both lists are
                            // comma-separated, each ending with a trailing comma, and names and
                            // numbers must stay in step when SendSMS splits them.
                            if (drStudent["MobileNo"] != DBNull.Value)
                            {
                                sbStudentNames.Append(drStudent["StudentName"].ToString().Replace(",", " ") + ",");
                                sbMobileNos.Append(drStudent["MobileNo"].ToString() + ",");
                            }
                        }
                        _total = _total + _subTotal;
                        sb.Append("<tr><td colspan='4'><hr/></td></tr>");
                        sb.Append("<tr class='reportHeading2'><td colspan='2' align='right'>Sub.Total</td><td align='right'>" + string.Format("{0:Rs #,##0.00}", _subTotal) + "</td></tr>");
                        sb.Append("<tr><td colspan='4'><hr/></td></tr>");
                    }
                }
                sb.Append("<tr><td colspan='2' class='reportHeading1' align='right'>Total</td><td class='reportData2' align='right'><b>" + string.Format("{0:Rs #,##0.00}", _total) + "</b></td><td></td></tr>");
                sb.Append("</table></td></tr>");
                sb.Append("</table></div>");
                sb.Append(General.AppendUtilityButtons(true, "RefreshDetails()"));
                // The lists are JavaScript-string encoded for the single-quoted arguments and then
                // HTML-encoded because the call sits inside the onclick attribute.
                sb.Append("<div style='float:left'><input type='button' value='Send SMS' class='buttonStyle' onclick=\"_sendSMS('" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(sbStudentNames.ToString())) + "','" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(sbMobileNos.ToString())) + "')\"></div>");
            }
            else
            {
                sb.Append("<span class='style24'>No data found</span>");
            }
        }
        else
        {
            sb.Append("<span class='style24'>Database error</span>");
        }
        return sb.ToString();
    }


    //Function used to send sms
    [Ajax.AjaxMethod()]
    public string SendSMS(string StudentNames, string MobileNos, string FeeName)
    {
        // Reads port, baud rate and timeout from the database as the first three array entries,
        // then opens the modem. It sends the messages through SMSSending and returns the failed
        // rows as an HTML table, closing the connection only if it is still connected.
        sbFailedData = new StringBuilder();
        dal = new CAPAdminDAL();
        int[] arrModemData = dal.GetModemData();
        GsmCommMain ComMain = new GsmCommMain(arrModemData[0], arrModemData[1], arrModemData[2]);

        // Both lists are split on commas and matched by position; a list built by
        // ShowFeeDefaultersList such as "A,B," gives three entries, the last one empty.
        string[] arrNames = StudentNames.Split(',');
        string[] arrMobileNos = MobileNos.Split(',');

        sbFailedData.Append("<table border='0'><tr><td style='width:60%'></td><td></td></tr>");
        ComMain.Open();
        SMSSending(arrModemData[0], arrModemData[1], arrModemData[2], arrNames, arrMobileNos, 0, ComMain, FeeName);

        sbFailedData.Append("</table>");
        if (ComMain != null && ComMain.IsConnected())
        {
            ComMain.Close();
        }
        return sbFailedData.ToString();

    }

    /// <summary>
    /// Walks the two arrays from RowId, sending a reminder for each entry with a non-empty mobile
    /// number. The bound Length - 1 skips the last entry, which is the empty one left by the
    /// trailing comma; for three entries only indexes 0 and 1 are sent. The port, baud rate and
    /// timeout parameters are not read; the open ComMain connection is used.
    /// </summary>
    void SMSSending(int PortId, int BaudRate, int TimeOut, string[] arrNames, string[] arrMobileNos, int RowId, GsmCommMain ComMain, string FeeName)
    {
        // Reopens the connection if it is no longer connected after SendSMS opened it.
        if (!ComMain.IsConnected())
        {
            ComMain.Open();
        }
        while (RowId < arrNames.Length - 1)
        {
            if (arrMobileNos[RowId] != string.Empty)
            {
                string _Message = "Dear parent please pay " + FeeName + " of your child " + arrNames[RowId];
                // A failure to build or send one message is recorded as a row in sbFailedData, and
                // the loop moves on to the next entry.
                try
                {
                   SmsSubmitPdu objSubmitPdu = new SmsSubmitPdu(_Message, arrMobileNos[RowId]);
                   ComMain.SendMessage(objSubmitPdu);
                }
                catch
                {
                    sbFailedData.Append("<tr><td>" + HttpUtility.HtmlEncode(arrNames[RowId]) + "</td><td>" + HttpUtility.HtmlEncode(arrMobileNos[RowId]) + "</td></tr>");
                }
            }
            RowId++;
        }
    }

    [Ajax.AjaxMethod()]
    public string ShowAllDefaultersList()
    {
        // Expects five tables: courses, branches, semesters, students and fee rows. Branches and
        // semesters are matched to a course by CourseId, students to a group by course, branch and
        // semester ids, and fees to a student by StudentId. Any other table count returns an empty
        // string.
        StringBuilder sb = new StringBuilder();
        DataSet ds = dal.GetFeeDefaulters();
        if (ds != null && ds.Tables.Count == 5)
        {
            DataTable dtCourse = ds.Tables[0];
            DataTable dtBranch = ds.Tables[1];
            DataTable dtSemester = ds.Tables[2];
            DataTable dtStudents = ds.Tables[3];
            DataTable dtFees = ds.Tables[4];
            sb.Append("<center><div id='tblReport' style='background-color:White'>");
            sb.Append(General.ReportHead("FEE DEFAULTERS LIST"));
            sb.Append("<table width='100%' cellspacing='1' cellpadding='2' style='background-color:Gray'>");
            // This first row holds no text and only fixes the widths of the seven columns.
            sb.Append("<tr style='background-color:White'><td style='width:5%'></td><td style='width:15%'> </td><td style='width:30%'></td>");
            sb.Append("<td style='width:20%'></td><td style='width:10%'></td><td style='width:10%'></td><td style='width:10%'></td></tr>");
            foreach (DataRow drCourse in dtCourse.Rows)
            {
                byte courseid = Convert.ToByte(drCourse["CourseId"]);
                DataRow[] drBranches = dtBranch.Select("CourseId=" + courseid);
                DataRow[] drSemesters = dtSemester.Select("CourseId=" + courseid);
                // A course with branches is reported per branch and semester; a course without
                // branches is reported per semester, with no branch filter.
                if (drBranches.Length > 0)
                {
                    foreach (DataRow drBranch in drBranches)
                    {
                        foreach (DataRow drSemester in drSemesters)
                        {
                            // Reset before the helper adds each balance, so each group's Total
                            // shows only that group's balances.
                            _subTotal = 0;
                            DataRow[] drCourseStudents = dtStudents.Select("CourseId=" + courseid + " And BranchId="+drBranch["BranchId"].ToString()+" And SemesterId="+drSemester["SemesterId"].ToString());
                            StringBuilder sbConstr = GetFeeDefaulters(drCourseStudents, dtFees);
                            // An empty result means no student in the group has a fee row, and the
                            // group heading is skipped.
                            if (sbConstr.Length > 0)
                            {
                                sb.Append("<tr style='background-color:White'><td align='right' class='reportHeading1' colspan='2'>Course/Branch/Semester :</td>");
                                sb.Append("<td align='left' colspan='5' class='reportData1'>" + HttpUtility.HtmlEncode(drCourse["CourseName"].ToString()) +"/" + HttpUtility.HtmlEncode(drBranch["BranchName"].ToString()) +"/"+ HttpUtility.HtmlEncode(drSemester["SemesterName"].ToString()) + "</td></tr>");
                                sb.Append("<tr style='background-color:White' class='reportHeading2'><td>Sl.No</td><td align='left'>Roll.No</td><td align='left'>Student Name</td><td align='left'>Fee Type</td>");
                                sb.Append("<td align='right'>Act.Amount</td><td align='right'>Paid.Amount</td><td align='right'>Balance</td></tr>");
                                sb.Append(sbConstr.ToString());
                                sb.Append("<tr style='background-color:White'><td colspan='5' align='right' class='reportHeading1'>Total : </td>");
                                // The "#.00" pattern drops a zero integer part: 12.5 prints as
                                // 12.50 and 0.5 as .50.
                                sb.Append("<td align='right' colspan='2'>" + _subTotal.ToString("#.00") + "</td></tr>");
                            }
                        }
                    }
                }
                else
                {
                    foreach (DataRow drSemester in drSemesters)
                    {
                        _subTotal = 0;
                        DataRow[] drCourseStudents = dtStudents.Select("CourseId=" + courseid  +" And SemesterId="+drSemester["SemesterId"].ToString());
                        StringBuilder sbConstr = GetFeeDefaulters(drCourseStudents, dtFees);
                        if (sbConstr.Length > 0)
                        {
                            sb.Append("<tr style='background-color:White'><td align='right' class='reportHeading1' colspan='2'>Course/Semester :</td>");
                            sb.Append("<td align='left' colspan='5' class='reportData1'>" + HttpUtility.HtmlEncode(drCourse["CourseName"].ToString()) + "/"+ HttpUtility.HtmlEncode(drSemester["SemesterName"].ToString()) + "</td></tr>");
                            sb.Append("<tr style='background-color:White' class='reportHeading2'><td>Sl.No</td><td align='left'>Roll.No</td><td align='left'>Student Name</td><td align='left'>Fee Type</td>");
                            sb.Append("<td align='right'>Act.Amount</td><td align='right'>Paid.Amount</td><td align='right'>Balance</td></tr>");
                            sb.Append(sbConstr.ToString());
                            sb.Append("<tr style='background-color:White'><td colspan='5' align='right' class='reportHeading1'>Total : </td>");
                            sb.Append("<td align='right' colspan='2'>" + _subTotal.ToString("#.00") + "</td></tr>");
                        }
                    }
                }
            }
            
            // _total is accumulated by GetFeeDefaulters over every group and is not reset in this
            // method.
            sb.Append("<tr style='background-color:White'><td colspan='5' align='right' class='reportHeading1'>Grand Total : </td>");
            sb.Append("<td align='right' colspan='2'>" + string.Format("{0:0,00.00}", _total) + "</td></tr>");
            sb.Append("</table>");
            sb.Append("</div><br/><input type='button' value='Print' onclick='PrintReport()' class='buttonStyle'/>&nbsp;<input type='button' value='Cancel' onclick='RefreshDetails()' class='buttonStyle'/></center>");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Shared running state. _rowIndex numbers rows across the whole report starting at 1,
    /// _subTotal holds the current group's or fee type's sum, and _total holds the grand total; all
    /// three are set when the page object is created.
    /// </summary>
    private int _rowIndex = 1;
    private double _subTotal = 0;
    private double _total = 0;

    /// <summary>
    /// Writes one row per fee of each given student, in student order. Each balance is added to
    /// both _subTotal and _total, and _rowIndex advances per row; balances of 100 and 50 raise both
    /// sums by 150. An empty builder comes back when no student has a fee row, and the caller uses
    /// that to skip the group.
    /// </summary>
    private StringBuilder GetFeeDefaulters(DataRow[] drCourseStudents, DataTable dtFees)
    {
        StringBuilder sb = new StringBuilder();
        
        foreach (DataRow drCourseStudent in drCourseStudents)
        {
            DataRow[] drStudentFees = dtFees.Select("StudentId=" + drCourseStudent["StudentId"].ToString());
            foreach (DataRow drFee in drStudentFees)
            {
                double amount = Convert.ToDouble(drFee["Amount"]);
                double paidamount = Convert.ToDouble(drFee["PaidAmount"]);
                // Balance is read from the data rather than computed from amount and paid amount,
                // and it alone feeds the totals.
                double balance = Convert.ToDouble(drFee["Balance"]);
                sb.Append("<tr style='background-color:White' class='reportData2'><td>" + _rowIndex + "</td><td align='left'>" + General.AppendProfileLink(drCourseStudent["RollNo"].ToString(), true) + "</td>");
                sb.Append("<td align='left'>" + HttpUtility.HtmlEncode(drCourseStudent["StudentName"].ToString()) + "</td>");
                sb.Append("<td align='left'>" + HttpUtility.HtmlEncode(drFee["FeeName"].ToString()) + "</td>");
                sb.Append("<td align='right'>" + amount.ToString("#.00") + "</td>");
                sb.Append("<td align='right'>" + paidamount.ToString("#.00") + "</td>");
                sb.Append("<td align='right'>" + balance.ToString("#.00") + "</td>");
                sb.Append("</tr>");
                _subTotal += balance;
                _total += balance;
                _rowIndex++;
            }
        }
        return sb;
    }

    #endregion
}
