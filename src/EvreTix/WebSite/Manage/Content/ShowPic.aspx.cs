/*
 * Streams a picture stored in a content field: it resolves Gid to the model row, takes the bytes
 * from the column named by FileName and the extension from FIT_ plus that name, and ends the
 * response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;

namespace EvreTix.WebSite.Manage.Content
{
    /// <summary>
    /// 显示存在内容字段里的图片
    /// </summary>
    public class ShowPic : CustomerPageAction, IRequiresSessionState
    {
        protected B_Admin badmin = new B_Admin();
        protected B_Content bc = new B_Content();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs first, so a signed-out request is redirected before any database read.
            badmin.CheckIsLogin();
            string fieldName = Request.QueryString["FileName"];
            M_CommonData tmpCommonData = bc.GetCommonData(DataConverter.CLng(Request.QueryString["Gid"]));
            DataRow dr = bc.Selt(tmpCommonData.TableName, tmpCommonData.ItemID).Rows[0];
            // Lower-casing lets "PNG" and "png" map the same way.
            string ext = dr["FIT_" + fieldName].ToString().ToLower();
            Response.Clear();
            // jpg becomes image/jpeg; any other extension is used as is, e.g. png gives image/png.
            Response.ContentType = "image/" + (ext == "jpg" ? "jpeg" : ext);
            Response.BinaryWrite((byte[])dr[fieldName]);
            Response.End();
        }
    }
}
