// Stand-in for the larger program's sign-in (mapped at SignIn.ashx): SignIn.ashx?UserId=N signs in
// user N by setting Session["UserId"], as the real sign-in does; without a user id it asks for one.
using System.Web;
using System.Web.SessionState;

public class SignInHandler : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        int userId;
        context.Response.ContentType = "text/html";
        if (int.TryParse(context.Request["UserId"], out userId) && userId > 0)
        {
            context.Session["UserId"] = userId;
            context.Response.Write("Signed in as user " + userId + ". <a href='javascript:history.back()'>Back</a>");
        }
        else
        {
            context.Response.Write("<form method='get'>User id: <input name='UserId'/> <input type='submit' value='Sign in'/></form>");
        }
    }
}
