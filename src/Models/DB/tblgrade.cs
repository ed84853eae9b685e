/*
 * Row of the grade table: integer key and a name.
 */
using System.ComponentModel.DataAnnotations;

namespace LMSWebApplication.Models.DB
{
    public class tblgrade
    {
        [Key]
        public int GradeId { get; set; }
        public string GradeName { get; set; }
    }
}
