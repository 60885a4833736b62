/*
 * Builds an Ajax-served HTML day report of fee receipts for a date range, optionally limited to
 * one course. ShowReport converts the two dates and fetches a receipts table and a fee-heads
 * table. It writes one row per receipt row, with a column per head plus total, cash and bank
 * columns. Head totals come from the heads table, while total, cash and bank are summed here, and
 * the overall total is also written out in words.
 */
using Ajax;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using NsCAPDAL;
using AmountInWords;


public partial class Feepayments_dayreportbybatch : System.Web.UI.Page
{
    CAPAdminDAL objAdmin;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registration runs on every request, not only the first; AjaxGeneral is registered as
        // well so the page's script can call its methods.
        Ajax.Utility.RegisterTypeForAjax(typeof(Feepayments_dayreportbybatch));

        Ajax.Utility.RegisterTypeForAjax(typeof(AjaxGeneral));
    }

    [Ajax.AjaxMethod()]
    public string ShowReport(string fromDate, string toDate,int courseid)
    {
        StringBuilder sbReport = new StringBuilder();
        objAdmin = new CAPAdminDAL();
        // Both dates go through General.DateConversion before the query, and the converted strings
        // are what the heading shows.
        fromDate = General.DateConversion(fromDate);
        toDate = General.DateConversion(toDate);
        string _startNo = string.Empty;
        string _endNo  =string.Empty;

        // _startNo and _endNo are filled by the data layer through ref and stay empty if it sets
        // nothing. Table 0 has one row per course-year with a column named after each HeadId;
        // table 1 lists the heads with HeadId, HeadName and TotalAmount.
        DataSet ds = objAdmin.ShowDayReport(fromDate, toDate, ref _startNo,ref _endNo, courseid);
        if (ds != null)
        {
            DataTable dtReceipts = ds.Tables[0];
            DataTable dtHeads = ds.Tables[1];
            if (dtReceipts.Rows.Count > 0)
            {
                sbReport.Append("<div id='tblReport' style='background-color:White;overflow-x:scroll;width:1000px'>");
                sbReport.Append("<table width='950px' cellspacing='0' cellpadding='2' class='reportTable'>");
                sbReport.Append("<tr><td>" + General.ReportHead("DAY REPORT FOR DATE RANGE " + HttpUtility.HtmlEncode(fromDate) + " To " + HttpUtility.HtmlEncode(toDate)) + "</td></tr>");

                // The start and end receipt lines appear only when courseid is below 1, and each
                // one only when its string is not empty.
                if (courseid < 1)
                {
                    if (_startNo != string.Empty || _endNo != string.Empty)
                    {
                        if (_startNo != string.Empty)
                        {
                            sbReport.Append("<tr>");
                                sbReport.Append("<td align='left'><b>");
                                    sbReport.Append("Start Receipt.No, Date & Roll.No&nbsp;:&nbsp;</b>" + HttpUtility.HtmlEncode(_startNo));
                                sbReport.Append("</td>");
                            sbReport.Append("</tr>");
                        }
                        if (_endNo != string.Empty)
                        {
                            sbReport.Append("<tr>");
                                sbReport.Append("<td align='left'><b>");
                                    sbReport.Append("End Receipt.No, Date & Roll.No&nbsp;&nbsp;&nbsp;:&nbsp;</b>" + HttpUtility.HtmlEncode(_endNo));
                                sbReport.Append("</td>");
                            sbReport.Append("</tr>");
                        }
                    }
                }

                sbReport.Append("<tr><td>");
                sbReport.Append("<table width='100%' cellspacing='0' cellpadding='2'>");
                sbReport.Append("<tr class='reportHeading2WithBackground' align='right'><td align='left' class='cellBorder'>Course, Year</td>");
                // Head columns follow the order of the heads table, and the same order is used for
                // every data row and for the totals row, so the columns line up.
                foreach (DataRow drHeads in dtHeads.Rows)
                {
                    sbReport.Append("<td class='cellBorder'>" + HttpUtility.HtmlEncode(drHeads["HeadName"].ToString()) + "</td>");
                }
                sbReport.Append("<td class='cellBorder'>Total</td><td class='cellBorder'>Cash</td><td class='cellBorder'>Bank</td></tr>");
                double totalAmount = 0, cashAmount = 0, bankAmount = 0;
                foreach (DataRow drReceipts in dtReceipts.Rows)
                {
                    sbReport.Append("<tr align='right' class='cellBorder'>");
                    sbReport.Append("<td align='left' class='cellBorder'>" + HttpUtility.HtmlEncode(drReceipts["CourseYear"].ToString()) + "</td>");
                    foreach (DataRow drHeads in dtHeads.Rows)
                    {
                        // The receipt row's column is looked up by the head's HeadId as a string;
                        // Convert.ToString turns a DBNull value into an empty cell.
                        sbReport.Append("<td class='cellBorder'>" + HttpUtility.HtmlEncode(Convert.ToString(drReceipts[drHeads["HeadId"].ToString()])) + "</td>");
                    }
                    // For example, a stored 1500 prints as 1500.00.
                    sbReport.Append("<td class='cellBorder'>" + string.Format("{0:0.00}", drReceipts["TotalAmount"]) + "</td>");
                    sbReport.Append("<td class='cellBorder'>" + string.Format("{0:0.00}", drReceipts["CashAmount"]) + "</td>");
                    sbReport.Append("<td class='cellBorder'>" + string.Format("{0:0.00}", drReceipts["BankAmount"]) + "</td>");
                    sbReport.Append("</tr>");
                    totalAmount += Convert.ToDouble(drReceipts["TotalAmount"]);
                    cashAmount += Convert.ToDouble(drReceipts["CashAmount"]);
                    bankAmount += Convert.ToDouble(drReceipts["BankAmount"]);
                }
                sbReport.Append("<tr align='right' class='reportHeading2WithBackground'><td class='cellBorder'>TOTALS</td>");
                foreach (DataRow drHeads in dtHeads.Rows)
                {
                    // Per-head totals are read from the heads table rather than summed from the
                    // rows above.
                    sbReport.Append("<td class='cellBorder'>" + string.Format("{0:0.00}", drHeads["TotalAmount"]) + "</td>");
                }
                sbReport.Append("<td class='cellBorder'>" + totalAmount.ToString("#.00") + "</td><td>" + cashAmount.ToString("#.00") + "</td><td>" + bankAmount.ToString("#.00") + "</td>");
                sbReport.Append("</table>");
                sbReport.Append("</td></tr>");
                AmountInWords.AmountInWords aiw = new AmountInWords.AmountInWords();
                // The words are built from the summed total after conversion to decimal.
                string stramt = aiw.ConvertIntoWords(Convert.ToDecimal(totalAmount));
                sbReport.Append("<tr><td class='reportHeading2WithBackground'>" + stramt + "</td></tr>");
                sbReport.Append("</table>");

                sbReport.Append("</div>");
                sbReport.Append("<br/>");
                // The script passed to AppendUtilityButtons empties the _divreport element on the
                // client.
                sbReport.Append("<br/>" + General.AppendUtilityButtons(true, "_divreport.innerHTML=''"));
            }
            else
            {
                sbReport.Append("<span class='style24'>No data found !</span>");
            }
        }
        else
        {
            sbReport.Append("<span class='style24'>Sorry, database error !</span>");
        }
        return sbReport.ToString();
    }
}
