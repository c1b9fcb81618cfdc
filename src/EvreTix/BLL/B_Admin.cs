/*
 * Sends a request that is not signed in with forms authentication to the login page and stops the
 * current page there.
 */
using System;
using System.Web;
using System.Web.Security;

namespace EvreTix.BLL
{
    public class B_Admin
    {
        /// <summary>
        /// 未登录时转到登录页面并结束输出
        /// </summary>
        public void CheckIsLogin()
        {
            HttpContext context = HttpContext.Current;
            if (!context.Request.IsAuthenticated)
            {
                // RawUrl keeps the query string, so after signing in the user comes back to the
                // same page with its arguments; true ends the response here.
                context.Response.Redirect(FormsAuthentication.LoginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(context.Request.RawUrl), true);
            }
        }
    }
}
