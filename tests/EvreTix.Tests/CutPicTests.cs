/*
 * Checks picture cropping on CutPic.aspx against a blank 40x30 bitmap written to UploadFiles
 * before each test, plus a copy whose name holds a quote. Cut posts the picture's URL, its shown
 * size and a crop rectangle. A crop inside the picture must rewrite the file to the new size and
 * hand back its URL with a fresh five-character query; a crop past the edge must return an error
 * and leave the file byte for byte as it was.
 */
using System.Buffers.Binary;
using Xunit;

namespace EvreTix.Tests
{
    [Collection("Site")]
    public class CutPicTests
    {
        private readonly SiteFixture site;
        /// <summary>
        /// Lies inside the site folder, so /UploadFiles/a.bmp on the site reads this file.
        /// </summary>
        private readonly string file = Path.Combine(SiteFixture.Site, "UploadFiles/a.bmp");

        public CutPicTests(SiteFixture site)
        {
            this.site = site;
            // a 40x30 24-bit bitmap
            byte[] bmp = new byte[54 + 40 * 30 * 3];
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            // The whole length goes in at offset 2: 54 + 40 × 30 × 3 = 3654 bytes; the pixel bytes
            // stay zero.
            BinaryPrimitives.WriteInt32LittleEndian(bmp.AsSpan(2), bmp.Length);
            bmp[10] = 54;
            bmp[14] = 40;
            bmp[18] = 40;
            bmp[22] = 30;
            bmp[26] = 1;
            bmp[28] = 24;
            // Creates UploadFiles when it does not exist yet, so the writes below succeed.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bmp);
            File.WriteAllBytes(Path.Combine(SiteFixture.Site, "UploadFiles/it's.bmp"), bmp);
        }

        private Task<string> Cut(int x, int y, int width, int height, string pic = "a.bmp")
        {
            var fields = new Dictionary<string, string>
            {
                ["iP"] = "/UploadFiles/" + pic + "?old", ["iw"] = "40", ["ih"] = "30",
                ["ix"] = x.ToString(), ["iy"] = y.ToString(), ["ipw"] = width.ToString(), ["iph"] = height.ToString(), ["BtnCut"] = "截取"
            };
            // .Result waits for the postback to finish; only reading the body stays asynchronous.
            return site.PostBack("Manage/Common/CutPic.aspx", fields).Result.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task CutRewritesThePictureAndHandsItsUrlBack()
        {
            // The old query "?old" must be replaced by five letters or digits.
            Assert.Matches(@"retn\('/UploadFiles/a\.bmp\?[A-Za-z0-9]{5}'\)", await Cut(10, 5, 20, 10));
            // the cut is saved as PNG: width and height stand in its IHDR chunk
            byte[] png = File.ReadAllBytes(file);
            // 20 and 10 are the requested crop width and height.
            Assert.Equal(20, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
            Assert.Equal(10, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
            // a quote in the picture's name stays inside the script's string
            Assert.Matches(@"retn\('/UploadFiles/it\\u0027s\.bmp\?[A-Za-z0-9]{5}'\)", await Cut(10, 5, 20, 10, "it's.bmp"));
        }

        [Fact]
        public async Task CutPastTheEdgeLeavesThePicture()
        {
            byte[] before = File.ReadAllBytes(file);
            // x 30 plus width 20 is 50, past the 40-pixel width, so the crop is refused.
            Assert.Contains("截取的区域超过了图片本身的高度、宽度.", await Cut(30, 5, 20, 10));
            Assert.Equal(before, File.ReadAllBytes(file));
        }
    }
}
