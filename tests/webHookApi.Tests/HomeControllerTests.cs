/*
 * Integration tests that boot the whole app in memory with WebApplicationFactory and call its
 * endpoints over HTTP. Each test gets its own temporary SQLite file, so ids start fresh and no
 * data is shared between tests. Responses are often compared as raw strings, so key names, key
 * order and ids must match exactly.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using webHookApi.Model;
using Xunit;

namespace webHookApi.Tests
{
    public class HomeControllerTests
    {
        /// <summary>
        /// A GUID-named file gives each factory an empty database that Program's EnsureCreated
        /// builds; nothing here deletes the file afterwards.
        /// </summary>
        private static WebApplicationFactory<Program> NewFactory()
        {
            string dbFile = Path.Combine(Path.GetTempPath(), "webhook-test-" + Guid.NewGuid() + ".db");
            return new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
                builder.UseSetting("ConnectionStrings:WebHookDB", "Data Source=" + dbFile));
        }

        /// <summary>
        /// Throws on any non-success status, so a failed insert stops the test here.
        /// </summary>
        private static async Task Post(HttpClient client, string url, string json)
        {
            var response = await client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        private static async Task<JsonElement> Get(HttpClient client, string url)
        {
            return JsonDocument.Parse(await client.GetStringAsync(url)).RootElement;
        }

        [Fact]
        public async Task InsertData_ThenGetData_ListsTheMessage()
        {
            using var factory = NewFactory();
            var client = factory.CreateClient();

            var post = await client.PostAsJsonAsync("api/Home/InsertData", new { fromAddress = "a@b.c", bodyPlain = "hello" });
            // The sender address comes back as a JSON string, hence the escaped quotes.
            Assert.Equal("\"a@b.c\"", await post.Content.ReadAsStringAsync());

            // Assert.Single fails unless the one insert produced exactly one listed message.
            var message = Assert.Single((await Get(client, "api/Home/GetData")).EnumerateArray());
            Assert.Equal("a@b.c", message.GetProperty("fromAddress").GetString());
            Assert.Equal("hello", message.GetProperty("dataMessage").GetString());
            // The pattern is the same zero-padded year/month/day hour:minute shape that
            // Utilti.ToPersian builds.
            Assert.Matches(@"^\d{4}/\d{2}/\d{2} \d{2}:\d{2}$", message.GetProperty("date").GetString());
        }

        /// <summary>
        /// Every case starts on an empty database, yet the expected id is 1, 2, 3 or 4 depending on
        /// the endpoint, the same ids GetAllApp shows for data1 to data4.
        /// </summary>
        [Theory]
        [InlineData("InserDataFirstApp", "{\"text\":\"t1\"}", "GetDataFirstApp", "[{\"id\":1,\"text\":\"t1\"}]")]
        [InlineData("InserDatasecondApp", "{\"text\":\"t2\",\"number\":5}", "GetDatasecondApp", "[{\"id\":2,\"text\":\"t2\",\"number\":5}]")]
        [InlineData("InserDataThirdApp", "{\"number\":3}", "GetDataThirdApp", "[{\"id\":3,\"number\":3}]")]
        [InlineData("InsertDatafourthApp", "{\"number\":4}", "GetDatafourthApp", "[{\"id\":4,\"number\":4}]")]
        public async Task InsertApplet_ThenGetApplet_GivesItsValue(string insert, string json, string get, string expected)
        {
            using var factory = NewFactory();
            var client = factory.CreateClient();

            await Post(client, "api/Home/" + insert, json);

            // The body must be a one-element array with exactly these keys, in this order.
            Assert.Equal(expected, await client.GetStringAsync("api/Home/" + get));
        }

        [Fact]
        public async Task InsertApplet_Twice_KeepsOnlyTheNewValue()
        {
            using var factory = NewFactory();
            var client = factory.CreateClient();

            await Post(client, "api/Home/InserDatasecondApp", "{\"text\":\"old\",\"number\":1}");
            await Post(client, "api/Home/InserDatasecondApp", "{\"text\":\"new\",\"number\":2}");

            // Only the second values remain, still with id 2, so this endpoint replaces the row
            // instead of adding one.
            Assert.Equal("[{\"id\":2,\"text\":\"new\",\"number\":2}]", await client.GetStringAsync("api/Home/GetDatasecondApp"));
        }

        [Fact]
        public async Task GetAllApp_GivesEachAppletsValue()
        {
            using var factory = NewFactory();
            var client = factory.CreateClient();

            await Post(client, "api/Home/InserDataFirstApp", "{\"text\":\"t1\"}");
            await Post(client, "api/Home/InserDatasecondApp", "{\"text\":\"t2\",\"number\":2}");
            await Post(client, "api/Home/InserDataThirdApp", "{\"number\":3}");
            await Post(client, "api/Home/InsertDatafourthApp", "{\"number\":4}");

            // A single object in which each of data1 to data4 holds one applet's stored row,
            // shaped as in the per-applet reads.
            Assert.Equal("{\"data1\":{\"id\":1,\"text\":\"t1\"},\"data2\":{\"id\":2,\"text\":\"t2\",\"number\":2},"
                + "\"data3\":{\"id\":3,\"number\":3},\"data4\":{\"id\":4,\"number\":4}}",
                await client.GetStringAsync("api/Home/GetAllApp"));
        }

        [Fact]
        public async Task InsertDataAssest_Twice_GetAssestsListsBoth()
        {
            using var factory = NewFactory();
            var client = factory.CreateClient();

            await Post(client, "api/Home/InsertDataAssest", "{\"text\":\"a\",\"number\":1}");
            await Post(client, "api/Home/InsertDataAssest", "{\"text\":\"b\",\"number\":2}");

            // Unlike the applet endpoints, each asset insert adds a row, and ids rise from 1 in
            // insert order.
            Assert.Equal("[{\"id\":1,\"text\":\"a\",\"number\":1},{\"id\":2,\"text\":\"b\",\"number\":2}]",
                await client.GetStringAsync("api/Home/GetAssests"));
        }

        [Fact]
        public async Task GetLog_ListsTheLoggedErrors()
        {
            using var factory = NewFactory();
            var client = factory.CreateClient();
            // Seeds a log row through a scoped WebHookDB from the server's own services, so it
            // lands in the same SQLite file the endpoints read.
            using (var scope = factory.Services.CreateScope())
            {
                var webHookDb = scope.ServiceProvider.GetRequiredService<WebHookDB>();
                webHookDb.Logs.Add(new Log { Messsage = "failed" });
                webHookDb.SaveChanges();
            }

            Assert.Equal("[{\"id\":1,\"messsage\":\"failed\"}]", await client.GetStringAsync("api/Home/GetLog"));
        }

        [Fact]
        public async Task InsertData_WithEmptyBody_IsRefusedAndStoresNothing()
        {
            using var factory = NewFactory();
            var client = factory.CreateClient();

            // An empty JSON body must get a 400, and the empty list read afterwards confirms that
            // nothing was stored.
            var response = await client.PostAsync("api/Home/InsertData", new StringContent("", Encoding.UTF8, "application/json"));

            Assert.Equal(400, (int)response.StatusCode);
            Assert.Equal("[]", await client.GetStringAsync("api/Home/GetData"));
        }

        [Fact]
        public async Task Values_Get_GivesTheTwoValues()
        {
            using var factory = NewFactory();
            var client = factory.CreateClient();

            // On a fresh database, the values endpoint returns exactly these two strings in this
            // order.
            Assert.Equal("[\"value1\",\"value2\"]", await client.GetStringAsync("api/values"));
        }
    }
}
