/*
 * Configures the Kestrel web host that serves the API, the Swagger documentation and the
 * single-page front end from the dist folder. ConfigureServices registers controllers, versioning,
 * Swagger, CORS and SPA static files. Configure then builds the request pipeline in this order:
 * versioning, Swagger, exception handling, CORS plus a header-preserving middleware, routing,
 * authorization, endpoints, and finally SPA files with the SPA fallback. Once the server has
 * started, it opens a browser at the bound port on localhost.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SpaServices.StaticFiles;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Swashbuckle.AspNetCore.Swagger;
using Swashbuckle.AspNetCore.SwaggerGen;
using Microsoft.AspNetCore.Mvc.Versioning;
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Pelteria.Util;
using Microsoft.OpenApi.Models;
using System.Text.Json.Serialization;
using Pelteria.NetCore.KestrelApi;

namespace Pelteria.NetCore.KestrelApi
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
            services.AddControllers()
                .AddJsonOptions(opt =>
                {
                    opt.JsonSerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
                    // A null naming policy keeps C# property names as declared, so a property
                    // named Value is written to JSON as "Value" rather than "value".
                    opt.JsonSerializerOptions.PropertyNamingPolicy = null;
                });
            // Requests that name no API version are treated as the default version instead of
            // being rejected.
            services.AddApiVersioning(o => o.AssumeDefaultVersionWhenUnspecified = true);
            services.AddSwaggerGen(c => c.SwaggerDoc("v1", new OpenApiInfo { Title = "Pelteria API", Version = "v1" }));
            services.AddCors();
            services.AddSpaStaticFiles(c => c.RootPath = "dist");
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, IHostApplicationLifetime hostApplicationLifetime)
        {
            app.UseApiVersioning();

            // Enable middleware to serve generated Swagger as a JSON endpoint.
            app.UseSwagger();

            // Enable middleware to serve swagger-ui (HTML, JS, CSS, etc.), specifying the Swagger JSON endpoint.
            app.UseSwaggerUI(c =>
            {
                c.SwaggerEndpoint("/swagger/v1/swagger.json", "My API V1");
            });

            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Home/Error");
                app.UseHsts();
            }

            // Only these two origins may make cross-origin calls; the second is the development
            // server that the SPA proxy below forwards to.
            app.UseCors(option => { option.WithOrigins("http://dist", "http://localhost:8080").AllowAnyMethod().AllowAnyHeader(); });
            // Must come after UseCors, because it only captures access-control headers that are
            // already on the response when its turn in the pipeline comes.
            MaintainCorsHeadersOnError(app);

            app.UseRouting();

            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });

            app.ApplicationServices.GetService<AnalysisController>();

            // Runs after the server has bound its addresses, so the address list read below is
            // filled in.
            hostApplicationLifetime.ApplicationStarted.Register(() =>
            {
                // Takes the first bound address; FirstOrDefault yields null if there is none, and
                // the Uri constructor throws on null.
                Uri serverUri = new Uri(app.ServerFeatures.Get<IServerAddressesFeature>().Addresses.FirstOrDefault());
                string url = $"{serverUri.Scheme}://localhost:{serverUri.Port}";

                SystemUtil.OpenBrowser(url);
                Console.WriteLine(url);
            });

            // Last in the pipeline, so requests that no endpoint handled fall through to the SPA
            // static files and then to the SPA index page.
            app.UseSpaStaticFiles();
            app.UseSpa(builder =>
            {
                builder.Options.SourcePath = "dist";

                if (env.IsDevelopment())
                {
                    // In development, requests that reach the SPA go to the front-end dev server
                    // on port 8080 instead of the built files.
                    builder.UseProxyToSpaDevelopmentServer("http://localhost:8080");
                }
            });

        }

        /// <summary>
        /// Snapshots every header whose name starts with access-control-, matched
        /// case-insensitively, as the request reaches this middleware. Just before the response
        /// starts, it re-adds any of those headers that the response no longer has, so error
        /// responses produced further down the pipeline still carry the CORS headers.
        /// </summary>
        public IApplicationBuilder MaintainCorsHeadersOnError(IApplicationBuilder builder)
        {
            return builder.Use(async (HttpContext httpContext, Func<Task> next) =>
            {
                var corsHeaders = new HeaderDictionary();
                foreach (var header in httpContext.Response.Headers)
                {
                    if (header.Key.StartsWith("access-control-", StringComparison.InvariantCultureIgnoreCase))
                    {
                        corsHeaders[header.Key] = header.Value;
                    }
                }

                // Deferred to OnStarting so the restore happens after later middleware has changed
                // the response, right before the headers go out.
                httpContext.Response.OnStarting(
                    state =>
                    {
                        var headers = ((HttpContext)state).Response.Headers;
                        foreach (var corsHeader in corsHeaders)
                        {
                            // Skips names already present, so a header set later in the pipeline
                            // keeps its value rather than being overwritten by the snapshot.
                            if (!headers.ContainsKey(corsHeader.Key))
                            {
                                headers.Add(corsHeader.Key, corsHeader.Value);
                            }
                        }

                        return Task.CompletedTask;
                    },
                    httpContext);

                await next();
            });
        }
    }
}
