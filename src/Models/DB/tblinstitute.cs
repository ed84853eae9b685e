/*
 * Row of the institute table, keyed by InstituteID; the nullable EntryDate lets a row exist
 * without a recorded entry time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LMSWebApplication.Models.DB
{
    public class tblinstitute
    {
        [Key]
        public int InstituteID { get; set; }
        public string InstituteName { get; set; }
        public string InstituteBranch { get; set; }
        public string InstituteEmail { get; set; }
        public string District { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? EntryDate { get; set; }
    }
}
