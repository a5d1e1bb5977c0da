/*
 * Wires the category API together: MVC controllers, API versioning, a Swagger document, a
 * SQLite-backed BaseCategoryDbContext, the scoped category service, and SignalR with a hub and a
 * broadcaster for BaseCategory. At startup, Configure first ensures that the database exists. It
 * then builds the request pipeline, adding Swagger only in Development, and maps both the
 * controllers and the hub.
 */
using GALREVAN.Framework.ApiUtils;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.OpenApi.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using GALREVAN.BaseService.NewApis.SignalRHubs;
using GALREVAN.Framework.SignalRUtils;
using GALREVAN.BaseCategoryService.Business;
using GALREVAN.BaseService.Entities;
using GALREVAN.Framework.Logging;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.BaseService.BaseCategories.Apis
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers();
            services.AddApiVersioning();
            services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new OpenApiInfo { Title = "GALREVAN.BaseService.BaseCategories.Apis", Version = "v1" });
            });
            // The connection string is read from the "BaseCategory" entry under ConnectionStrings
            // in configuration.
            services.AddDbContext<BaseCategoryDbContext>(o => o.UseSqlite(Configuration.GetConnectionString("BaseCategory")));
            services.AddScoped<IBaseCategoryService, GALREVAN.BaseCategoryService.Business.BaseCategoryService>();
            services.AddSingleton<ILoggingService, LoggingService>();
            services.AddSignalR();
            services.AddSingleton<IUserConnectionManager, UserConnectionManager>();
            // The broadcaster is a singleton, and it receives IHubContext from AddSignalR and the
            // same IUserConnectionManager instance that the hub uses.
            services.AddSingleton<IBoastcaster<BaseCategory>, BaseCategoryBoastcaster>();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // BaseCategoryDbContext is registered as scoped, so a temporary scope is needed to
            // resolve it outside a request, and disposing the scope disposes the context.
            using (var scope = app.ApplicationServices.CreateScope())
            {
                // EnsureCreated creates the database and schema only if the database does not
                // exist, and it applies no migrations.
                scope.ServiceProvider.GetRequiredService<BaseCategoryDbContext>().Database.EnsureCreated();
            }

            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
                app.UseSwagger();
                app.UseSwaggerUI(c => c.SwaggerEndpoint("/swagger/v1/swagger.json", "GALREVAN.BaseService.BaseCategories.Apis v1"));
            }

            app.UseHttpsRedirection();

            app.UseRouting();

            // UseAuthorization must come after UseRouting and before UseEndpoints so that it can
            // see the endpoint that was selected.
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
                // With HubName set to "baseCategory", the hub is served at "/hubs/baseCategory".
                endpoints.MapHub<BaseCategoryHub>($"/hubs/{BaseCategoryHub.HubName}");
            });
        }
    }
}
