/*
 * Builds the OWIN pipeline: request tracing, static files from two directories above the working
 * directory, then Web API.
 */
using DemosAPI.Middlewares;
using Microsoft.Owin;
using Microsoft.Owin.FileSystems;
using Microsoft.Owin.StaticFiles;
using Owin;
using System.Web.Http;

namespace DemosAPI
{
    public class StartUp
    {
        public void Configuration(IAppBuilder application)
        {
            var config = new HttpConfiguration();

            // The action is part of the URL, so a call names the method, for example
            // api/Cars/GetAll; id may be left out.
            config.Routes.MapHttpRoute(
                name: "ActionApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional });

            // Order matters: tracing wraps everything after it, and a request served as a static
            // file never reaches Web API.
            application.Use<TraceRequests>();
            application.UseStaticFiles(new StaticFileOptions
            {
                RequestPath = PathString.Empty,
                FileSystem = new PhysicalFileSystem(@"../../")
            });

            application.UseWebApi(config);
        }
    }
}
