<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ctlDefaulters.ascx.cs" Inherits="UserControls_ctlDefaulters" %>
<script type="text/javascript">
// Keeps in the branch and semester lists the options of the chosen course.
function ctlDefaultersFilter() {
    var course = $('#ddlCourse').val();
    $.each(['#ddlBranch', '#ddlSemester'], function (i, id) {
        var all = $(id).data('all') || $(id).data('all', $(id).children()).data('all');
        $(id).empty().append(all.filter(function () { return this.value == '0' || $(this).attr('data-course') == course; }));
    });
}
$(ctlDefaultersFilter);
</script>
<asp:Literal ID="litLists" runat="server" />
