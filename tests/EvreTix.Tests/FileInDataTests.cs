/*
 * Checks uploads on FileInData.aspx, whose limits come from the field's Content: model 1 takes jpg
 * or png up to 1 KB, model 2 has NULL Content, and with ModelID 0 the UserBaseField row allowing
 * only gif applies. A good upload must hand the Base64 bytes and the extension to the parent page
 * and replace the upload input with a re-upload link; every error must reach the parent as a
 * message.
 */
using Xunit;

namespace EvreTix.Tests
{
    [Collection("Site")]
    public class FileInDataTests
    {
        private readonly SiteFixture site;

        public FileInDataTests(SiteFixture site)
        {
            this.site = site;
            // Rebuilt before every test, as xUnit makes a new instance for each.
            site.Sql("DELETE FROM ModelField; DELETE FROM UserBaseField;"
                + "INSERT INTO ModelField VALUES (1, 'Pic', 'SqlFile', 'MaxFileSize=1,FileExt=jpg|png'), (2, 'Pic', 'SqlFile', NULL);"
                + "INSERT INTO UserBaseField VALUES ('Pic', 'SqlFile', 'MaxFileSize=1024,FileExt=gif');");
        }

        private Task<string> Upload(int modelId, string fileName, byte[] file)
        {
            var fields = new Dictionary<string, string> { ["BtnUpload"] = "上传" };
            // NodeId carries a quote so the re-upload link's encoding is checked.
            string url = "Manage/Common/FileInData.aspx?ModelID=" + modelId + "&FieldName=Pic&Showtype=0&NodeId=it's";
            return site.PostBack(url, fields, fileName, file).Result.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task UploadHandsTheFileToTheParent()
        {
            byte[] file = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            string page = await Upload(1, "a.png", file);
            // txt_Pic gets the file as Base64 and FIT_Pic the extension taken from its name.
            Assert.Contains("parent.DealwithUploadPic(\"" + Convert.ToBase64String(file) + "\",\"txt_Pic\");parent.DealwithUploadPic(\"png\",\"FIT_Pic\");", page);
            Assert.Contains("文件入库成功！<a href='/Manage/Common/FileInData.aspx?Showtype=0&ModelID=1&FieldName=Pic&NodeId=it%27s&re=1'>重新上传</a>", page);
            Assert.DoesNotContain("id=\"FupFile\"", page);
        }

        [Fact]
        public async Task UploadErrorsGoToTheParent()
        {
            string wrongExtension = "parent.DealwithUploadErrMessage(\"上传的文件不是符合扩展名jpg|png的文件\")";
            Assert.Contains(wrongExtension, await Upload(1, "a.exe", new byte[1]));
            // No file at all fails the extension check too.
            Assert.Contains(wrongExtension, await Upload(1, null, null));
            // MaxFileSize=1 means 1 KB, so 1025 bytes is one byte over.
            Assert.Contains("上传的文件超过限制的1KB大小", await Upload(1, "a.png", new byte[1025]));
            // Model 2's Content is NULL, so no file type is allowed.
            Assert.Contains("要上传文件的字段没有指定上传文件类型", await Upload(2, "a.png", new byte[1]));
            Assert.Contains("上传的文件不是符合扩展名gif的文件", await Upload(0, "a.png", new byte[1]));
        }
    }
}
