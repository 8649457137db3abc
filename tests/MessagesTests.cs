using Xunit;

namespace Tests
{
    [Collection("site")]
    public class MessagesTests
    {
        readonly Site site;
        public MessagesTests(Site site) { this.site = site; }

        static async Task<List<string>> Texts(HttpClient c, string url) =>
            (await Site.Json(c, url)).EnumerateArray().Select(m => m.GetProperty("Text").GetString()).ToList();

        [Fact]
        public async Task FriendsExchangeMessagesInOrder()
        {
            var a = await site.NewUser();
            var b = await site.NewUser();
            await Site.Post(a.client, "Search/search", ("srch", b.user));
            await a.client.GetStringAsync("Search/add/" + b.id);
            await b.client.GetStringAsync("Requests/accept/" + a.id);
            Assert.Contains(a.fname + " Doe", await b.client.GetStringAsync("Messages/messages"));

            await a.client.GetStringAsync("Messages/sendmsg?msg=hello&id=" + b.id);
            await a.client.GetStringAsync("Messages/sendmsg?msg=" + Uri.EscapeDataString("how are you?") + "&id=" + b.id);
            await b.client.GetStringAsync("Messages/sendmsg?msg=fine&id=" + a.id);

            Assert.Equal(new[] { "hello", "how are you?", "fine", a.id.ToString() }, await Texts(b.client, "Messages/GetMsg"));
            Assert.Equal(new[] { "hello", "how are you?", "fine", a.fname + " Doe" }, await Texts(b.client, "Messages/start/" + a.id));
            Assert.Equal(new[] { "hello", "how are you?" }, await Texts(b.client, "Messages/getNew/" + a.id));
            Assert.Equal(new[] { "fine" }, await Texts(a.client, "Messages/getNew/" + b.id));
        }

        [Fact]
        public async Task SettingsChangeTheFirstNameOnlyAndRefuseAnEmptyForm()
        {
            var a = await site.NewUser();

            Assert.Equal("true", await a.client.GetStringAsync("Settings/Update?Fname=Renamed&Lname=&Password="));
            var about = await Site.Json(a.client, "Profile1/about");
            Assert.Equal("Renamed", about.GetProperty("Fname").GetString());
            Assert.Equal("Doe", about.GetProperty("Lname").GetString());
            Assert.Equal("pw1", about.GetProperty("Password").GetString());
            Assert.Equal(a.user, about.GetProperty("UserName").GetString());

            Assert.Equal("false", await a.client.GetStringAsync("Settings/Update?Fname=&Lname=&Password="));
            Assert.Contains("id=\"Fname\"", await a.client.GetStringAsync("Settings/settings"));
        }
    }
}
