/*
 * Base page for the Manage pages, giving them the Manage folder's path.
 */
using System;
using System.Web;

namespace EvreTix.BLL
{
    /// <summary>
    /// 后台管理页面的基类
    /// </summary>
    public class CustomerPageAction : System.Web.UI.Page
    {
        /// <summary>
        /// 管理目录的路径，带结尾的斜杠
        /// </summary>
        protected string customPath2
        {
            // ToAbsolute puts the application's virtual root in front, e.g. /Manage/ at the site
            // root.
            get { return VirtualPathUtility.ToAbsolute("~/Manage/"); }
        }
    }
}
