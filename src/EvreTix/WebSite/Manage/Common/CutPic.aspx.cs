/*
 * Crops an image file on the server and writes the result back over the same file. Page_Load
 * requires an admin login on every request. Cut_Click reads the crop values posted by the client,
 * rounds each one to an int, removes any query suffix from the image path and passes everything to
 * ResetImg. ResetImg checks that the crop rectangle fits inside the image, clones that region and
 * saves it over the original. It then emits script that calls retn with the path plus a fresh
 * random suffix, or writes a message to the page when the region does not fit.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;

using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.SQLDAL;
using System.IO;

public class manage_Common_CutPic : CustomerPageAction, IRequiresSessionState
{
    protected System.Web.UI.WebControls.Button BtnCut;
    protected System.Web.UI.HtmlControls.HtmlImage img1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(Context.Profile)); }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax)(Context.ApplicationInstance)); }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        B_Admin badmin = new B_Admin();
        badmin.CheckIsLogin();
    }
    private string Pic = "";

    protected void Cut_Click(object sender, EventArgs e)
    {
        Pic = Request.Form["iP"];
        // Each value is parsed as a double and then rounded, so "12.6" becomes 13. A missing field
        // converts to 0, and non-numeric text throws a FormatException.
        int ScaleWidth = Convert.ToInt32(Math.Round(Convert.ToDouble(Request.Form["iw"])));
        int ScaleHeight = Convert.ToInt32(Math.Round(Convert.ToDouble(Request.Form["ih"])));
        int PointX = Convert.ToInt32(Math.Round(Convert.ToDouble(Request.Form["ix"])));
        int PointY = Convert.ToInt32(Math.Round(Convert.ToDouble(Request.Form["iy"])));
        // ipw and iph reach ResetImg as CutWidth and CutHeight, which are the crop size; iw and ih
        // fill its first two size parameters.
        int PicWidth = Convert.ToInt32(Math.Round(Convert.ToDouble(Request.Form["ipw"])));
        int PicHeight = Convert.ToInt32(Math.Round(Convert.ToDouble(Request.Form["iph"])));
        //获取之前的文件名，如果有，则清除
        int _pos = Pic.IndexOf("?");
        // Removes a cache-busting suffix, so "/up/a.jpg?abcde" becomes "/up/a.jpg". The test is
        // pos > 0, so a path that starts with "?" is left unchanged.
        if (_pos > 0)
        {
            Pic = Pic.Substring(0, _pos);
        }
        ResetImg(Pic, ScaleWidth, ScaleHeight, PointX, PointY, PicWidth, PicHeight);
    }
    /// <summary>
    /// 截取图片
    /// </summary>
    /// <param name="ImgFile">文件路径</param>
    /// <param name="PicWidth">缩放宽度</param>
    /// <param name="PicHeight">缩放高度</param>
    /// <param name="PointX">截取点X</param>
    /// <param name="PointY">截取点y</param>
    /// <param name="CutWidth">截取宽</param>
    /// <param name="CutHeight">截取长</param>

    public void ResetImg(string ImgFile, int PicWidth, int PicHeight, int PointX, int PointY, int CutWidth, int CutHeight)
    {

        string physicalPath = Server.MapPath(ImgFile);

        // Only PointX, PointY, CutWidth and CutHeight shape the rectangle, in the pixels of the
        // stored image.
        System.Drawing.Rectangle section = new System.Drawing.Rectangle(PointX, PointY, CutWidth, CutHeight);

        //read original image
        System.Drawing.Image ig = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(physicalPath)));
        // The image is decoded from an in-memory copy of the file bytes, so the file on disk stays
        // free to be overwritten later. Example: a 400-wide image with PointX 300 and CutWidth 150
        // fails this check, since 450 > 400.
        if (ig.Width < PointX + CutWidth || ig.Height < PointY + CutHeight)
        {
            this.ClientScript.RegisterStartupScript(typeof(string), "script", "<script> document.write('截取的区域超过了图片本身的高度、宽度.');</script>");
            ig.Dispose();
            return;
        }
        Bitmap bmp = new Bitmap(ig);

        //clone part of original bitmap
        Bitmap map1 = bmp.Clone(section, bmp.PixelFormat);


        //save it to server!
        map1.Save(physicalPath);
        ig.Dispose();
        bmp.Dispose();
        //close out
        map1.Dispose();

        // A new 5-character random suffix makes the URL differ each time, so the browser reloads
        // the cropped file instead of a cached copy.
        ClientScript.RegisterStartupScript(typeof(string), "script", "<script>  retn('" + HttpUtility.JavaScriptStringEncode(ImgFile) + "?" + function.GetRandomString(5) + "')</script>");
    }

}
