/*
 * Entity Framework Core context over PostgreSQL with one set per table; each instance reads the
 * lmsdbEntities connection string from the application config, and a missing entry throws on first
 * use.
 */
using Microsoft.EntityFrameworkCore;
using System.Configuration;

namespace LMSWebApplication.Models.DB
{
    public class lmsdbEntities : DbContext
    {
        public DbSet<tblinstitute> tblinstitutes { get; set; }
        public DbSet<tblstudent> tblstudents { get; set; }
        public DbSet<tblgrade> tblgrades { get; set; }
        public DbSet<tblclass> tblclasses { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseNpgsql(ConfigurationManager.ConnectionStrings["lmsdbEntities"].ConnectionString);
        }
    }
}
