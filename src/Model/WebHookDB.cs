/*
 * Entity Framework Core context that exposes one table for each stored type: messages, logs,
 * assests and the four applet rows. Its options come in through the constructor, and Program
 * supplies them with a SQLite connection.
 */
using Microsoft.EntityFrameworkCore;

namespace webHookApi.Model
{
    public class WebHookDB : DbContext
    {
        public WebHookDB(DbContextOptions<WebHookDB> options) : base(options)
        {
        }
        public DbSet<UserData> UserData { get; set; }
        public DbSet<Log> Logs { get; set; }
        public DbSet<Assest> assests { get; set; }
        public DbSet<DataFirstApp> dataFirstApps { get; set; }
        public DbSet<DataSecond> dataSeconds { get; set; }
        public DbSet<DataThird> dataThirds { get; set; }
        public DbSet<Datafourt> datafourts { get; set; }
    }
}
