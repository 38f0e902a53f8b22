/*
 * Sets up the web host. It registers MVC with custom binding and validation, OData querying,
 * Swagger docs, JWT bearer authentication, authorization policies tied to licensed modules, one of
 * two database backends, and the application services. It then builds the request pipeline.
 * Settings are read into named JWT options only when those options are built, and a
 * settings-service callback can clear them so the next request rebuilds them.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi.Models;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Services;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Tordadex.ValvinexPackagerHub.LicenseChecking;
using VALVINEX.ExportToExcel;
using VALVINEX.Services;
using VALVINEX.Utils;

namespace VALVINEX
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers(options =>
            {
                // Inserting at index 0 makes this binder provider be asked before the built-in
                // ones.
                options.ModelBinderProviders.Insert(0, new ActionBinderProvider());
                // Each existing validator provider is replaced in place by a wrapper around
                // itself, so the count and order stay the same.
                for (int i = 0; i < options.ModelValidatorProviders.Count; i++)
                {
                    options.ModelValidatorProviders[i] = new ActionValidatorProvider(options.ModelValidatorProviders[i]);
                }
                // Marking ODataQueryOptions as a special binding source stops MVC from trying to
                // bind it from the body or query string, so OData can supply it.
                options.ModelMetadataDetailsProviders.Add(new BindingSourceMetadataProvider(typeof(ODataQueryOptions), BindingSource.Special));
            }).AddNewtonsoftJson();
            services.AddOData();

            services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new OpenApiInfo { Title = "VALVINEX public API", Version = "v1" });
                c.OperationFilter<SwaggerODataFilter>();
                c.OperationFilter<ApplySwaggerSummaryAttributes>();
                c.OperationFilter<ApplySwaggerDescriptionAttributes>();
                c.DocumentFilter<PublicApiSwaggerFilter>();
            });

            services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer();
            // The named-options callback runs when the options are first needed and again after
            // the cache entry is removed. It reads the secret, issuer and audience from the
            // configuration as it is at that moment.
            services.AddOptions<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme).Configure(options =>
            {
                options.SaveToken = true;
                options.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Configuration["Authentication:Secret"])),
                    ValidIssuer = Configuration["Authentication:Issuer"],
                    ValidAudience = Configuration["Authentication:Audience"]
                };
            });
            services.AddAuthorization(options =>
            {
                // Each policy name maps to one licensed module flag. The singleton LicenseHandler
                // below decides whether a LicenseRequirement is met.
                options.AddPolicy("OrderModule", p => p.Requirements.Add(new LicenseRequirement(ModuleFlags_PPHub.ApplicationMonitor)));
                options.AddPolicy("PackageModule", p => p.Requirements.Add(new LicenseRequirement(ModuleFlags_PPHub.PackageCompliance)));
            });
            services.AddSingleton<Microsoft.AspNetCore.Authorization.IAuthorizationHandler, LicenseHandler>();

            // The match is exact and case-sensitive. Any other value, including a missing one,
            // selects the Sqlite context.
            if (Configuration["ApplicationData:DatabaseType"] == "PostgreSQL")
                services.AddDbContext<AppDbContext, NpgsqlAppDbContext>(o => o.UseNpgsql(Configuration.GetConnectionString("PostgreSQL")));
            else
                services.AddDbContext<AppDbContext, SqliteAppDbContext>(o => o.UseSqlite(Configuration.GetConnectionString("Sqlite")));

            services.AddSingleton<ILicenseService, LicenseService>();
            services.AddSingleton<ITaskQueue, TaskQueue>();
            services.AddHostedService<QueueService>();
            services.Configure<LicenseCheckServiceSettings>(Configuration.GetSection("LicenseCheckServiceSettings"));
            services.AddHostedService<LicenseCheckService>();
            // The callback reloads the configuration root, if it is one, and then removes the
            // cached JWT options. Without that removal, tokens would still be checked against the
            // old secret.
            services.AddSingleton<IAppSettingsService>(sp => new AppSettingsService(sp.GetRequiredService<IWebHostEnvironment>(), () =>
            {
                (Configuration as IConfigurationRoot)?.Reload();
                sp.GetRequiredService<IOptionsMonitorCache<JwtBearerOptions>>().TryRemove(JwtBearerDefaults.AuthenticationScheme);
            }));
            services.AddSingleton<IEmailTemplatesService, EmailTemplatesService>();
            services.AddSingleton<IEngineersReportGenerator, EngineersReportGenerator>();

            // The services from here down are scoped, so each request gets its own instances.
            services.AddScoped<IStartupService, StartupService>();
            services.AddScoped<IUserService, UserService>();
            services.AddHttpContextAccessor();
            services.AddScoped<ISystemSettingsService, SystemSettingsService>();
            services.AddScoped<EmailSender>();
            services.AddScoped<ICompanyService, CompanyService>();
            services.AddScoped<IProjectService, ProjectService>();
            services.AddScoped<IProjectDocumentService, ProjectDocumentService>();
            services.AddScoped<IStorageService, StorageService>();
            services.AddScoped<IWorkflowService, WorkflowService>();
            services.AddScoped<INotificationService, NotificationService>();
            services.AddScoped<ISlaTrackerService, SlaTrackerService>();
            services.AddScoped<IKpiTrackerService, KpiTrackerService>();
            services.AddScoped<IDashboardService, DashboardService>();
            services.AddScoped<IExportService, ExportService>();
            services.AddScoped<IPackageService, PackageService>();
            services.AddScoped<IDeliveryService, DeliveryService>();
            services.AddScoped<IOrderService, OrderService>();
            services.AddScoped<IHistoryService, HistoryService>();
            services.AddScoped<IFileService, FileService>();
            services.AddScoped<BusinessRuleActionRunner>();
            services.AddScoped<IBusinessRuleService, BusinessRuleService>();
            services.AddScoped<IBulkEditService, BulkEditService>();
            services.AddScoped<ISearchService, SearchService>();
            services.AddScoped<PublicApiService>();
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // The exception handler is registered first so it catches failures from every
            // middleware after it. Development uses a separate error route.
            app.UseExceptionHandler(env.IsDevelopment() ? "/error-development" : "/error");
            app.UseSwagger();
            app.UseSwaggerUI(c => c.SwaggerEndpoint("/swagger/v1/swagger.json", "VALVINEX public API v1"));
            // Routing must come before authentication and authorization so the chosen endpoint's
            // policy metadata is known. Authentication must run before authorization so the user
            // is set.
            app.UseRouting();
            app.UseAuthentication();
            app.UseAuthorization();
            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
                endpoints.EnableDependencyInjection();
                // OData select, filter, orderby and count are enabled for all routes, and $top is
                // limited to 1000.
                endpoints.Select().Filter().OrderBy().Count().MaxTop(1000);
            });
        }
    }
}
