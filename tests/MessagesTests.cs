using System.Text.RegularExpressions;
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
            Assert.Single((await Site.Json(a.client, "Messages/GetMsg")).EnumerateArray());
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

        // Saves the settings form as its page does: a POST with the page's anti-forgery token.
        static async Task<string> Update(HttpClient c, string fname, string lname, string password)
        {
            var page = await c.GetStringAsync("Settings/settings");
            var token = Regex.Match(page, "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
            return await Site.Post(c, "Settings/Update", ("__RequestVerificationToken", token), ("Fname", fname), ("Lname", lname), ("Password", password));
        }

        [Fact]
        public async Task SettingsChangeFirstNameAndPasswordThroughTheFormOnlyAndRefuseAnEmptyForm()
        {
            var a = await site.NewUser();

            Assert.Equal("true", await Update(a.client, "Renamed", "", ""));
            var about = await Site.Json(a.client, "Profile1/about");
            Assert.Equal("Renamed", about.GetProperty("Fname").GetString());
            Assert.Equal("Doe", about.GetProperty("Lname").GetString());
            Assert.Equal(a.user, about.GetProperty("UserName").GetString());
            Assert.Contains("<h2>Renamed Doe</h2>", await Site.Post(site.Client(), "Home/login", ("UserName", a.user), ("Password", "pw1")));

            // a new password is stored hashed and logs in; a plain GET changes nothing
            Assert.Equal("true", await Update(a.client, "", "", "pw2"));
            Assert.NotEqual("pw2", (await Site.Json(a.client, "Profile1/about")).GetProperty("Password").GetString());
            Assert.Contains("<h2>Renamed Doe</h2>", await Site.Post(site.Client(), "Home/login", ("UserName", a.user), ("Password", "pw2")));
            Assert.Contains("Invalid User Name or Password", await Site.Post(site.Client(), "Home/login", ("UserName", a.user), ("Password", "pw1")));
            await a.client.GetAsync("Settings/Update?Fname=Other");
            Assert.Equal("Renamed", (await Site.Json(a.client, "Profile1/about")).GetProperty("Fname").GetString());

            Assert.Equal("false", await Update(a.client, "", "", ""));
            Assert.Contains("id=\"Fname\"", await a.client.GetStringAsync("Settings/settings"));
        }
    }
}
