/*
 * Carries one student for a form, together with the student, grade and class lists a page shows.
 */
using LMSWebApplication.Models.DB;
using System.Collections.Generic;

namespace LMSWebApplication.ViewModels.Institute
{
    public class StudentVM
    {
        public tblstudent student { get; set; }
        public List<tblstudent> Studentlist { get; set; }
        public List<tblgrade> Gradelist { get; set; }
        public List<tblclass> ClassList { get; set; }
    }
}
