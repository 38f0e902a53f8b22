/*
 * Builds the host, migrates the database and ensures configuration, then acts on command-line
 * switches before deciding whether to run the web host. --InitDB stops after setup, and --AddUser
 * creates a Supervisor user whose password is stored as an MD5 hex string, then stops. Without
 * either switch the host runs. CreateWebHostBuilder switches to Windows service hosting when
 * --Service is present, and always adds file logging and the Startup class.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace VALVINEX
{
    public class Program
    {
        static public int Main(string[] args)
        {
            var host = CreateWebHostBuilder(args).Build();
            var quit = false;
            using (var scope = host.Services.CreateScope())
            {
                var logger = scope.ServiceProvider.GetRequiredService<ILogger<Program>>();

                // Only the clone is masked, so parsing below still sees the real password. For
                // "--AddUser bob secret" the value two places after the switch becomes "***", and
                // the k + 2 bound keeps that index in range.
                var loggedArgs = (string[])args.Clone();
                for (int k = 0; k + 2 < loggedArgs.Length; ++k)
                {
                    if (loggedArgs[k] == "--AddUser")
                    {
                        loggedArgs[k + 2] = "***";
                    }
                }

                logger.LogInformation("Launching VALVINEX.exe. Args:" + string.Join(" ", loggedArgs));
                try
                {
                    var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                    // Migration and configuration run on every launch, including a normal service
                    // start, before any switch is handled.
                    context.Database.Migrate();

                    var startupService = scope.ServiceProvider.GetRequiredService<IStartupService>();
                    startupService.EnsureConfiguration();

                    // Switches are handled left to right, and anything unrecognised, such as
                    // --Service, passes through untouched.
                    for (int i = 0; i < args.Length; ++i)
                    {
                        string arg = args[i];
                        switch (arg)
                        {
                            case "--InitDB":
                                // Setting quit skips host.Run once the scope is disposed, so the
                                // process ends with exit code 0 after setup.
                                quit = true;
                                break;

                            case "--AddUser":
                                {
                                    // The switch needs two following values. With args "--AddUser
                                    // bob", i is 0 and Length is 2, so 2 < 3 and the process exits
                                    // with code 1.
                                    if (args.Length < (i + 3))
                                    {
                                        string message = "Usage: VALVINEX --AddUser UserName Password";

                                        Console.WriteLine(message);

                                        logger.LogError(message);

                                        return 1;
                                    }

                                    var userManager = scope.ServiceProvider.GetRequiredService<IUserService>();

                                    // The call blocks on .Result. The role name must match
                                    // "Supervisor" exactly, otherwise the process exits with code
                                    // 2.
                                    var role = userManager.GetRoles().Result.FirstOrDefault(r => r.Name == "Supervisor");
                                    if (role == null)
                                    {
                                        string message = "Can't find role Supervisor.";

                                        Console.Write(message);

                                        logger.LogError(message);

                                        return 2;
                                    }

                                    // The pre-increments consume both values, so the loop does not
                                    // treat them as switches.
                                    string userName = args[++i];
                                    string password = args[++i];

                                    using (var md5Hash = MD5.Create())
                                    {
                                        // The password is encoded as ASCII, so non-ASCII
                                        // characters become '?' before hashing. The 16 hash bytes
                                        // are written as two lowercase hex digits each, giving 32
                                        // characters.
                                        var data = md5Hash.ComputeHash(Encoding.ASCII.GetBytes(password));
                                        var sBuilder = new StringBuilder();
                                        for (var j = 0; j < data.Length; j++)
                                        {
                                            sBuilder.Append(data[j].ToString("x2"));
                                        }
                                        password = sBuilder.ToString();
                                    }

                                    UserData newUser = new UserData()
                                    {
                                        Email = userName,
                                        FullName = userName,
                                        Password = password,
                                        RoleId = role.Id
                                    };

                                    // If the user already exists, nothing is created, but the
                                    // process still quits with code 0. The user name is used as
                                    // both Email and FullName.
                                    if (!userManager.IsUserExist(userName))
                                    {
                                        _ = userManager.CreateUser(newUser).Result;
                                    }
                                }
                                quit = true;
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    // The error is logged and then rethrown, so a setup failure ends the process
                    // with an exception rather than a return code.
                    logger.LogError(e, "An error occured during launching");
                    throw;
                }
            }

            if (!quit)
            {
                host.Run();
            }
            return 0;
        }

        public static IHostBuilder CreateWebHostBuilder(string[] args)
        {
            // --Service may appear anywhere in args.
            bool isService = false;

            foreach (string arg in args)
            {
                if (arg == "--Service")
                {
                    isService = true;
                    break;
                }
            }

            IHostBuilder builder = Host.CreateDefaultBuilder(args);

            if (isService)
            {
                // In service mode, the content root is the executable's folder, so file lookups do
                // not depend on the working directory. Kestrel options are bound from the
                // "Kestrel" section only in this mode.
                builder = builder.UseWindowsService()
                    .UseContentRoot(AppContext.BaseDirectory)
                    .ConfigureServices((context, services) =>
                    {
                        services.Configure<KestrelServerOptions>(context.Configuration.GetSection("Kestrel"));
                    });
            }

            return builder.ConfigureLogging((hostingContext, logging) =>
            {
                var section = hostingContext.Configuration.GetSection("Logging");
                // File logging is configured from the same "Logging" section in both modes.
                logging.AddFile(section);
            })
            .ConfigureWebHostDefaults(webBuilder => {
                webBuilder.UseStartup<Startup>();
            });
        }
    }

    static public class ServerVersion
    {
        public static System.Version CompatibilityVersion = new System.Version(2, 2, 0, 0);
    }

}
