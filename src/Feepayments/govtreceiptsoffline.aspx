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
</script>

    <asp:FileUpload ID="ctlFile" runat="server" />
</asp:Content>
