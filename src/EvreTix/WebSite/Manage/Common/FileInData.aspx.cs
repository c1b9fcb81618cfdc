/*
 * Runs inside an iframe that uploads a file for a model field stored in the database and hands its
 * bytes to the parent page as Base64. On every request Page_Load checks access and login, copies
 * query-string settings into ViewState and calls InitFileExtArr, which sets the size limit and
 * allowed extensions that the click handlers rely on later in the same request. If a Gid is given
 * and the stored row's field column is not null, the page shows preview and re-upload links or a
 * download panel in place of the upload controls. BtnUpload_Click validates the file, then
 * InitEntity and GetScriptByModuleName emit the parent callbacks. ReturnManage reports errors to
 * the parent, and lbtn1_Click streams the stored bytes back as a download.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Xml.XPath;
using System.Data;
using System.IO;
using EvreTix.Components;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.SQLDAL;
using System.Data.SqlClient;

namespace EvreTix.WebSite.Manage.Common
{
    public class FileInData : CustomerPageAction, IRequiresSessionState
    {
        protected B_Node bnode = new B_Node();
        protected B_ModelField bfield = new B_ModelField();
        protected B_Admin badmin = new B_Admin();
        protected B_Content bc = new B_Content();

        protected System.Web.UI.WebControls.LinkButton lbtn1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divFile;
        protected System.Web.UI.WebControls.Label LblMessage;
        protected System.Web.UI.WebControls.Label TxtView;
        protected System.Web.UI.WebControls.FileUpload FupFile;
        protected System.Web.UI.WebControls.Button BtnUpload;
        protected System.Web.UI.WebControls.RequiredFieldValidator ValFile;
        protected System.Web.UI.WebControls.HiddenField HiddenNodeDir;
        protected System.Web.UI.WebControls.HiddenField txtUploader;
        protected System.Web.UI.WebControls.HiddenField gid;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        private string m_FieldName;
        private string m_FileExtArr;
        protected int m_MaxFileSize;
        protected string m_FileSizeField;
        private int m_ModelId;
        protected M_ModelField m_ModelField;
        protected M_Node m_NodeInfo;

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
            function.AccessRule();
            badmin.CheckIsLogin();
            // Only NodeId gets a default, "0". ModelID and FieldName must be present in the query
            // string, because InitFileExtArr calls ToString on them.
            ViewState["NodeId"] = string.IsNullOrEmpty(Request.QueryString["NodeId"]) ? "0" : Request.QueryString["NodeId"];
            ViewState["ModelId"] = Request.QueryString["ModelID"];
            ViewState["FieldName"] = Request.QueryString["FieldName"];
            ViewState["Showtype"] = Request.QueryString["Showtype"];
            // Lower is cleared on every load; BtnUpload_Click fills it and GetScriptByModuleName
            // reads it in the same request.
            ViewState["Lower"] = "";
            // The download panel stays hidden unless an existing value is found below with a
            // Showtype other than "0".
            divFile.Visible = false;
            InitFileExtArr();
            LblMessage.Text = "";
            TxtView.Text = "";
            if (!string.IsNullOrEmpty(Request.QueryString["Gid"]))
            {
                int Gid = DataConverter.CLng(Request.QueryString["Gid"]);
                M_CommonData tmpCommonData = bc.GetCommonData(Gid);
                DataTable dt = bc.Sel(Gid);
                // Gid selects the common record. Its ItemID row in the content table named by
                // TableName holds the field's stored bytes, and dt must have at least one row.
                DataTable odt = bc.Selt(tmpCommonData.TableName, DataConverter.CLng(dt.Rows[0]["ItemID"].ToString()));
                // The DataRow indexer gives DBNull.Value rather than null for an empty column, so
                // this test is true for empty columns as well.
                if (odt.Rows.Count > 0 && odt.Rows[0][ViewState["FieldName"].ToString()] != null)
                {
                    // Any exception in here, such as a null Showtype or a failed byte[] cast, is
                    // thrown before any control is hidden, so the upload form stays visible.
                    try
                    {
                        // A Showtype other than "0" shows the download panel. "0" treats the value
                        // as a picture and offers preview and re-upload links.
                        if (ViewState["Showtype"].ToString() != "0")
                        {
                            divFile.Visible = true;
                            FupFile.Visible = false;
                            BtnUpload.Visible = false;
                        }
                        else
                        {
                            tips = "图片";
                            byte[] fileData = (byte[])odt.Rows[0][ViewState["FieldName"].ToString()];
                            // The re-upload link carries no Gid, so the page it opens skips this
                            // block and shows the upload form.
                            TxtView.Text = "<a href='" + customPath2 + "Content/ShowPic.aspx?Gid=" + HttpUtility.UrlEncode(Request.QueryString["Gid"]) + "&ModeID=" + HttpUtility.UrlEncode((string)ViewState["ModelId"]) + "&FileName=" + HttpUtility.UrlEncode((string)ViewState["FieldName"]) + "' target='_blank'>预览图片</a>" + " <a href='" + customPath2 + "Common/FileInData.aspx?Showtype=" + HttpUtility.UrlEncode((string)ViewState["Showtype"]) + "&ModelID=" + HttpUtility.UrlEncode((string)ViewState["ModelId"]) + "&FieldName=" + HttpUtility.UrlEncode((string)ViewState["FieldName"]) + "&NodeId=" + HttpUtility.UrlEncode((string)ViewState["NodeId"]) + "&re=1'>重新上传</a>";
                            FupFile.Visible = false;
                            BtnUpload.Visible = false;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 初始化文件扩展名称数组和最大尺寸
        /// </summary>
        private void InitFileExtArr()
        {
            // A ModelID above zero reads the model field. Otherwise the user base field with that
            // name is read. A missing record becomes an empty model, so Content and FieldType keep
            // their default values.
            m_ModelId = DataConverter.CLng(ViewState["ModelId"].ToString());
            m_FieldName = ViewState["FieldName"].ToString();
            string modelFieldContent = "";
            string fieldType = "";
            if (m_ModelId > 0)
            {
                B_ModelField bll = new B_ModelField();
                M_ModelField model = bll.GetModelByFieldName(m_ModelId, m_FieldName);
                model = model == null ? new M_ModelField() : model;
                modelFieldContent = model.Content;
                fieldType = model.FieldType;
            }
            else
            {
                B_UserBaseField bll = new B_UserBaseField();
                M_UserBaseField model = bll.getUserBaseFieldByFieldName(m_FieldName);
                model = model == null ? new M_UserBaseField() : model;
                modelFieldContent = model.Content;
                fieldType = model.FieldType;
            }
            if (modelFieldContent != null)
            {
                // Content holds comma-separated key=value pairs: the first value is the size limit
                // in KB and the second is the extension list. For example, "a=1024,b=jpg|png"
                // gives 1024 and "jpg|png". It is only parsed for SqlFile and SqlType fields;
                // otherwise the limit stays 0 and the list stays null, and checkext refuses every
                // file.
                string[] StrAry = modelFieldContent.Split(',');
                if (fieldType == "SqlFile" || fieldType == "SqlType")
                {
                    m_MaxFileSize = DataConverter.CLng(StrAry[0].Split('=')[1]);
                    ViewState["MaxPicSize"] = StrAry[0].Split('=')[1];
                    m_FileExtArr = StrAry[1].Split('=')[1];
                    ViewState["FileExtArr"] = StrAry[1].Split('=')[1];
                    ViewState["UploadType"] = fieldType;
                }
            }
        }

        /// <summary>
        /// Returns the text after the last backslash, or the whole string if there is none
        /// (LastIndexOf gives -1).
        /// </summary>
        private string GetFileName(string path)
        {
            int i = path.LastIndexOf("\\");
            return path.Substring(i + 1);
        }

        /// <summary>
        /// Returns the text after the last dot, or the whole string if there is none.
        /// </summary>
        private string GetExteName(string path)
        {
            int i = path.LastIndexOf(".");
            return path.Substring(i + 1);
        }

        /// <summary>
        /// The buffer is sized to the posted ContentLength and filled from the upload stream, then
        /// passed on with that size.
        /// </summary>
        private void InitEntity()
        {
            System.IO.Stream fs = FupFile.PostedFile.InputStream;
            int size = FupFile.PostedFile.ContentLength;
            byte[] fileBytes = new byte[size];
            fs.Read(fileBytes, 0, size);
            GetScriptByModuleName(fileBytes, size);
        }
        /// <summary>
        /// Prefix for the status messages; Page_Load switches it to the picture wording when it
        /// shows a stored picture.
        /// </summary>
        private string tips = "文件";
        protected void BtnUpload_Click(object sender, EventArgs e)
        {
          
            String path = this.FupFile.FileName;
            // The extension is kept lowercase with its dot, so "Photo.JPG" gives ".jpg". The check
            // below receives "jpg".
            string exLower = Path.GetExtension(path).ToLower();
            ViewState["Lower"] = exLower;
            if (!checkext(exLower.Replace(".", "")))
            {
                ReturnManage("上传的文件不是符合扩展名" + m_FileExtArr + "的文件");
                return;
            }
            // The check above has already used the field's list; from here on, m_FileExtArr holds
            // the site's picture extensions.
            m_FileExtArr = SiteConfig.SiteOption.UploadPicExts;
            // A field limit of zero or less falls back to the site's upload size setting.
            if (m_MaxFileSize <= 0)
                m_MaxFileSize = DataConverter.CLng(SiteConfig.SiteOption.UploadPicMaxSize);
            // The limit is in KB, so 1024 allows up to 1,048,576 bytes.
            if (FupFile.FileContent.Length > m_MaxFileSize * 1024)
            {
                ReturnManage("上传的文件超过限制的" + m_MaxFileSize + "KB大小");
                return;
            }
            // A failure while reading the bytes or building the script shows the failure message.
            // Success hides the upload controls so the file cannot be posted twice from this view.
            try
            {
                InitEntity();
                LblMessage.Text = tips+"入库成功！<a href='" + customPath2 + "Common/FileInData.aspx?Showtype=" + HttpUtility.UrlEncode((string)ViewState["Showtype"]) + "&ModelID=" + HttpUtility.UrlEncode((string)ViewState["ModelId"]) + "&FieldName=" + HttpUtility.UrlEncode((string)ViewState["FieldName"]) + "&NodeId=" + HttpUtility.UrlEncode((string)ViewState["NodeId"]) + "&re=1'>重新上传</a>";
                BtnUpload.Visible = false;
                FupFile.Visible = false;
            }
            catch
            {
                LblMessage.Text = tips + "入库失败！<a href='" + customPath2 + "Common/FileInData.aspx?Showtype=" + HttpUtility.UrlEncode((string)ViewState["Showtype"]) + "&ModelID=" + HttpUtility.UrlEncode((string)ViewState["ModelId"]) + "&FieldName=" + HttpUtility.UrlEncode((string)ViewState["FieldName"]) + "&NodeId=" + HttpUtility.UrlEncode((string)ViewState["NodeId"]) + "&re=1'>重新上传</a>";
            }
        }

        /// <summary>
        /// 检测是否符合后最的扩展名
        /// </summary>
        /// <param name="sstr">文件扩展名</param>
        /// <returns>true false</returns>
        public bool checkext(string sstr)
        {
            // An empty extension, from a file with no dot, is always refused.
            if (sstr.Length > 0)
            {
                // Dots and commas are stripped so the value cannot span two list entries.
                sstr =sstr.Replace(".", "").Replace(",", "");
                if (string.IsNullOrEmpty(m_FileExtArr))
                {
                    // This registers the error script under the same key that BtnUpload_Click's
                    // ReturnManage uses. A repeated RegisterStartupScript with the same type and
                    // key is ignored, so this message is the one sent.
                    ReturnManage("要上传文件的字段没有指定上传文件类型");
                    return false;
                }
                // Pipes become commas and the list is wrapped in commas. "jpg|png" becomes
                // ",jpg,png,", which matches ",jpg," but not ",jp,".
                string tmpfileext = m_FileExtArr.Replace("|", ","); //兼容以前的方式
                string sext = "," + tmpfileext;
                int s = (sext + ",").IndexOf("," + sstr + ",");
                if (s >= 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Builds two calls to parent.DealwithUploadPic: the Base64 content goes to element
        /// "txt_"+field and the dotless extension to "FIT_"+field. This is the same FIT_ prefix
        /// that lbtn1_Click reads the stored extension from. If UploadType is set to any other
        /// type, only an empty script block is sent.
        /// </summary>
        private void GetScriptByModuleName(byte[] fileBytes, int size)
        {
            string fieldname = ViewState["FieldName"].ToString();
            StringBuilder sb = new StringBuilder();
            string _base64Str = Bytes2String(fileBytes);
            sb.Append("<script language=\"javascript\" type=\"text/javascript\">");
            if (ViewState["UploadType"] != null)
            {
                if (ViewState["UploadType"].ToString() == "SqlType" || ViewState["UploadType"].ToString() == "SqlFile")
                {
                    sb.Append("  parent.DealwithUploadPic(\"" + _base64Str + "\",\"txt_" + fieldname + "\");parent.DealwithUploadPic(\"" + ViewState["Lower"].ToString().Replace(".", "") + "\",\"FIT_" + fieldname + "\");");
                }
            }
            else
            {
                sb.Append("  parent.DealwithUploadPic(\"" + _base64Str + "\",\"txt_" + fieldname + "\");parent.DealwithUploadPic(\"" + ViewState["Lower"].ToString().Replace(".", "") + "\",\"FIT_" + fieldname + "\");");
            }
            sb.Append("</script>");
            Page.ClientScript.RegisterStartupScript(GetType(), "UpdateParent", sb.ToString());
        }

        /// <summary>
        /// Base64 output is 4 characters for every 3 bytes, rounded up, so 3000 bytes become 4000
        /// characters in the emitted script.
        /// </summary>
        private string Bytes2String(byte[] bytes)
        {
            //使用Convert.ToBase64String()将得到image的byte数组转换为字符串
            return System.Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Empty messages are ignored. The message is placed inside a double-quoted script string.
        /// It shares the "UpdateParent" key with the upload script, so only the first one
        /// registered runs in a response.
        /// </summary>
        private void ReturnManage(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<script language=\"javascript\" type=\"text/javascript\">");
                sb.Append("   parent.DealwithUploadErrMessage(\"" + message + "\");");
                sb.Append("</script>");
                Page.ClientScript.RegisterStartupScript(GetType(), "UpdateParent", sb.ToString());
            }
        }

        /// <summary>
        /// Finds the SqlFile field whose name equals FieldName, reads its bytes and the extension
        /// stored in the matching FIT_ column, and sends them through SafeSC.DownFile. The file
        /// name is the current time as yyyyMMddHHmmss plus that extension, for example 14 digits
        /// followed by ".png". The content row is queried again for each SqlFile field in the loop.
        /// </summary>
        protected void lbtn1_Click(object sender, EventArgs e)
        {
            B_Model Model = new B_Model();
            string Gid = "";
            string ModelID = "";
            string FieldName = "";
            Gid = Request.QueryString["Gid"];
            ModelID = Request.QueryString["ModelID"];
            FieldName = Request.QueryString["FieldName"];
            M_CommonData tmpCommonData = bc.GetCommonData(DataConverter.CLng(Gid));
            DataSet GetFields = Model.ModelFieldSet(DataConverter.CLng(ModelID));
            if (GetFields != null && GetFields.Tables.Count > 0 && GetFields.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < GetFields.Tables[0].Rows.Count; i++)
                {
                    if (GetFields.Tables[0].Rows[i]["FieldType"].ToString() == "SqlFile")
                    {
                        DataRow dr = bc.Selt(tmpCommonData.TableName, tmpCommonData.ItemID).Rows[0];
                        if (GetFields.Tables[0].Rows[i]["FieldName"].ToString() == FieldName)
                        {
                               string ext = dr["FIT_" + GetFields.Tables[0].Rows[i]["FieldName"].ToString()].ToString();
                            string fileName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + "." + ext;
                            string FileColumn = GetFields.Tables[0].Rows[i]["FieldName"].ToString();
                            SafeSC.DownFile((Byte[])dr[FileColumn], fileName);
                        }
                    }
                }
            }

        }

    }
}
