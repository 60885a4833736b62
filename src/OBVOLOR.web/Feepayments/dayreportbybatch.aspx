<%@ Page Title="Day Report" Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true" CodeFile="dayreportbybatch.aspx.cs" Inherits="Feepayments_dayreportbybatch" %>
<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" runat="Server">
<script type="text/javascript">
$(function () {
    AjaxGeneral.GetCourses(function (res) { showAjaxResult('#divCourse', res); });
});

function showReport() {
    showLoader(true);
    Feepayments_dayreportbybatch.ShowReport($('#txtFromDate').val(), $('#txtToDate').val(), $('#ddlCourse').val() || 0,
        function (res) { showAjaxResult('#_divreport', res); });
}
</script>
<h3>Day report by course and year</h3>
<table>
    <tr><td>From date</td><td><input type="text" id="txtFromDate" placeholder="dd/mm/yyyy" /></td>
        <td>To date</td><td><input type="text" id="txtToDate" placeholder="dd/mm/yyyy" /></td>
        <td>Course</td><td id="divCourse"></td>
        <td><input type="button" value="Show" class="buttonStyle" onclick="showReport()" /></td></tr>
</table>
<div id="_divreport"></div>
</asp:Content>
