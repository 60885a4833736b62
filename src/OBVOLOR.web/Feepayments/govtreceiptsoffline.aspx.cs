/*
 * Imports offline receipt sheets (Excel) for two kinds of receipts, exposed as Ajax methods that
 * client script can call on this page. Both import methods follow the same path. They check the
 * session user, then open the uploaded file under TempPhotos through the Jet OLE DB Excel provider
 * and read a proceeding number and date from the sheet's first data row. Each later row's
 * application number is matched against student and course-year tables from CAPAdminDAL, and the
 * matches build a FeeDetails table that is saved with one InsertGovtReceipts call. Any unmatched
 * row blocks the save for the whole sheet, and the uploaded file is deleted after every attempt.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.IO;
using System.Data;
using System.Data.OleDb;
using NsCAPDAL;
using Ajax;
using NsCAPData;

public partial class Feepayments_govtreceiptsoffline : System.Web.UI.Page
{
    /// <summary>
    /// Sets up the page so that its Ajax methods can be called from the browser and a body onload
    /// handler runs on first display.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, so the client-side proxies for the
        // AjaxMethod-marked methods below are always registered.
        Ajax.Utility.RegisterTypeForAjax(typeof(Feepayments_govtreceiptsoffline));
        
        if (!IsPostBack)
        {
            // Only on the first load: looks up the master page's body element and wires its onload
            // to the script function onBodyLoad. If the master has no control with that ID,
            // nothing is added.
            HtmlGenericControl MasterBody = (HtmlGenericControl)Master.FindControl("MasterBody");
            if (MasterBody != null)
            {
                MasterBody.Attributes.Add("onload", "onBodyLoad()");

            }
        }
    }

    /// <summary>
    /// Reads a sheet of receipts and saves them with the 'T' flag. Each receipt row can add up to
    /// two fee lines, one from column 6 and one from column 7. Returns an empty string on success,
    /// an HTML table of problems on any failure, or "SE" when no user id is in session.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ImportGovtReceipts(string fileName, string sheetName)
    {
        // UserId stays 0 unless the session holds a value, and 0 sends the call straight to the
        // "SE" return.
        int UserId = 0;
        if (Session["UserId"] != null)
        {
            // Convert.ToInt16 is used, so the session value must fit in a short.
            UserId = Convert.ToInt16(Session["UserId"]);
        }
       
        if (UserId > 0)
        {
            StringBuilder FailedData = new StringBuilder();
            string ProceedingDate = string.Empty;
            string ProceedingNum = string.Empty;
            
            // Path.GetFileName keeps only the name part of the client-supplied path, so the file
            // is always looked up in the TempPhotos folder one level above this page.
            fileName = HttpContext.Current.Server.MapPath("..//TempPhotos//" + Path.GetFileName(fileName));
            if (System.IO.File.Exists(fileName))
            {
                string Appnum = string.Empty;
                string Rollnum = string.Empty;
                // HDR=YES makes the sheet's first row the column headers, so dt.Rows[0] below is
                // the sheet's second row. IMEX=1 with ImportMixedTypes=Text reads mixed columns as
                // text, which is why later cells go through Convert and Trim.
                string oledb = "Provider=Microsoft.Jet.OLEDB.4.0;data source=" + fileName + ";Extended Properties='Excel 8.0;HDR=YES;ImportMixedTypes=Text;imex=1'";
                OleDbConnection cn = new OleDbConnection(oledb);
                try
                {
                    cn.Open();
                    // The sheet name has any closing brackets removed and gets "$" appended, as
                    // the Excel provider expects. A null name becomes an empty string.
                    OleDbDataAdapter da = new OleDbDataAdapter("select * from [" + (sheetName ?? string.Empty).Replace("]", string.Empty) + "$]", cn);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    // The data is fully loaded into the DataSet, so the connection can close here.
                    // The finally block closes it only if it is still open.
                    cn.Close();
                    if (ds.Tables.Count > 0)
                    {
                        int TotalReceiptsAmt = 0;
                        DataTable dt = ds.Tables[0];
                        // Needs at least two data rows: the proceedings row and one or more
                        // receipt rows.
                        if (dt.Rows.Count > 1)
                        {
                            // The proceedings row holds the proceeding number in the second cell
                            // and the date in the third cell. Both must be non-empty after the
                            // date conversion, or the sheet is rejected.
                            ProceedingNum = dt.Rows[0][1].ToString().Trim();
                            ProceedingDate = dt.Rows[0][2].ToString().Trim();
                            if (ProceedingDate != string.Empty)
                            {
                                ProceedingDate = General.DateConversion(ProceedingDate);
                            }
                            if (ProceedingNum != string.Empty && ProceedingDate != string.Empty)
                            {
                                // Drops the proceedings row, so the loop below sees only receipt
                                // rows.
                                dt.Rows.Remove(dt.Rows[0]);
                                dt.AcceptChanges();

                                CAPAdminDAL admin = new CAPAdminDAL();
                                // Table 0 supplies the student rows (ApplicationNo, joinedyear,
                                // acadamicbatch, CId, rollno, studentid) and table 2 the course
                                // years. Both are read by position, so the order of the returned
                                // tables matters.
                                ds = admin.GetScholarshipStudents(0, 0, -1, true, "", 'F');
                                if (ds != null)
                                {
                                    // Cleared by any row that cannot be matched to a student and
                                    // course year. It then blocks the insert even if other rows
                                    // are valid.
                                    bool canCntn = true;
                                    DataTable dtStudents = ds.Tables[0];
                                    DataTable dtCourseYears = ds.Tables[2];
                                    // Column layout passed to InsertGovtReceipts. SerialNo,
                                    // FeeTypeId and AccRefNo are never filled here, so they stay
                                    // null in every row.
                                    DataTable FeeDetails = new DataTable();
                                    FeeDetails.Columns.Add("SerialNo", Type.GetType("System.Int32"));
                                    FeeDetails.Columns.Add("StudentId", Type.GetType("System.Int32"));
                                    FeeDetails.Columns.Add("YearId", Type.GetType("System.Byte"));
                                    FeeDetails.Columns.Add("Amount", Type.GetType("System.Int32"));
                                    FeeDetails.Columns.Add("FeeTypeId", Type.GetType("System.Int16"));
                                    FeeDetails.Columns.Add("AccRefNo", Type.GetType("System.String"));
                                    FeeDetails.Columns.Add("RevenueId", typeof(System.Byte));
                                    FeeDetails.Columns.Add("academicyear", typeof(System.Int16));

                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        // The second column holds the application number, prefixed
                                        // by a four-digit year. Rows where it is blank are skipped
                                        // silently.
                                        string StudCell = dr[1].ToString().Trim();
                                        
                                        if (StudCell != string.Empty)
                                        {
                                            // Appnum is kept outside the try body only so the
                                            // catch message can name the row being processed.
                                            Appnum = StudCell;
                                            // For example, "2019123" gives joinedyear 2019 and
                                            // ApplicationNo "123". A cell shorter than four
                                            // characters, or one without a numeric prefix, throws
                                            // and ends the whole import in the catch.
                                            int joinedyear  = Convert.ToInt16(StudCell.Substring(0, 4));
                                            StudCell = StudCell.Substring(4);
                                          
                                            // Several student rows can share an application
                                            // number. Sorting by acadamicbatch in descending order
                                            // lets the loop below try the newest batch first.
                                            DataRow[] foundRows1 = dtStudents.Select("ApplicationNo='" + StudCell + "'"," acadamicbatch desc");
                                            if (foundRows1.Length > 0)
                                            {
                                                int acadamicbatch = 0;
                                                DataRow[] foundRows2 = null;
                                                int studentid = 0;

                                                // Takes the first candidate whose joinedyear is not
                                                // later than the year in the cell. That candidate
                                                // supplies the roll number, batch, course years
                                                // (ordered by YearId) and student id. If no
                                                // candidate qualifies, acadamicbatch stays 0.
                                                foreach(DataRow R in foundRows1)
                                                {
                                                     int JY = Convert.ToInt16(R["joinedyear"]);
                                                    if (joinedyear >= JY)
                                                    {
                                                        Rollnum = R["rollno"].ToString();
                                                        acadamicbatch = Convert.ToInt16(R["acadamicbatch"]);
                                                        foundRows2 = dtCourseYears.Select("CourseId=" + R["CId"].ToString(), "YearId");
                                                        if (R["AdmissionStatus"] != DBNull.Value)
                                                        {
                                                            char AdmissionStatus = Convert.ToChar(R["AdmissionStatus"]);
                                                        }

                                                        studentid = Convert.ToInt32(R["studentid"]);
                                                        // The first qualifying candidate wins, so older
                                                        // batches are not considered once a match is found.
                                                        break;
                                                    }
                                                   
                                                }
                                                // diff is the offset of the cell's year from the
                                                // batch year. It stays -1, which sends the row to
                                                // the admission-date error, when no candidate
                                                // matched or the year is before the batch.
                                                int diff = -1;
                                                if (acadamicbatch > 0 && joinedyear >= acadamicbatch)
                                                {
                                                    diff = joinedyear - acadamicbatch;
                                                }
                                                int YearId = 0;
                                                if (diff >= 0)
                                                {
                                                    // Clamps the offset to the last course year. For
                                                    // example, with batch 2017 and year 2021 on a
                                                    // four-year course, diff 4 becomes 3, which is the
                                                    // fourth YearId row.
                                                    if (diff >= foundRows2.Length)
                                                    {
                                                        diff = foundRows2.Length - 1;
                                                    }
                                                    DataRow dr2 = foundRows2[diff];
                                                    YearId = Convert.ToInt16(dr2["yearid"]);

                                                    // Column 6 amount. An empty or zero value adds
                                                    // nothing, and non-numeric text throws into the
                                                    // catch. Positive amounts become a fee line with
                                                    // RevenueId 10.
                                                    if (dr[6] != DBNull.Value)
                                                    {
                                                        int Amount = Convert.ToInt32(dr[6]);

                                                        if (Amount > 0)
                                                        {
                                                            DataRow dr1 = FeeDetails.NewRow();
                                                            dr1["StudentId"] = studentid;
                                                            dr1["YearId"] = YearId;
                                                            dr1["Amount"] = Amount;
                                                            dr1["RevenueId"] = 10;
                                                            dr1["academicyear"] = joinedyear;
                                                            FeeDetails.Rows.Add(dr1);

                                                            // Running total of all fee lines. It is passed as
                                                            // the receipt total, so it must match the sum of the
                                                            // Amount column.
                                                            TotalReceiptsAmt = TotalReceiptsAmt + Amount;
                                                        }
                                                    }
                                                    // Column 7 amount adds a second fee line with
                                                    // RevenueId 7. For example, 5000 in column 6 and
                                                    // 12000 in column 7 give two lines and add 17000 to
                                                    // the total.
                                                    int FeeTuition = dr[7] != DBNull.Value ? Convert.ToInt32(dr[7]) : 0;

                                                    if (FeeTuition > 0 && YearId > 0)
                                                    {
                                                        DataRow dr1 = FeeDetails.NewRow();
                                                        dr1["StudentId"] = studentid;
                                                        dr1["YearId"] = YearId;
                                                        dr1["Amount"] = FeeTuition;
                                                        dr1["RevenueId"] = 7;
                                                        dr1["academicyear"] = joinedyear;
                                                        FeeDetails.Rows.Add(dr1);

                                                        TotalReceiptsAmt = TotalReceiptsAmt + FeeTuition;
                                                    }
                                                }
                                                else
                                                {
                                                    // The message names the first (newest-batch)
                                                    // candidate, even though the year check ran over all
                                                    // candidates.
                                                    FailedData.Append("<tr><td align='left' class='cellBorder'>Please check date of addmission of student:" + foundRows1[0]["RollNo"].ToString() + ", " + foundRows1[0]["StudentName"].ToString() + "(App.No:" + joinedyear + StudCell + ")</td></tr>");
                                                    canCntn = false;
                                                }
                                            }
                                            else
                                            {
                                                FailedData.Append("<tr><td align='left' class='cellBorder'>Application.No:" + joinedyear + StudCell + " has not mapped with ECAP</td></tr>");
                                                canCntn = false;
                                            }
                                        }
                                    }
                                    
                                    // When a row failed, this else also adds "No data to import"
                                    // next to that row's own message, and nothing is saved for the
                                    // sheet.
                                    if (canCntn && FeeDetails.Rows.Count > 0)
                                    {
                                       

                                        // All fee lines of the sheet are saved in one call with
                                        // the proceeding number, converted date and total. A
                                        // non-empty returned string is treated as an error and
                                        // shown in the report.
                                        string err = admin.InsertGovtReceipts(0,ProceedingDate,
                                                                            TotalReceiptsAmt, 
                                                                            ProceedingNum, 
                                                                            FeeDetails, 
                                                                            string.Empty, 
                                                                            string.Empty, 
                                                                            string.Empty, 
                                                                            'T',UserId);

                                        if (err != string.Empty)
                                        {
                                            FailedData.Append("<tr><td align='left' class='cellBorder'>" + err + "</td></tr>");
                                        }
                                    }
                                    else
                                    {
                                        FailedData.Append("<tr><td align='left' class='cellBorder'>No data to import</td></tr>");
                                    }
                                }
                                else
                                {
                                    FailedData.Append("<tr><td align='left' class='cellBorder'>Error when getting data</td></tr>");
                                }
                            }
                            else
                            {
                                FailedData.Append("<tr><td align='left' class='cellBorder'>Enter proceeding.no and date in second row(second and third cells)</td></tr>");
                            }
                        }
                        else
                        {
                            FailedData.Append("<tr><td align='left' class='cellBorder'>No receipts data</td></tr>");
                        }
                    }
                    else
                    {
                        FailedData.Append("<tr><td  align='left' class='cellBorder'>Sorry database error</td></tr>");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception stops the remaining rows, and nothing is saved. Appnum shows
                    // the current cell, while Rollnum still holds the roll number of the latest
                    // matched student.
                    FailedData.Append("<tr><td  align='left' class='cellBorder'>Application.No:" + Appnum + " & Roll.No:" + Rollnum + "=>" + ex.Message + "</td></tr>");
                }
                finally
                {
                    // Runs on success and failure alike. It closes the connection if it is still
                    // open and removes the uploaded file, so each upload can be imported only
                    // once.
                    if (cn.State == ConnectionState.Open)
                    {
                        cn.Close();
                    }
                    if (System.IO.File.Exists(fileName))
                    {
                        System.IO.File.Delete(fileName);
                    }
                }
            }
            else
            {
                FailedData.Append("<tr><td  align='left' class='cellBorder'>File doesn't exist</td></tr>");
            }
            // An empty string means success. Otherwise the collected rows are wrapped in a report
            // table with a fixed heading.
            StringBuilder str = new StringBuilder();
            if (FailedData.Length > 0)
            {
                str.Append("<div id='tblReport' class='reportTable' style='background-color:White'><table width='90%' cellspacing='0' cellpadding='2'>");
                str.Append("<tr class='reportHeading2WithBackground'><td align='left'>Data couldn't save...Problems in sheet or database</td></tr>");
                str.Append(FailedData.ToString());
                str.Append("</table></div>");
            }
            return str.ToString();
        }
        else
        {
            return "SE";
        }
    }

    /// <summary>
    /// Works the same way as ImportGovtReceipts but for the hostel student list. It reads only the
    /// column 6 amount, saves with the 'H' flag, and picks the student from at most two candidates.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ImportHostelReceipts(string fileName, string sheetName)
    {
        int UserId = 0;
        if (Session["UserId"] != null)
        {
            UserId = Convert.ToInt16(Session["UserId"]);
        }

        if (UserId > 0)
        {
            StringBuilder FailedData = new StringBuilder();
            string ProceedingDate = string.Empty;
            string ProceedingNum = string.Empty;
            // Only the name part of the argument is kept, and the file is read from TempPhotos.
            fileName = HttpContext.Current.Server.MapPath("..//TempPhotos//" + Path.GetFileName(fileName));

            if (System.IO.File.Exists(fileName))
            {
                string oledb = "Provider=Microsoft.Jet.OLEDB.4.0;data source=" + fileName + ";Extended Properties='Excel 8.0;HDR=YES;ImportMixedTypes=Text;imex=1'";
                OleDbConnection cn = new OleDbConnection(oledb);
                try
                {
                    cn.Open();
                    OleDbDataAdapter da = new OleDbDataAdapter("select * from [" + (sheetName ?? string.Empty).Replace("]", string.Empty) + "$]", cn);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    cn.Close();
                    if (ds.Tables.Count > 0)
                    {
                        int TotalReceiptsAmt = 0;
                        DataTable dt = ds.Tables[0];
                        // As above, the proceedings row must be followed by at least one receipt
                        // row.
                        if (dt.Rows.Count > 1)
                        {
                            ProceedingNum = dt.Rows[0][1].ToString().Trim();
                            ProceedingDate = dt.Rows[0][2].ToString().Trim();
                            if (ProceedingDate != string.Empty)
                            {
                                ProceedingDate = General.DateConversion(ProceedingDate);
                            }
                            if (ProceedingNum != string.Empty && ProceedingDate != string.Empty)
                            {
                                dt.Rows.Remove(dt.Rows[0]);
                                dt.AcceptChanges();

                                CAPAdminDAL admin = new CAPAdminDAL();
                                // Here the course years come from table 1 of the returned set
                                // rather than table 2.
                                ds = admin.GetHostelScholarshipStudents();
                                if (ds != null)
                                {
                                    bool canCntn = true;
                                    DataTable dtStudents = ds.Tables[0];
                                    DataTable dtCourseYears = ds.Tables[1];
                                    DataTable FeeDetails = new DataTable();
                                    FeeDetails.Columns.Add("SerialNo", Type.GetType("System.Int32"));
                                    FeeDetails.Columns.Add("StudentId", Type.GetType("System.Int32"));
                                    FeeDetails.Columns.Add("YearId", Type.GetType("System.Byte"));
                                    FeeDetails.Columns.Add("Amount", Type.GetType("System.Int32"));
                                    FeeDetails.Columns.Add("FeeTypeId", Type.GetType("System.Int16"));
                                    FeeDetails.Columns.Add("AccRefNo", Type.GetType("System.String"));
                                    FeeDetails.Columns.Add("RevenueId", typeof(System.Byte));
                                    FeeDetails.Columns.Add("academicyear", typeof(System.Int16));

                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        string StudCell = dr[1].ToString().Trim();
                                        if (StudCell != string.Empty)
                                        {
                                            // The cell is parsed as a number and rounded before
                                            // splitting. This lets a value like "2019123.0" become
                                            // 2019123, giving year 2019 and ApplicationNo "123".
                                            // Text that does not parse as a number throws into the
                                            // catch.
                                            double Appnum = Convert.ToDouble(StudCell);
                                            Appnum = Math.Round(Appnum);
                                            int joinedyear = Convert.ToInt16(Appnum.ToString().Substring(0, 4));
                                            StudCell = Appnum.ToString().Substring(4);
                                            // Candidates for the application number, with the
                                            // newest batch first.
                                            DataRow[] foundRows1 = dtStudents.Select("ApplicationNo='" + StudCell + "'", " acadamicbatch desc");
                                            if (foundRows1.Length > 0)
                                            {
                                                // Starts with the newest-batch candidate and falls
                                                // back to the second one only when the year is
                                                // before the first candidate's batch. A third
                                                // candidate is never tried.
                                                string studentid = foundRows1[0]["studentid"].ToString();
                                                DataRow[] foundRows2 = dtCourseYears.Select("CourseId=" + foundRows1[0]["CId"].ToString(), "YearId");
                                                int acadamicbatch = Convert.ToInt16(foundRows1[0]["acadamicbatch"]);
                                                if (joinedyear < acadamicbatch && foundRows1.Length > 1)
                                                {
                                                    acadamicbatch = Convert.ToInt16(foundRows1[1]["acadamicbatch"]);
                                                    foundRows2 = dtCourseYears.Select("CourseId=" + foundRows1[1]["CId"].ToString(), "YearId");
                                                    studentid = foundRows1[1]["studentid"].ToString();
                                                }
                                                // No batch check is made here. A year earlier than
                                                // the chosen batch gives a negative diff and leads
                                                // to the admission-date error.
                                                int diff = joinedyear - acadamicbatch;
                                                if (diff >= 0)
                                                {
                                                    // Clamps to the last course year of the chosen
                                                    // course, as in the other import.
                                                    if (diff >= foundRows2.Length)
                                                    {
                                                        diff = foundRows2.Length - 1;
                                                    }
                                                    DataRow dr2 = foundRows2[diff];
                                                    int YearId = Convert.ToInt16(dr2["yearid"]);

                                                    // Only column 6 is read. A positive value adds one
                                                    // fee line with RevenueId 3, and blank or zero
                                                    // values add nothing.
                                                    if (dr[6] != DBNull.Value)
                                                    {
                                                        int Amount = Convert.ToInt32(dr[6]);

                                                        if (Amount > 0)
                                                        {
                                                            DataRow dr1 = FeeDetails.NewRow();
                                                            // studentid is held as text here and goes into the
                                                            // Int32 StudentId column.
                                                            dr1["StudentId"] = studentid;
                                                            dr1["YearId"] = YearId;
                                                            dr1["Amount"] = Amount;
                                                            dr1["RevenueId"] = 3;
                                                            dr1["academicyear"] = joinedyear;
                                                            FeeDetails.Rows.Add(dr1);

                                                            TotalReceiptsAmt = TotalReceiptsAmt + Amount;
                                                        }
                                                    }
                                                    
                                                }
                                                else
                                                {
                                                    FailedData.Append("<tr><td align='left' class='cellBorder'>Please check date of addmission of student:" + foundRows1[0]["RollNo"].ToString() + ", " + foundRows1[0]["StudentName"].ToString() + "(App.No:" + joinedyear + StudCell + ")</td></tr>");
                                                    canCntn = false;
                                                }
                                            }
                                            else
                                            {
                                                // No candidate was found for the application number
                                                // in the hostel student list, so the sheet is not
                                                // saved.
                                                FailedData.Append("<tr><td align='left' class='cellBorder'>Application.No:" + joinedyear + StudCell + " has not mapped with ECAP/not a hostler</td></tr>");
                                                canCntn = false;
                                            }
                                        }
                                    }
                                    // As in the other import, a failed row also adds the "No data
                                    // to save" line, and the insert is skipped.
                                    if (canCntn && FeeDetails.Rows.Count > 0)
                                    {


                                        // Same insert call as the other import, but with the 'H'
                                        // flag.
                                        string err = admin.InsertGovtReceipts(0,ProceedingDate,
                                                                            TotalReceiptsAmt,
                                                                            ProceedingNum,
                                                                            FeeDetails,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            'H', UserId);

                                        if (err != string.Empty)
                                        {
                                            FailedData.Append("<tr><td align='left' class='cellBorder'>" + err + "</td></tr>");
                                        }
                                    }
                                    else
                                    {
                                        FailedData.Append("<tr><td align='left' class='cellBorder'>No data to save</td></tr>");
                                    }
                                }
                                else
                                {
                                    FailedData.Append("<tr><td align='left' class='cellBorder'>Error when getting data</td></tr>");
                                }
                            }
                            else
                            {
                                FailedData.Append("<tr><td align='left' class='cellBorder'>Enter proceeding.no and date in second row(second and third cells)</td></tr>");
                            }
                        }
                        else
                        {
                            FailedData.Append("<tr><td align='left' class='cellBorder'>No receipts data</td></tr>");
                        }
                    }
                    else
                    {
                        FailedData.Append("<tr><td  align='left' class='cellBorder'>Sorry database error</td></tr>");
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the other import, only the exception text is reported, with no
                    // application or roll number.
                    FailedData.Append("<tr><td  align='left' class='cellBorder'>" + ex.Message + "</td></tr>");
                }
                finally
                {
                    if (cn.State == ConnectionState.Open)
                    {
                        cn.Close();
                    }
                    // Deletes the uploaded file without an existence check. File.Delete does not
                    // throw when the file is already gone.
                    System.IO.File.Delete(fileName);
                }
            }
            else
            {
                FailedData.Append("<tr><td  align='left' class='cellBorder'>File doesn't exist</td></tr>");
            }
            // Builds the same report table as the other import: an empty string on success,
            // otherwise a heading followed by the collected problem rows.
            StringBuilder str = new StringBuilder();
            if (FailedData.Length > 0)
            {
                str.Append("<div id='tblReport' class='reportTable' style='background-color:White'><table width='90%' cellspacing='0' cellpadding='2'>");
                str.Append("<tr class='reportHeading2WithBackground'><td align='left'>Data couldn't save...Problems in sheet or database</td></tr>");
                str.Append(FailedData.ToString());
                str.Append("</table></div>");
            }
            return str.ToString();
        }
        else
        {
            return "SE";
        }
    }

   
}
