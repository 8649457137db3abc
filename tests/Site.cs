using System.Diagnostics;
using System.Net;
using Xunit;

namespace Tests
{
    // Starts the site with ./start.sh on loopback (PORT, default 8180) for all web tests, and stops it after.
    public class Site : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Url = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("TEST_PORT") ?? "8180") + "/";
        readonly Process start;

        public Site()
        {
            var psi = new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = Root };
            psi.Environment["PORT"] = new Uri(Url).Port.ToString();
            start = Process.Start(psi);
            using var c = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            for (var until = DateTime.Now.AddSeconds(120); ; Thread.Sleep(500))
            {
                try { if (c.GetAsync(Url).Result.StatusCode == HttpStatusCode.OK) return; }
                catch (AggregateException) when (DateTime.Now < until) { }
                if (DateTime.Now > until) { Dispose(); throw new Exception("site did not start: see .run/ for its logs"); }
            }
        }

        static string FindRoot()
        {
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "start.sh"))) d = d.Parent;
            return d.FullName;
        }

        public HttpClient Client() =>
            new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url) };

        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        // Signs up a new user through the landing page's form; the client is then logged in.
        public static Task<string> SignUp(HttpClient c, string user, string fname = "Ann", string lname = "Lee") =>
            Post(c, "Home/signup", ("Fname", fname), ("Lname", lname), ("UserName", user), ("Email", user + "@example.org"),
                ("Password", "pw1"), ("DOB", "2000-02-03"), ("Gender", "Female"));

        // A new logged-in user with a unique user name and first name, last name "Doe".
        public async Task<(HttpClient client, int id, string user, string fname)> NewUser()
        {
            var c = Client();
            var user = Unique("u");
            var fname = Unique("Fn");
            await SignUp(c, user, fname, "Doe");
            return (c, (await Json(c, "Profile1/about")).GetProperty("Id").GetInt32(), user, fname);
        }

        public static async Task<string> Post(HttpClient c, string url, params (string, string)[] fields)
        {
            var r = await c.PostAsync(url, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));
            return await r.Content.ReadAsStringAsync();
        }

        public static async Task<System.Text.Json.JsonElement> Json(HttpClient c, string url) =>
            System.Text.Json.JsonDocument.Parse(await c.GetStringAsync(url)).RootElement;

        public void Dispose()
        {
            Process.Start("kill", start.Id.ToString()).WaitForExit();
            start.WaitForExit(20000);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }
}
