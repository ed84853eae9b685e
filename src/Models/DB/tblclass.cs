/*
 * Row of the class table: integer key and a name.
 */
using System.ComponentModel.DataAnnotations;

namespace LMSWebApplication.Models.DB
{
    public class tblclass
    {
        [Key]
        public int ClassId { get; set; }
        public string ClassName { get; set; }
    }
}
