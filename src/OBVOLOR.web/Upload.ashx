<%@ WebHandler Language="C#" Class="Upload" %>
using System;
using System.IO;
using System.Web;

// Stores the posted file under ~/TempPhotos and answers the stored name.
public class Upload : IHttpHandler
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        string folder = context.Server.MapPath("~/TempPhotos");
        string name = Guid.NewGuid().ToString("N") + ".xls";
        Directory.CreateDirectory(folder);
        context.Request.Files[0].SaveAs(Path.Combine(folder, name));
        context.Response.ContentType = "text/plain";
        context.Response.Write(name);
    }
}
