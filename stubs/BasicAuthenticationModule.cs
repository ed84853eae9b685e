// Stand-in for the sign-in service: signs in the user named in an HTTP Basic header, any password.
using System;
using System.Security.Principal;
using System.Text;
using System.Web;

namespace LMSWebApplication
{
    public class BasicAuthenticationModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) =>
            {
                string header = application.Request.Headers["Authorization"];
                if (header != null && header.StartsWith("Basic "))
                {
                    string name = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':')[0];
                    application.Context.User = new GenericPrincipal(new GenericIdentity(name), new string[0]);
                }
            };
            application.EndRequest += (sender, e) =>
            {
                if (application.Response.StatusCode == 401)
                {
                    application.Response.AddHeader("WWW-Authenticate", "Basic realm=\"LMS\"");
                }
            };
        }

        public void Dispose()
        {
        }
    }
}
