using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace webHookApi.Tests
{
    public class HomeControllerTests
    {
        private static WebApplicationFactory<Program> NewFactory()
        {
            string dbFile = Path.Combine(Path.GetTempPath(), "webhook-test-" + Guid.NewGuid() + ".db");
            return new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
                builder.UseSetting("ConnectionStrings:WebHookDB", "Data Source=" + dbFile));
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
            Assert.Equal("\"a@b.c\"", await post.Content.ReadAsStringAsync());

            var message = Assert.Single((await Get(client, "api/Home/GetData")).EnumerateArray());
            Assert.Equal("a@b.c", message.GetProperty("fromAddress").GetString());
            Assert.Equal("hello", message.GetProperty("dataMessage").GetString());
            Assert.Matches(@"^\d{4}/\d{2}/\d{2} \d{2}:\d{2}$", message.GetProperty("date").GetString());
        }
    }
}
