<%@ Page Title="Untitled Page" Language="C#" MasterPageFile="~/CAPMaster.master" AutoEventWireup="true" CodeFile="govtreceiptsoffline.aspx.cs"  enableEventValidation="false" Inherits="Feepayments_govtreceiptsoffline" %>
<asp:Content ID="Content1" ContentPlaceHolderID="CapPlaceHolder" Runat="Server">
<script language="javascript" type="text/javascript">
$(document).ready(function() {
    //$(window).load(function(){
    GetPermissions();
    setJqueryBrowseControl("<%=ctlFile.ClientID%>","");
    
    showLoader(false);
    });

function GetPermissions() {
    
   
}

function onBodyLoad() {
    $('#txtSheetName').focus();
}

// Imports the uploaded sheet: government fee reimbursement, or hostel scholarship (hostel true).
function importReceipts(hostel) {
    var file = $('#<%=ctlFile.ClientID%>'), fileName = file.data('fileName');
    if (!fileName) {
        alert('Choose the Excel file first');
        return;
    }
    file.removeData('fileName').val('');
    showLoader(true);
    var page = Feepayments_govtreceiptsoffline;
    (hostel ? page.ImportHostelReceipts : page.ImportGovtReceipts)(fileName, $('#txtSheetName').val(), function (res) {
        showAjaxResult('#divResult', res);
        if (res.value == 'SE') {
            $('#divResult').html("You are not signed in: <a href='" + siteRoot + "SignIn.ashx' target='_blank'>sign in</a>, then choose the file again.");
        } else if (res.value === '') {
            $('#divResult').text('The receipts are saved.');
        }
    });
}
</script>

    <h3>Government receipts (offline)</h3>
    <asp:FileUpload ID="ctlFile" runat="server" />
    Sheet name <input type="text" id="txtSheetName" value="Sheet1" />
    <input type="button" value="Import Govt Receipts" class="buttonStyle" onclick="importReceipts(false)" />
    <input type="button" value="Import Hostel Receipts" class="buttonStyle" onclick="importReceipts(true)" />
    <div id="divResult"></div>
</asp:Content>
