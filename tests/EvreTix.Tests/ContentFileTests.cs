/*
 * Checks that a picture stored in a content field can be downloaded and previewed through the
 * Manage pages. The constructor rebuilds the data before each test: field Pic in model 1, an
 * Article table, and two CommonModel rows, Gid 1 leading to Article row 5 with the file and type
 * png, and Gid 2 to row 6 with NULLs. The download test posts back the lbtn1 link and checks the
 * bytes and file name; the preview test follows the link the page renders into ShowPic and checks
 * the sent type and bytes.
 */
using Xunit;

namespace EvreTix.Tests
{
    [Collection("Site")]
    public class ContentFileTests
    {
        private readonly SiteFixture site;
        /// <summary>
        /// Written into Article row 5 and compared with what the pages send back.
        /// </summary>
        private readonly byte[] file = { 0x89, 0x50, 0x4E, 0x47, 9, 8, 7 };

        public ContentFileTests(SiteFixture site)
        {
            this.site = site;
            // xUnit makes a new instance for each test, so every test starts from these same rows;
            // the file goes in as a hex blob literal.
            site.Sql("DELETE FROM ModelField; DELETE FROM CommonModel; DROP TABLE IF EXISTS Article;"
                + "INSERT INTO ModelField VALUES (1, 'Pic', 'SqlFile', 'MaxFileSize=1024,FileExt=jpg|png');"
                + "CREATE TABLE Article (ID INTEGER PRIMARY KEY, Pic BLOB, FIT_Pic TEXT);"
                + "INSERT INTO Article VALUES (5, X'" + Convert.ToHexString(file) + "', 'png'), (6, NULL, NULL);"
                + "INSERT INTO CommonModel VALUES (1, 5, 'Article'), (2, 6, 'Article');");
        }

        [Fact]
        public async Task DownloadSendsTheStoredFile()
        {
            var fields = new Dictionary<string, string> { ["__EVENTTARGET"] = "lbtn1", ["__EVENTARGUMENT"] = "" };
            // Showtype=1 with lbtn1 as event target asks for the download.
            var response = await site.PostBack("Manage/Common/FileInData.aspx?Gid=1&ModelID=1&FieldName=Pic&Showtype=1&NodeId=0", fields);
            Assert.Equal(file, await response.Content.ReadAsByteArrayAsync());
            // The name is 14 digits followed by the extension stored in FIT_Pic.
            Assert.Matches(@"^\d{14}\.png$", response.Content.Headers.ContentDisposition.FileName);
        }

        [Fact]
        public async Task PreviewLinkShowsTheStoredPicture()
        {
            string page = await site.Client.GetStringAsync("Manage/Common/FileInData.aspx?Gid=1&ModelID=1&FieldName=Pic&Showtype=0&NodeId=0");
            string link = "/Manage/Content/ShowPic.aspx?Gid=1&ModeID=1&FileName=Pic";
            // The link must match exactly as rendered, ModeID spelling included.
            Assert.Contains("<a href='" + link + "' target='_blank'>预览图片</a>", page);
            // With a file stored, the page shows the preview link instead of the upload input.
            Assert.DoesNotContain("id=\"FupFile\"", page);
            var response = await site.Client.GetAsync(link);
            // FIT_Pic holds png, which ShowPic turns into image/png.
            Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
            Assert.Equal(file, await response.Content.ReadAsByteArrayAsync());
            // The quote in NodeId must come out percent-encoded in the re-upload link.
            Assert.Contains("&NodeId=it%27s&re=1'>重新上传</a>", await site.Client.GetStringAsync("Manage/Common/FileInData.aspx?Gid=1&ModelID=1&FieldName=Pic&Showtype=0&NodeId=it's"));
            // a field that holds nothing keeps the upload
            Assert.Contains("id=\"FupFile\"", await site.Client.GetStringAsync("Manage/Common/FileInData.aspx?Gid=2&ModelID=1&FieldName=Pic&Showtype=0&NodeId=0"));
        }
    }
}
