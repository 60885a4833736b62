<%@ Page Title="Fee Defaulters" Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true" CodeFile="FeeDefaulters.aspx.cs" Inherits="Feepayments_FeeDefaulters" %>
<%@ Register Src="~/UserControls/ctlDefaulters.ascx" TagName="ctlDefaulters" TagPrefix="uc" %>
<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" runat="Server">
<script type="text/javascript">
function _onBodyLoad() {
    getFeeType();
    showLoader(false);
}

function RefreshDetails() {
    $('#divReport, #divSMS').empty();
}

function getFeeType() {
    Feepayments_FeeDefaulters.GetFeeTypeByCourse($('#ddlCourse').val() || 0, $('#ddlSemester').val() || 0, function (res) { showAjaxResult('#divFeeTypes', res); });
}

function selectedText(id) {
    return $('#' + id + ' option:selected').text();
}

function showDefaulters() {
    RefreshDetails();
    showLoader(true);
    Feepayments_FeeDefaulters.ShowFeeDefaultersList($('#ddlCourse').val() || 0, $('#ddlBranch').val() || 0, $('#ddlSemester').val() || 0,
        $('#ddlSection').val() || 0, $('#ddlSeatType').val(), $('#ddlFeeTypes').val() || 0, selectedText('ddlCourse'), selectedText('ddlBranch'),
        selectedText('ddlSemester'), selectedText('ddlSeatType'), function (res) { showAjaxResult('#divReport', res); });
}

function showAllDefaulters() {
    RefreshDetails();
    showLoader(true);
    Feepayments_FeeDefaulters.ShowAllDefaultersList(function (res) { showAjaxResult('#divReport', res); });
}

function _sendSMS(names, mobileNos) {
    var feeName = $('#ddlFeeTypes').val() > 0 ? selectedText('ddlFeeTypes') : 'the fee dues';
    showLoader(true);
    Feepayments_FeeDefaulters.SendSMS(names, mobileNos, feeName, function (res) {
        showAjaxResult('#divSMS', res);
        if (!res.error) {
            $('#divSMS').prepend('<b>SMS sent. Not sent to (name, mobile no):</b>');
        }
    });
}
</script>
<h3>Fee defaulters</h3>
<uc:ctlDefaulters ID="ctlDefaulters" runat="server" />
<table>
    <tr><td>Seat type</td><td><select id="ddlSeatType" style="width:200px" onchange="RefreshDetails()">
        <option value="0">--All--</option><option value="C">Convener</option><option value="M">Management</option></select></td></tr>
    <tr><td>Fee type</td><td id="divFeeTypes"></td></tr>
    <tr><td></td><td><input type="button" value="Show" class="buttonStyle" onclick="showDefaulters()" />
        <input type="button" value="All Defaulters" class="buttonStyle" onclick="showAllDefaulters()" /></td></tr>
</table>
<div id="divReport"></div>
<div id="divSMS" style="clear:both"></div>
</asp:Content>
