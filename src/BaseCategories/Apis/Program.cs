/*
 * Entry point that builds a generic host, sets up its web host through Startup, and runs it.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using GALREVAN.Framework.ApiUtils;

namespace GALREVAN.BaseService.BaseCategories.Apis
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Run blocks until the host shuts down.
            CreateHostBuilder(args).Build().Run();
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.UseStartup<Startup>();
                });
    }
}
