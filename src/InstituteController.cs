/*
 * Handles registering an institute and then adding and editing students of the institute whose
 * CreatedBy matches the signed-in user name. Each action opens its own lmsdbEntities context for
 * the length of the request. A posted institute leads on to StudentCreate, and the student actions
 * send the user back to CreateInstitute when no such institute exists. The private helpers report
 * duplicates by adding ModelState errors, which the calling action checks after the call. Roll
 * numbers run per institute and class from 1001, and each student number joins a two-digit year,
 * district, institute id, class id and roll number.
 */
using LMSWebApplication.Models.DB;
using LMSWebApplication.ViewModels.Institute;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace LMSWebApplication.Controllers
{
    public class InstituteController : Controller
    {
        // GET: Institute
        [HttpGet]
        [AllowAnonymous]
        public ActionResult CreateInstitute()
        {
            // Returns the empty form; this action and its POST partner allow anonymous callers,
            // unlike the student actions.
            return View();
        }


        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public ActionResult CreateInstitute(tblinstitute institute)
        {
            // ModelState is checked twice because AddNewInstitute can add a duplicate error after
            // the first check passes.
            if (ModelState.IsValid)
            {
                AddNewInstitute(institute);
            }
            if (!ModelState.IsValid)
            {
                // Shows the form again with the posted values and any duplicate error.
                return View(institute);
            }
            // On success the user goes to the student page, which needs an authenticated user and
            // an institute whose CreatedBy matches.
            return RedirectToAction("StudentCreate","Institute");
        }

        /// <summary>
        /// Saves the institute unless one with the same name, branch and email exists, in which
        /// case it only adds a model-level error and saves nothing.
        /// </summary>
        private void AddNewInstitute(tblinstitute institute)
        {
            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {
                // All three fields must match for a duplicate, so the same name with another
                // branch or email is accepted.
                if (lmsDB.tblinstitutes.Any(x => x.InstituteName == institute.InstituteName && x.InstituteBranch==institute.InstituteBranch && x.InstituteEmail == institute.InstituteEmail))
                {
                    ModelState.AddModelError("", institute.InstituteName + " is already existed.");
                    return;
                }
                institute.CreatedBy = User.Identity.Name;
                institute.EntryDate = DateTime.Now;
                lmsDB.tblinstitutes.Add(institute);
                lmsDB.SaveChanges();
                // Clearing ModelState after the save stops the helpers from echoing the posted
                // values back.
                ModelState.Clear();

                ViewBag.Message = "Record has been successfully save.";
            }
        }


        //StudentCreate Get call on page Loading---------------------------------
        [HttpGet]
        [Authorize]
        public ActionResult StudentCreate()
        {
            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {
                
                // Finds the caller's institute by CreatedBy; the query has no ordering, so if
                // several rows match, any one of them may be used.
                tblinstitute insinfo = lmsDB.tblinstitutes.Where(x => x.CreatedBy == User.Identity.Name).FirstOrDefault();
                if (insinfo == null)
                {
                    return RedirectToAction("CreateInstitute");
                }
                int InstituteIDNo= insinfo.InstituteID;
                List<tblstudent> studentlist = lmsDB.tblstudents.Where(x => x.InstituteID== InstituteIDNo).ToList();
                // TotalData holds the count of students in this institute, for the view.
                ViewData["TotalData"] = studentlist.Count();
                List<tblgrade> gradelist = lmsDB.tblgrades.ToList();
                // The Grade and Class select lists are built from every row in those tables, not
                // filtered by institute.
                ViewBag.Grade = new SelectList(gradelist.ToList(), "GradeId", "GradeName");

                List<tblclass> classlist = lmsDB.tblclasses.ToList();
                ViewBag.Class = new SelectList(classlist.ToList(), "ClassId", "ClassName");
                StudentVM studentVM = new StudentVM();
                // A blank student gives the form an empty entry model next to the list.
                studentVM.student = new tblstudent();
                studentVM.Studentlist = studentlist;
                studentVM.Gradelist = gradelist;
                studentVM.ClassList = classlist;
                return View(studentVM);
            }
        }



        //StudentCreate Post on Submit button---------------------------------
        [HttpPost]
        [ValidateAntiForgeryToken]
        [Authorize]
        public ActionResult StudentCreate(StudentVM studentVM)
        {
            
            // An invalid model skips the save, but the list is still rebuilt below so the page can
            // show the errors.
            if (ModelState.IsValid)
            {
                AddNewStudent(studentVM.student);
                              
            }
            // The institute lookup and list are redone after the save, so a student added in this
            // request appears in Studentlist and in TotalData.
            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {
                tblinstitute insinfo = lmsDB.tblinstitutes.Where(x => x.CreatedBy == User.Identity.Name).FirstOrDefault();
                if (insinfo == null)
                {
                    return RedirectToAction("CreateInstitute");
                }
                int InstituteIDNo = insinfo.InstituteID;
                List<tblstudent> studentlist = lmsDB.tblstudents.Where(x => x.InstituteID == InstituteIDNo).ToList();
                ViewData["TotalData"] = studentlist.Count();

                StudentVM studentListVM=new StudentVM();
                studentListVM.student = new tblstudent();
                studentListVM.Studentlist = studentlist;
                studentListVM.Gradelist = lmsDB.tblgrades.ToList();
                studentListVM.ClassList = lmsDB.tblclasses.ToList();
                ViewBag.Grade = new SelectList(studentListVM.Gradelist, "GradeId", "GradeName");
                ViewBag.Class = new SelectList(studentListVM.ClassList, "ClassId", "ClassName");

                // The page is returned directly rather than through a redirect. Uncleared
                // ModelState values from a failed save still feed the form helpers.
                return View(studentListVM);
            }
        }

        /// <summary>
        /// Fills the select lists, then saves the student under the caller's institute with a
        /// computed roll number and student number. It returns without saving if no institute is
        /// found or a duplicate exists.
        /// </summary>
        private void AddNewStudent(tblstudent studenttbl)
        {
            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {
                List<tblgrade> gradelist = lmsDB.tblgrades.ToList();
                ViewBag.Grade = new SelectList(gradelist.ToList(), "GradeId", "GradeName");

                List<tblclass> classlist = lmsDB.tblclasses.ToList();
                ViewBag.Class = new SelectList(classlist.ToList(), "ClassId", "ClassName");

                tblinstitute insinfo = lmsDB.tblinstitutes.Where(x => x.CreatedBy == User.Identity.Name).FirstOrDefault();
                if (insinfo == null)
                {
                    return;
                }
                int InstituteIDNo = insinfo.InstituteID;
                DateTime entrydate = DateTime.Now.Date;

                // A duplicate is a student in the same institute with the same name and class
                // whose EntryDate equals today's date at midnight.
                if (lmsDB.tblstudents.Where(x=>x.InstituteID==InstituteIDNo).Any(x => x.StudentName == studenttbl.StudentName && x.Class_Id==studenttbl.Class_Id && x.EntryDate==entrydate))
                {
                    ModelState.AddModelError("", studenttbl.StudentName + " is already existed.");
                    return;
                }

                // Max over a class with no students gives null, and null plus one stays null. For
                // example, roll numbers 1001 and 1002 give 1003, while an empty class gives null
                // and then the 1001 below.
                int? NextRollNo = lmsDB.tblstudents.Where(x => x.InstituteID == InstituteIDNo && x.Class_Id == studenttbl.Class_Id).Select(x => x.RollNo).Max() + 1;
                if (NextRollNo==null)
                {
                    NextRollNo = 1001;
                }
                else
                {
                    NextRollNo = lmsDB.tblstudents.Where(x => x.InstituteID == InstituteIDNo && x.Class_Id == studenttbl.Class_Id).Select(x => x.RollNo).Max() + 1;
                }

                //gt clsName and gradeName
                int? ClassNo = studenttbl.Class_Id;
                tblclass clsName = lmsDB.tblclasses.Where(x => x.ClassId == ClassNo).FirstOrDefault();

                int? Grade = studenttbl.Grade_Id;
                tblgrade gradeName = lmsDB.tblgrades.Where(x => x.GradeId == Grade).FirstOrDefault();

                //Create Student No
               
                string dist = insinfo.District;
                string year = DateTime.Now.Year.ToString();
                // Keeps the last two digits of the four-digit year.
                string yy = year.Substring(year.Length - 2, 2);
                // Parts are joined with hyphens. For example, a district D1, institute 7, class 3
                // and roll 1001 give the two-digit year followed by -D1-7-3-1001.
                string StudentNo = yy + "-" + dist + "-" + InstituteIDNo + "-" + ClassNo + "-" + NextRollNo ;


                // The server overwrites roll number, owner, institute, entry time, the
                // denormalised class and grade names, and student number, whatever was posted.
                studenttbl.RollNo = NextRollNo;
                studenttbl.CreatedBy = User.Identity.Name;
                studenttbl.InstituteID=InstituteIDNo;
                studenttbl.EntryDate=DateTime.Now;
                studenttbl.ClassName = clsName.ClassName;
                studenttbl.GradeName = gradeName.GradeName;
                studenttbl.StudentNo = StudentNo;

                lmsDB.tblstudents.Add(studenttbl);
                lmsDB.SaveChanges();
                ModelState.Clear();
            }
        }



        //Edit  Get call on page Loading---------------------------------
        [HttpGet]
        [Authorize]

        public ActionResult Edit(int? id)
        {
            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {
                // Only a student whose institute was created by the caller is found; any other id
                // gets 404.
                tblstudent student = lmsDB.tblstudents.Where(x => x.StudentID == id && lmsDB.tblinstitutes.Any(i => i.InstituteID == x.InstituteID && i.CreatedBy == User.Identity.Name)).FirstOrDefault();
                if (student == null)
                {
                    return HttpNotFound();
                }

                List<tblgrade> gradelist = lmsDB.tblgrades.ToList();
                ViewBag.Grade = new SelectList(gradelist.ToList(), "GradeId", "GradeName");

                List<tblclass> classlist = lmsDB.tblclasses.ToList();
                ViewBag.Class = new SelectList(classlist.ToList(), "ClassId", "ClassName");
              
                return View(student);
            }
        }


        //Edit Post on Submit button---------------------------------
        [HttpPost]
        [Authorize]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(tblstudent student, int id)
        {
            using (lmsdbEntities lmsDB = new lmsdbEntities())
            {

                // The select lists are filled up front so the view can use them on every path
                // through this action.
                List<tblgrade> gradelist = lmsDB.tblgrades.ToList();
                ViewBag.Grade = new SelectList(gradelist.ToList(), "GradeId", "GradeName");

                List<tblclass> classlist = lmsDB.tblclasses.ToList();
                ViewBag.Class = new SelectList(classlist.ToList(), "ClassId", "ClassName");
                //Confirm Rollno if class is changed

                //get class and grade name

                int? ClassNoEdit = student.Class_Id;
                tblclass clsNameEdit = lmsDB.tblclasses.Where(x => x.ClassId == ClassNoEdit).FirstOrDefault();

                int? GradeEdit = student.Grade_Id;
                tblgrade gradeNameEdit = lmsDB.tblgrades.Where(x => x.GradeId == GradeEdit).FirstOrDefault();

                tblinstitute insinfo = lmsDB.tblinstitutes.Where(x => x.CreatedBy == User.Identity.Name).FirstOrDefault();
                if (insinfo == null)
                {
                    return RedirectToAction("CreateInstitute");
                }
                int InstituteIDNo = insinfo.InstituteID;
                string dist = insinfo.District;
                string year = DateTime.Now.Year.ToString();
                string yy = year.Substring(year.Length - 2,2);

                // The stored row is loaded within the caller's institute, so an id from another
                // institute gets 404.
                tblstudent studenttbl = lmsDB.tblstudents.Where(x => x.StudentID == id && x.InstituteID == InstituteIDNo).FirstOrDefault();
                if (studenttbl == null)
                {
                    return HttpNotFound();
                }
                int? CurrentRollNo = studenttbl.RollNo;

                // The roll number changes only when the class changes; otherwise the stored one is
                // kept.
                if (studenttbl.Class_Id != student.Class_Id)
                {
                    tblstudent studentWithRollNo = lmsDB.tblstudents.Where(x => x.InstituteID == InstituteIDNo && x.Class_Id == student.Class_Id && x.RollNo==CurrentRollNo).FirstOrDefault();
                    // If the current roll number is free in the new class, the student takes the
                    // next number there, or 1001 if the class is empty.
                    if (studentWithRollNo==null)
                    {
                        int? NextRollNo = lmsDB.tblstudents.Where(x => x.InstituteID == InstituteIDNo && x.Class_Id == student.Class_Id).Select(x => x.RollNo).Max() + 1;
                        if (NextRollNo == null)
                        {
                            NextRollNo = 1001;
                        }
                        else
                        {
                            NextRollNo = lmsDB.tblstudents.Where(x => x.InstituteID == InstituteIDNo && x.Class_Id == student.Class_Id).Select(x => x.RollNo).Max() + 1;
                        }
                        CurrentRollNo=NextRollNo;
                    }
                    else
                    {
                        // The roll number is taken in the new class, which therefore has at least
                        // one student, so Max is not null here and the next number is used.
                        int? NextRollNo = lmsDB.tblstudents.Where(x => x.InstituteID == InstituteIDNo && x.Class_Id == student.Class_Id).Select(x => x.RollNo).Max() + 1;
                        CurrentRollNo = NextRollNo;
                    }
                }

                //Update Student NO
                string StudentNo = yy + "-" + dist + "-" + InstituteIDNo + "-" + ClassNoEdit + "-" + CurrentRollNo;
                student.RollNo = CurrentRollNo;
                student.StudentNo= StudentNo;

                //Confirm Rollno End
                student.ClassName = clsNameEdit.ClassName;
                student.GradeName = gradeNameEdit.GradeName;

                // LastEditDate stores only the date part, unlike EntryDate, which keeps the time.
                student.LastEditDate = DateTime.Now.Date;
                student.LastEdityBy= User.Identity.Name;

                // SetValues copies the posted entity's scalar values onto the tracked row, so
                // every posted field, including the computed ones above, replaces the stored
                // value.
                lmsDB.Entry(studenttbl).CurrentValues.SetValues(student);
                lmsDB.SaveChanges();
                ModelState.Clear();

                // After saving, the user returns to the student list page.
                return RedirectToAction("StudentCreate");
            }
        }



        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                using (lmsdbEntities ed = new lmsdbEntities())
                {
                    ed.Dispose();
                }
            }
            // Base disposal runs whether or not disposing is true.
            base.Dispose(disposing);
        }

    }

}
