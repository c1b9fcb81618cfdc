/*
 * Starts the site once for the Site collection: it deletes the database, runs start.sh, waits for
 * the login page and signs Client in, whose cookies then carry the session through every test.
 * PostBack replays a page's form with its hidden state, Sql changes the database through the
 * sqlite3 tool, and Dispose stops the site. Each outside command must exit with 0, or the calling
 * test fails.
 */
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace EvreTix.Tests
{
    /// <summary>
    /// Starts the site as the README does, on a fresh database, and signs in through Login.aspx.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// Five levels up from the test binaries' folder, taken as the repository root.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
        public static readonly string Site = Path.Combine(Root, "src/EvreTix/WebSite");
        /// <summary>
        /// Its cookie container keeps the forms cookie from the sign-in below.
        /// </summary>
        public readonly HttpClient Client = NewClient();

        public SiteFixture()
        {
            // Deleting the database makes start.sh begin from a fresh one.
            File.Delete(Path.Combine(Site, "App_Data/EvreTix.db"));
            Run("sh", Path.Combine(Root, "start.sh"));
            // Polls once a second for up to 60 tries; if the site never answers, the sign-in
            // assertion below fails.
            for (int i = 0; i < 60; i++)
            {
                try { if (Client.GetAsync("Manage/Login.aspx").Result.IsSuccessStatusCode) break; }
                catch (Exception) { }
                Thread.Sleep(1000);
            }
            var fields = new Dictionary<string, string> { ["TxtName"] = "admin", ["TxtPassword"] = "evretix", ["BtnLogin"] = "登录" };
            // Redirects are not followed, so a good sign-in shows as 302 Found.
            Assert.Equal(HttpStatusCode.Found, PostBack("Manage/Login.aspx", fields).Result.StatusCode);
        }

        public static HttpClient NewClient()
        {
            // Each client gets its own cookie jar, so a new client is never signed in.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            return new HttpClient(handler) { BaseAddress = new Uri("http://127.0.0.1:8080/") };
        }

        /// <summary>Posts the page's form back with its view state, the given fields and an optional FupFile.</summary>
        public async Task<HttpResponseMessage> PostBack(string url, Dictionary<string, string> fields, string fileName = null, byte[] file = null)
        {
            // Fetches the page first to read the hidden fields the postback must return.
            string page = await Client.GetStringAsync(url);
            var form = new MultipartFormDataContent();
            foreach (string hidden in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
                form.Add(new StringContent(Regex.Match(page, "id=\"" + hidden + "\" value=\"([^\"]*)\"").Groups[1].Value), hidden);
            foreach (var field in fields)
                form.Add(new StringContent(field.Value), field.Key);
            // The file part is added only when a name is given; null name and bytes mean no file.
            if (fileName != null)
                form.Add(new ByteArrayContent(file), "FupFile", fileName);
            return await Client.PostAsync(url, form);
        }

        public void Sql(string sql)
        {
            Run("sqlite3", Path.Combine(Site, "App_Data/EvreTix.db"), sql);
        }

        private static void Run(string file, params string[] args)
        {
            using var process = Process.Start(new ProcessStartInfo(file, args));
            // Waits so the command's work is finished before the test goes on.
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }

        public void Dispose()
        {
            Run("sh", Path.Combine(Root, "start.sh"), "stop");
        }
    }

    /// <summary>
    /// Every class marked [Collection("Site")] shares one SiteFixture, and xUnit runs them one
    /// after another, which matters since each test class resets the tables.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
