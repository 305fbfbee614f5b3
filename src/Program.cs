/*
 * Starts the web API. It registers WebHookDB on SQLite using the WebHookDB connection string, then
 * adds a CORS policy and the controllers. Before serving requests, it creates the database schema
 * if none exists yet.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using webHookApi.Model;

namespace webHookApi
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddDbContext<WebHookDB>(options => options.UseSqlite(builder.Configuration.GetConnectionString("WebHookDB")));
            builder.Services.AddCors(options => options.AddPolicy("MyPolicy", policy => policy.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader()));
            builder.Services.AddControllers();
            var app = builder.Build();
            using (var scope = app.Services.CreateScope())
            {
                // The context is scoped, so it needs a scope here; EnsureCreated builds tables
                // only for a new database and leaves an existing file's schema unchanged.
                scope.ServiceProvider.GetRequiredService<WebHookDB>().Database.EnsureCreated();
            }
            app.UseCors();
            app.MapControllers();
            app.Run();
        }
    }
}
