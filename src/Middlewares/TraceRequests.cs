/*
 * Middleware that writes each request's local path to Trace under the category RequestedUrl, once
 * later components have finished.
 */
using Microsoft.Owin;
using System.Diagnostics;
using System.Threading.Tasks;

namespace DemosAPI.Middlewares
{
    public class TraceRequests : OwinMiddleware
    {
        public TraceRequests(OwinMiddleware next) : base(next) { }

        public override async Task Invoke(IOwinContext context)
        {
            await Next.Invoke(context);
            Trace.WriteLine(context.Request.Uri.LocalPath, "RequestedUrl");
        }
    }
}
