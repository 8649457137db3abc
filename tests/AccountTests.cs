using System.Net;
using System.Net.Http.Headers;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class AccountTests
    {
        readonly Site site;
        public AccountTests(Site site) { this.site = site; }

        static MultipartFormDataContent Picture(string text = null, string name = "pic.jpg")
        {
            var form = new MultipartFormDataContent();
            var file = new ByteArrayContent(File.ReadAllBytes(Path.Combine(Site.Root, "src/Images/male.jpg")));
            file.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
            form.Add(file, "file", name);
            if (text != null) form.Add(new StringContent(text), "txt");
            return form;
        }

        async Task<string> Upload(HttpClient c, string url, string text = null, string name = "pic.jpg") =>
            await (await c.PostAsync(url, Picture(text, name))).Content.ReadAsStringAsync();

        async Task AssertServed(HttpClient c, string url) =>
            Assert.Equal(HttpStatusCode.OK, (await c.GetAsync(url)).StatusCode);

        [Fact]
        public async Task SignUpLandsOnProfileWithDefaultPicturesAndRefusesTakenNames()
        {
            var c = site.Client();
            var user = Site.Unique("ann");

            var html = await Site.SignUp(c, user, "Annie", "Lee");
            Assert.Contains("action=\"/Profile1/savedp\"", html);
            Assert.Equal("Annie", (await Site.Json(c, "Profile1/about")).GetProperty("Fname").GetString());
            var photos = (await Site.Json(c, "Profile1/photos")).EnumerateArray().Select(p => p.GetString()).ToList();
            Assert.Contains(photos, p => p.EndsWith("cover/welcome.jpg"));
            Assert.Contains(photos, p => p.EndsWith("dp/female.jpg"));
            foreach (var p in photos) await AssertServed(c, p);

            Assert.Contains("User already exist", await Site.SignUp(site.Client(), user));
            Assert.Equal("true", await c.GetStringAsync("Home/CheckUserName?UserName=" + user + "&Email=x"));
            Assert.Equal("true", await c.GetStringAsync("Home/CheckUserName?UserName=x" + user + "&Email=" + user + "@example.org"));
            Assert.Equal("false", await c.GetStringAsync("Home/CheckUserName?UserName=" + Site.Unique("free") + "&Email=x"));
        }

        [Fact]
        public async Task LogInByUserNameOrEmailAndLogOut()
        {
            var user = Site.Unique("bo");
            await Site.SignUp(site.Client(), user, "Bo", "Berg");

            var c = site.Client();
            Assert.Contains("<h2>Bo Berg</h2>", await Site.Post(c, "Home/login", ("UserName", user), ("Password", "pw1")));
            Assert.Contains("<h2>Bo Berg</h2>", await Site.Post(site.Client(), "Home/login", ("UserName", user + "@example.org"), ("Password", "pw1")));
            Assert.Contains("Invalid User Name or Password", await Site.Post(site.Client(), "Home/login", ("UserName", user), ("Password", "wrong")));

            Assert.Contains("<h2>Bo Berg</h2>", await c.GetStringAsync("Home/home12"));
            await c.GetStringAsync("Home/logout");
            Assert.Contains("action=\"/Home/signup\"", await c.GetStringAsync("Home/home12"));
        }

        [Fact]
        public async Task PostWithPictureIsListedWithItsPictureAndOtherFilesAreNotKept()
        {
            var c = site.Client();
            await Site.SignUp(c, Site.Unique("cy"));

            await Upload(c, "Home/save", "first post");
            await Upload(c, "Home/save", "second post");
            await Upload(c, "Home/save", "not a picture", "notes.txt");

            var posts = (await Site.Json(c, "Home/posts")).EnumerateArray().ToList();
            Assert.Equal(new[] { "first post", "second post" }, posts.Select(p => p.GetProperty("Text").GetString()));
            foreach (var p in posts) await AssertServed(c, p.GetProperty("Picurl").GetString());
        }

        [Fact]
        public async Task NewCoverAndProfilePictureAreSavedAndShownAndOtherFilesAreNotKept()
        {
            var c = site.Client();
            await Site.SignUp(c, Site.Unique("di"));
            var id = (await Site.Json(c, "Profile1/about")).GetProperty("Id").GetInt32();

            await Upload(c, "Profile1/Save");
            await Upload(c, "Profile1/savedp");
            await Upload(c, "Profile1/Save", null, "notes.txt");
            await Upload(c, "Profile1/savedp", null, "notes.txt");

            var about = await Site.Json(c, "Profile1/about");
            var cover = "/Images/" + id + "cover/" + about.GetProperty("cover").GetString();
            var dp = "/Images/" + id + "dp/" + about.GetProperty("dp").GetString();
            Assert.EndsWith("pic.jpg", cover);
            Assert.EndsWith("pic.jpg", dp);
            var prof = await c.GetStringAsync("Profile1/prof");
            Assert.Contains("src=\"" + cover + "\"", prof);
            Assert.Contains("src=\"" + dp + "\"", prof);
            await AssertServed(c, cover);
            await AssertServed(c, dp);
        }

        [Fact]
        public async Task ProfileIndexAnswers()
        {
            Assert.Contains("<h2>Profile</h2>", await site.Client().GetStringAsync("Profile/Index"));
        }
    }
}
