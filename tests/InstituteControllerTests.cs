/*
 * Drives InstituteController directly against the database configured for lmsdbEntities, with a
 * fake signed-in user on each controller. Each test signs in under a fresh Guid name and also uses
 * it as the institute name, so rows from other runs don't match its lookups. The tests check that
 * each user gets only one institute and that students get per-class roll numbers and composed
 * student numbers. They also check that same-day duplicates and other users' students are refused,
 * and that moving a student to another class renumbers it while keeping its owner fields.
 */
using LMSWebApplication.Controllers;
using LMSWebApplication.Models.DB;
using LMSWebApplication.ViewModels.Institute;
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Only User is overridden; any other HttpContextBase member the controller touches throws
        /// NotImplementedException from the base class.
        /// </summary>
        class UserContext : HttpContextBase { public override IPrincipal User { get; set; } }

        /// <summary>
        /// Each call gives a new controller with an empty ModelState; controllers share only the
        /// database.
        /// </summary>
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

        static StudentVM Student(string name, int classId)
        {
            // Grade_Id is set to the class id, so class 1 also posts grade 1.
            return new StudentVM { student = new tblstudent { StudentName = name, Class_Id = classId, Grade_Id = classId } };
        }

        [Fact]
        public void CreateInstituteSavesOnceForTheSignedInUser()
        {
            string user = Guid.NewGuid().ToString();
            ActionResult result = SignedIn(user).CreateInstitute(Institute(user));
            InstituteController again = SignedIn(user);

            // A second institute for the same user must be refused: the view comes back with a
            // model error instead of a redirect.
            Assert.IsType<ViewResult>(again.CreateInstitute(Institute(user)));
            Assert.False(again.ModelState.IsValid);
            Assert.Equal("StudentCreate", ((RedirectToRouteResult)result).RouteValues["action"]);
            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {
                // Single also proves that only one row was saved under this name.
                tblinstitute saved = lmsDB.tblinstitutes.Single(x => x.InstituteName == user);
                Assert.Equal(user, saved.CreatedBy);
                Assert.NotNull(saved.EntryDate);
            }
        }

        [Fact]
        public void StudentCreateNumbersStudentsInTheirClassAndRefusesASameDayDuplicate()
        {
            string user = Guid.NewGuid().ToString();
            SignedIn(user).CreateInstitute(Institute(user));
            InstituteController controller = SignedIn(user);
            controller.StudentCreate(Student("Ann", 1));
            ViewResult result = (ViewResult)controller.StudentCreate(Student("Ben", 1));

            List<tblstudent> list = ((StudentVM)result.Model).Studentlist.OrderBy(x => x.StudentID).ToList();
            // Expected student number is two-digit year, district, institute id, class id and roll
            // number joined by dashes, e.g. yy-Kandy-7-1-1001 for institute 7.
            string prefix = DateTime.Now.ToString("yy") + "-Kandy-" + list[0].InstituteID + "-1-";
            // Roll numbers in a class start at 1001 and rise by one per student.
            Assert.Equal(new int?[] { 1001, 1002 }, list.Select(x => x.RollNo));
            Assert.Equal(new[] { prefix + "1001", prefix + "1002" }, list.Select(x => x.StudentNo));
            Assert.Equal(2, result.ViewData["TotalData"]);

            // Posting Ann to class 1 again on the same day must add a model error and leave the
            // count at 2.
            result = (ViewResult)controller.StudentCreate(Student("Ann", 1));
            Assert.False(controller.ModelState.IsValid);
            Assert.Equal(2, result.ViewData["TotalData"]);

            controller = SignedIn(user);
            // A model error on Class_Id fails validation, yet the returned view must still set
            // ViewData["Class"].
            controller.ModelState.AddModelError("student.Class_Id", "invalid");
            result = (ViewResult)controller.StudentCreate(Student("Cid", 1));
            Assert.NotNull(result.ViewData["Class"]);

            // A user with no institute is redirected both on the form request and on the post.
            InstituteController nobody = SignedIn(Guid.NewGuid().ToString());
            Assert.IsType<RedirectToRouteResult>(nobody.StudentCreate());
            Assert.IsType<RedirectToRouteResult>(nobody.StudentCreate(Student("Ann", 1)));
        }

        [Fact]
        public void EditToAnotherClassTakesItsNextRollNumberAndKeepsTheRest()
        {
            string user = Guid.NewGuid().ToString();
            SignedIn(user).CreateInstitute(Institute(user));
            // Ann takes 1001 in class 1 and Cid takes 1001 in class 2, so class 2's next roll
            // number is 1002.
            SignedIn(user).StudentCreate(Student("Ann", 1));
            SignedIn(user).StudentCreate(Student("Cid", 2));
            tblstudent ann;
            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {
                ann = lmsDB.tblstudents.Single(x => x.CreatedBy == user && x.StudentName == "Ann");
            }
            // The posted copy keeps Ann's key, institute, creator and entry date but moves her to
            // class 2 and grade 2.
            tblstudent posted = new tblstudent { StudentID = ann.StudentID, InstituteID = ann.InstituteID, CreatedBy = user, EntryDate = ann.EntryDate, StudentName = "Ann", Class_Id = 2, Grade_Id = 2 };
            string other = Guid.NewGuid().ToString();
            SignedIn(other).CreateInstitute(Institute(other));

            // A user without an institute is redirected, while a user owning a different institute
            // gets not-found for both reading and saving Ann.
            Assert.IsType<RedirectToRouteResult>(SignedIn(Guid.NewGuid().ToString()).Edit(posted, ann.StudentID));
            Assert.IsType<HttpNotFoundResult>(SignedIn(other).Edit(ann.StudentID));
            Assert.IsType<HttpNotFoundResult>(SignedIn(other).Edit(posted, ann.StudentID));
            Assert.IsType<ViewResult>(SignedIn(user).Edit(ann.StudentID));
            SignedIn(user).Edit(posted, ann.StudentID);

            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {
                tblstudent saved = lmsDB.tblstudents.Single(x => x.StudentID == ann.StudentID);
                // Moving to class 2 takes that class's next roll number, 1002, and the student
                // number is rebuilt with the new class id.
                Assert.Equal(1002, saved.RollNo);
                Assert.Equal(DateTime.Now.ToString("yy") + "-Kandy-" + ann.InstituteID + "-2-1002", saved.StudentNo);
                // Institute, creator and entry date must survive the edit, and the editor is
                // recorded in LastEdityBy.
                Assert.Equal(ann.InstituteID, saved.InstituteID);
                Assert.Equal(user, saved.CreatedBy);
                Assert.Equal(ann.EntryDate, saved.EntryDate);
                Assert.Equal(user, saved.LastEdityBy);
            }
        }
    }
}
