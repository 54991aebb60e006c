// Stand-in for the OWIN (Katana) packages, which are not served here; hosts on HttpListener.
using Microsoft.Owin;
using Microsoft.Owin.StaticFiles;
using Owin;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace Owin
{
    public interface IAppBuilder
    {
        void Use(Type middleware, params object[] args);
    }

    public static class AppBuilderExtensions
    {
        public static void Use<T>(this IAppBuilder application, params object[] args) => application.Use(typeof(T), args);

        public static void UseStaticFiles(this IAppBuilder application, StaticFileOptions options) => application.Use<StaticFileMiddleware>(options);

        public static void UseWebApi(this IAppBuilder application, HttpConfiguration configuration) => application.Use<WebApiMiddleware>(new HttpMessageInvoker(new HttpServer(configuration)));
    }

    class WebApiMiddleware : OwinMiddleware
    {
        private readonly HttpMessageInvoker server;

        public WebApiMiddleware(OwinMiddleware next, HttpMessageInvoker server) : base(next) { this.server = server; }

        /// <summary>
        /// Only the status code and content type are copied back here, while Katana's Web API
        /// adapter also copies the other response headers.
        /// </summary>
        public async override Task Invoke(IOwinContext context)
        {
            var response = await server.SendAsync(context.Request, default);
            context.Response.StatusCode = (int)response.StatusCode;
            context.Response.ContentType = response.Content?.Headers.ContentType?.ToString();
            await (response.Content?.CopyToAsync(context.Response.OutputStream) ?? Task.CompletedTask);
        }
    }
}

namespace Microsoft.Owin
{
    public abstract class OwinMiddleware
    {
        protected OwinMiddleware(OwinMiddleware next) { Next = next; }
        protected OwinMiddleware Next { get; }
        public abstract Task Invoke(IOwinContext context);
    }

    public interface IOwinContext
    {
        OwinRequest Request { get; }
        HttpListenerResponse Response { get; }
    }

    public class OwinContext : IOwinContext
    {
        public OwinRequest Request { get; set; }
        public HttpListenerResponse Response { get; set; }
    }

    public class OwinRequest : HttpRequestMessage
    {
        public OwinRequest(HttpListenerRequest listener) : base(new HttpMethod(listener.HttpMethod), listener.Url)
        {
            Content = new StreamContent(listener.InputStream);
            foreach (var name in listener.Headers.AllKeys)
            {
                if (!Headers.TryAddWithoutValidation(name, listener.Headers[name]))
                    Content.Headers.TryAddWithoutValidation(name, listener.Headers[name]);
            }
        }

        public Uri Uri => RequestUri;
    }

    public struct PathString
    {
        public static readonly PathString Empty;
    }
}

namespace Microsoft.Owin.FileSystems
{
    public class PhysicalFileSystem
    {
        public PhysicalFileSystem(string root) { Root = root; }
        public string Root { get; }
    }
}

namespace Microsoft.Owin.StaticFiles
{
    public class StaticFileOptions
    {
        public PathString RequestPath { get; set; }
        public FileSystems.PhysicalFileSystem FileSystem { get; set; }
    }

    class StaticFileMiddleware : OwinMiddleware
    {
        private readonly StaticFileOptions options;

        public StaticFileMiddleware(OwinMiddleware next, StaticFileOptions options) : base(next) { this.options = options; }

        /// <summary>
        /// Unlike Katana's static file middleware, which serves only GET and HEAD requests under
        /// RequestPath, this stub ignores both RequestPath and the method and serves any file found
        /// at the root joined with the request path.
        /// </summary>
        public override Task Invoke(IOwinContext context)
        {
            var path = options.FileSystem.Root + context.Request.Uri.LocalPath;
            if (!File.Exists(path))
                return Next.Invoke(context);
            context.Response.ContentType = System.Web.MimeMapping.GetMimeMapping(path);
            return new MemoryStream(File.ReadAllBytes(path)).CopyToAsync(context.Response.OutputStream);
        }
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url) where TStartup : new()
        {
            var application = new AppBuilder();
            typeof(TStartup).GetMethod("Configuration").Invoke(new TStartup(), new object[] { application });
            var pipeline = application.Build(null);
            var listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    _ = pipeline.Invoke(new OwinContext { Request = new OwinRequest(context.Request), Response = context.Response })
                        .ContinueWith(task => context.Response.Close());
                }
            });
            return listener;
        }
    }

    class AppBuilder : IAppBuilder
    {
        public Func<OwinMiddleware, OwinMiddleware> Build = next => next;

        public void Use(Type middleware, params object[] args)
        {
            var before = Build;
            Build = next => before((OwinMiddleware)Activator.CreateInstance(middleware, args.Prepend(next).ToArray()));
        }
    }
}
