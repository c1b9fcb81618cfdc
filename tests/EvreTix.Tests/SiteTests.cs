/*
 * Checks that the cropping and upload pages send a client without a sign-in cookie to the login
 * page with a ReturnUrl, and show their forms to the signed-in client.
 */
using System.Net;
using Xunit;

namespace EvreTix.Tests
{
    [Collection("Site")]
    public class SiteTests
    {
        private readonly SiteFixture site;

        public SiteTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public async Task PagesSendAnonymousToSignInAndShowTheirFormsSignedIn()
        {
            // A fresh client has an empty cookie jar, so it counts as signed out.
            var anonymous = SiteFixture.NewClient();
            foreach (string page in new[] { "Manage/Common/CutPic.aspx", "Manage/Common/FileInData.aspx?ModelID=1&FieldName=Pic" })
            {
                var response = await anonymous.GetAsync(page);
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                // Matches the address B_Admin.CheckIsLogin builds from the login URL.
                Assert.StartsWith("/Manage/Login.aspx?ReturnUrl=", response.Headers.Location.OriginalString);
            }
            Assert.Contains("id=\"BtnCut\"", await site.Client.GetStringAsync("Manage/Common/CutPic.aspx"));
            Assert.Contains("id=\"FupFile\"", await site.Client.GetStringAsync("Manage/Common/FileInData.aspx?ModelID=1&FieldName=Pic"));
        }
    }
}
