// Stand-in for Ajax.NET (not served by any registry): the parts the pages use.
// RegisterTypeForAjax writes a client proxy into the page: an object named after the type with one
// function per [AjaxMethod] method, taking its arguments then a callback that receives { value, error }.
// AjaxHandler (mapped at ajax/*.ashx) runs the method on a new instance of the type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Web.UI;

namespace Ajax
{
    /// <summary>
    /// Only ReadWrite is declared here, whereas Ajax.NET also offers Read and None.
    /// </summary>
    public enum HttpSessionStateRequirement { ReadWrite }

    // Every call runs with read/write session state (AjaxHandler), whatever the method asks for.
    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute
    {
        public AjaxMethodAttribute() { }

        public AjaxMethodAttribute(HttpSessionStateRequirement requireSessionState) { }
    }

    public static class Utility
    {
        /// <summary>
        /// Every call here is asynchronous through jQuery's $.post and needs the callback;
        /// Ajax.NET, given no callback, calls synchronously and returns the response.
        /// </summary>
        const string CallScript = "function ajaxCall(url, method, args, callback) {"
            + " $.post(url + '?m=' + method, args, callback, 'json')"
            + ".fail(function (x) { callback({ value: null, error: x.statusText }); }); }";

        public static void RegisterTypeForAjax(Type type)
        {
            Page page = (Page)HttpContext.Current.Handler;
            string url = VirtualPathUtility.ToAbsolute("~/ajax/" + type.FullName + "," + type.Assembly.GetName().Name + ".ashx");
            StringBuilder sb = new StringBuilder("var " + type.Name + " = {");
            foreach (MethodInfo method in type.GetMethods())
            {
                if (!method.IsDefined(typeof(AjaxMethodAttribute), true))
                {
                    continue;
                }
                List<string> names = new List<string>(), args = new List<string>();
                foreach (ParameterInfo p in method.GetParameters())
                {
                    names.Add(p.Name);
                    args.Add(p.Name + ": " + p.Name);
                }
                names.Add("callback");
                sb.Append("\n  " + method.Name + ": function (" + string.Join(", ", names) + ") { ajaxCall('" + url + "', '"
                    + method.Name + "', { " + string.Join(", ", args) + " }, callback); },");
            }
            sb.Append("\n};");
            page.ClientScript.RegisterClientScriptBlock(typeof(Utility), "ajaxCall", CallScript, true);
            page.ClientScript.RegisterClientScriptBlock(typeof(Utility), type.FullName, sb.ToString(), true);
        }
    }

    public class AjaxHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            object value = null;
            string error = null;
            try
            {
                string[] name = Path.GetFileNameWithoutExtension(context.Request.FilePath).Split(',');
                Type type = null;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.GetName().Name == name[name.Length - 1] && (type = assembly.GetType(name[0])) != null)
                    {
                        break;
                    }
                }
                MethodInfo method = type == null ? null : type.GetMethod(context.Request.QueryString["m"] ?? string.Empty);
                if (method == null || !method.IsDefined(typeof(AjaxMethodAttribute), true))
                {
                    throw new MissingMethodException("No Ajax method " + context.Request.QueryString["m"] + " on " + name[0]);
                }
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    args[i] = Convert.ChangeType(context.Request.Form[parameters[i].Name], parameters[i].ParameterType, CultureInfo.InvariantCulture);
                }
                value = method.Invoke(Activator.CreateInstance(type), args);
            }
            catch (Exception ex)
            {
                error = (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Message;
            }
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["value"] = value;
            answer["error"] = error;
            context.Response.ContentType = "application/json";
            context.Response.Write(new JavaScriptSerializer().Serialize(answer));
        }
    }
}
