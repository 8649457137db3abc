using Xunit;

namespace Tests
{
    [Collection("site")]
    public class SearchTests
    {
        readonly Site site;
        public SearchTests(Site site) { this.site = site; }

        static Task<string> Search(HttpClient c, string text) => Site.Post(c, "Search/search", ("srch", text));

        static async Task<string> FriendIdOf(HttpClient c)
        {
            var list = (await Site.Json(c, "Messages/GetMsg")).EnumerateArray().ToList();
            return list.Last().GetProperty("Text").GetString();
        }

        [Fact]
        public async Task SearchFindsOthersByPartOfFirstNameOrUserNameButNotOneself()
        {
            var a = await site.NewUser();
            var b = await site.NewUser();

            Assert.Contains("href=\"/Search/add/" + b.id + "\"", await Search(a.client, b.fname.Substring(1, 6)));
            Assert.Contains(b.fname + " Doe", await Search(a.client, b.user));
            Assert.DoesNotContain(a.fname, await Search(a.client, a.fname));
            Assert.Contains("\"Fname\":\"" + b.fname + "\"", await a.client.GetStringAsync("Search/srch?term=" + b.fname.ToLower()));
        }

        [Fact]
        public async Task AcceptedRequestMakesFriendsAndNotifiesTheSenderAndNoRequestMakesNone()
        {
            var a = await site.NewUser();
            var b = await site.NewUser();
            await Search(a.client, b.user);
            await Search(b.client, a.user);

            Assert.Contains("pending", await a.client.GetStringAsync("Search/add/" + b.id));
            var requests = await b.client.GetStringAsync("Requests/requests");
            Assert.Contains(a.fname + " Doe", requests);
            Assert.Contains("href=\"/Requests/accept/" + a.id + "\"", requests);

            Assert.Contains("Accepted", await b.client.GetStringAsync("Requests/accept/" + a.id));
            Assert.Equal(b.id.ToString(), await FriendIdOf(a.client));
            Assert.Equal(a.id.ToString(), await FriendIdOf(b.client));
            Assert.Contains(b.fname + " Doe Accepted Your Friend Request", await a.client.GetStringAsync("Notifications/notifications"));

            var e = await site.NewUser();
            await e.client.GetStringAsync("Requests/accept/" + a.id);
            Assert.DoesNotContain(e.fname, await a.client.GetStringAsync("Messages/messages"));
        }

        [Fact]
        public async Task RejectedRequestShowsRejectedAndNotifiesTheSender()
        {
            var c = await site.NewUser();
            var d = await site.NewUser();
            await Search(c.client, d.user);
            await c.client.GetStringAsync("Search/add/" + d.id);

            var requests = await d.client.GetStringAsync("Requests/reject/" + c.id);
            Assert.Contains("Rejected", requests);
            Assert.DoesNotContain("/Requests/accept/", requests);
            Assert.Contains("Rejected", await Search(c.client, d.user));
            Assert.Contains(d.fname + " Doe Rejected Your Friend Request", await c.client.GetStringAsync("Notifications/notifications"));
        }

        [Theory]
        [InlineData("Search/add/1")]
        [InlineData("Requests/requests")]
        [InlineData("Requests/accept/1")]
        [InlineData("Notifications/notifications")]
        [InlineData("Messages/messages")]
        [InlineData("Settings/settings")]
        [InlineData("Profile1/Save")]
        [InlineData("Profile1/savedp")]
        public async Task PagesWithNoOneLoggedInAnswerTheLandingPage(string url)
        {
            Assert.Contains("action=\"/Home/signup\"", await site.Client().GetStringAsync(url));
        }
    }
}
