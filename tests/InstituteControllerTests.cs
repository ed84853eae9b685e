using LMSWebApplication.Controllers;
using LMSWebApplication.Models.DB;
using System;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Xunit;

namespace LMSWebApplication.Tests
{
    public class InstituteControllerTests
    {
        class UserContext : HttpContextBase { public override IPrincipal User { get; set; } }

        static InstituteController SignedIn(string name)
        {
            InstituteController controller = new InstituteController();
            controller.ControllerContext = new ControllerContext(new UserContext { User = new GenericPrincipal(new GenericIdentity(name), new string[0]) }, new RouteData(), controller);
            return controller;
        }

        static tblinstitute Institute(string name)
        {
            return new tblinstitute { InstituteName = name, InstituteBranch = "North", InstituteEmail = "office@school.org", District = "Kandy" };
        }

        [Fact]
        public void CreateInstituteSavesOnceForTheSignedInUser()
        {
            string user = Guid.NewGuid().ToString();
            ActionResult result = SignedIn(user).CreateInstitute(Institute(user));
            SignedIn(user).CreateInstitute(Institute(user));

            Assert.Equal("StudentCreate", ((RedirectToRouteResult)result).RouteValues["action"]);
            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {
                tblinstitute saved = lmsDB.tblinstitutes.Single(x => x.InstituteName == user);
                Assert.Equal(user, saved.CreatedBy);
                Assert.NotNull(saved.EntryDate);
            }
        }
    }
}
