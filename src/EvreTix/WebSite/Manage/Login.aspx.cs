// 登录页的替身：程序自己的登录不在这份代码里。账号在 web.config 的 credentials 里。
using System;
using System.Web.Security;
using System.Web.UI.WebControls;

namespace EvreTix.WebSite.Manage
{
    public class Login : System.Web.UI.Page
    {
        protected TextBox TxtName;
        protected TextBox TxtPassword;
        protected Label LblMessage;

        protected void BtnLogin_Click(object sender, EventArgs e)
        {
            if (FormsAuthentication.Authenticate(TxtName.Text, TxtPassword.Text))
            {
                // Sets a session-only forms cookie and redirects to ReturnUrl or the default page;
                // the tests expect this as a 302.
                FormsAuthentication.RedirectFromLoginPage(TxtName.Text, false);
                // The redirect does not stop the page, so return keeps the failure text unset.
                return;
            }
            // The same text serves a wrong name and a wrong password.
            LblMessage.Text = "用户名或密码错误";
        }
    }
}
