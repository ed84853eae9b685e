/*
 * Row of the student table. It keeps class and grade both as names and as nullable ids, and it
 * refers to its institute only by InstituteID, with no navigation property. It also records who
 * created and last edited the row, and when.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LMSWebApplication.Models.DB
{
    public class tblstudent
    {
        [Key]
        public int StudentID { get; set; }
        public string StudentName { get; set; }
        public string ClassName { get; set; }
        public string GradeName { get; set; }
        public string StudentNo { get; set; }
        public string CreatedBy { get; set; }
        public string LastEdityBy { get; set; }
        public int? InstituteID { get; set; }
        public int? Class_Id { get; set; }
        public int? Grade_Id { get; set; }
        public int? RollNo { get; set; }
        public DateTime? EntryDate { get; set; }
        public DateTime? LastEditDate { get; set; }
    }
}
