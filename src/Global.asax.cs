/*
 * Registers one MVC route at start-up; a bare URL opens Institute's CreateInstitute action, and
 * the id segment may be left out.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace LMSWebApplication
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Institute", action = "CreateInstitute", id = UrlParameter.Optional });
        }
    }
}
