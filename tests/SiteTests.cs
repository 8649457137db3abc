using Xunit;

namespace Tests
{
    [Collection("site")]
    public class SiteTests
    {
        readonly Site site;
        public SiteTests(Site site) { this.site = site; }

        [Fact]
        public async Task LandingPageHasLogInAndSignUpForms()
        {
            var html = await site.Client().GetStringAsync("/");
            Assert.Contains("action=\"/Home/login\"", html);
            Assert.Contains("action=\"/Home/signup\"", html);
            foreach (var field in new[] { "Fname", "Lname", "UserName", "Email", "Password", "DOB", "Gender" })
                Assert.Contains("name=\"" + field + "\"", html);
        }
    }
}
