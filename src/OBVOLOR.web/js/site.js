// Client functions of the site's pages.
function showLoader(show) {
    $('#divLoader').toggle(show);
}

// Uploads the file chosen in the input clientId into ~/TempPhotos (Upload.ashx) and keeps
// the stored name in the input's data 'fileName' for the import.
function setJqueryBrowseControl(clientId, extensions) {
    $('#' + clientId).change(function () {
        var input = $(this).removeData('fileName');
        if (!this.files.length) {
            return;
        }
        var data = new FormData();
        data.append('file', this.files[0]);
        showLoader(true);
        $.ajax({ url: siteRoot + 'Upload.ashx', type: 'POST', data: data, processData: false, contentType: false })
            .done(function (name) { input.data('fileName', name); })
            .fail(function (x) { alert('Upload failed: ' + x.statusText); })
            .always(function () { showLoader(false); });
    });
}

function PrintReport() {
    var w = window.open('', '_blank');
    w.document.write('<html><body>' + $('#tblReport').html() + '</body></html>');
    w.document.close();
    w.print();
}

// Shows in target the HTML that an Ajax method answered, or its error.
function showAjaxResult(target, res) {
    showLoader(false);
    if (res.error) {
        $(target).empty().append($("<span class='style24'/>").text(res.error));
    } else {
        $(target).html(res.value);
    }
}
