/*
 * Starts the demo API once on a local port and checks it over real HTTP: listing, filtered paging,
 * inserting and updating cars, serving a static file and tracing requests. Every test goes through
 * one running server, so cars inserted by one test stay visible to the others.
 */
using Microsoft.Owin.Hosting;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace DemosAPI.Tests
{
    public class CarsTests
    {
        private readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://localhost:8124/") };

        static CarsTests() => WebApp.Start<StartUp>("http://localhost:8124");

        private Task<HttpResponseMessage> Post(string path, string json) => client.PostAsync(path, new StringContent(json, null, "application/json"));

        [Fact]
        public async Task GetAll()
        {
            Assert.Contains("\"Reno\"", await client.GetStringAsync("api/cars/getall"));
        }

        [Fact]
        public async Task GetFiltersAndPages()
        {
            var page = await client.GetStringAsync("api/cars/get?filter=O&page=2&pageSize=2");
            // Filter O keeps items where any string property contains an O, ignoring case. Page 2
            // of size 2 skips two matches and takes Ford and Toyota, while Total counts all five
            // matches before paging.
            Assert.Matches("^{\"Data\":\\[{[^}]*\"Ford\"[^}]*},{[^}]*\"Toyota\"[^}]*}\\],\"Total\":5}$", page);
        }

        [Fact]
        public async Task Insert()
        {
            await Post("api/cars/insert", "{\"Model\":\"Panda\"}");
            Assert.Contains("\"Panda\"", await client.GetStringAsync("api/cars/getall"));
        }

        [Fact]
        public async Task UpdateById()
        {
            // The object is left unclosed so the same Id can start both the insert body and the
            // update objects.
            var id = "{\"Id\":\"" + Guid.NewGuid() + "\"";
            await Post("api/cars/insert", id + "}");
            await Post("api/cars/update", "[" + id + ",\"Model\":\"Multipla\"}]");
            // The second car's fresh Guid was never inserted, so this batch is expected to fail
            // with 404.
            Assert.Equal(404, (int)(await Post("api/cars/update", "[" + id + "},{\"Id\":\"" + Guid.NewGuid() + "\"}]")).StatusCode);
            Assert.Contains("\"Multipla\"", await client.GetStringAsync("api/cars/getall"));
        }

        [Fact]
        public async Task ServesStaticFiles()
        {
            File.WriteAllText("../../static.txt", "static");
            Assert.Equal("static", await client.GetStringAsync("static.txt"));
        }

        [Fact]
        public async Task TracesRequests()
        {
            var trace = new StringWriter();
            Trace.Listeners.Add(new TextWriterTraceListener(trace));
            await client.GetStringAsync("api/cars/getall");
            Assert.Contains("RequestedUrl: /api/cars/getall", trace.ToString());
        }
    }
}
