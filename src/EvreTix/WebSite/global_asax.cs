namespace ASP
{
    /// <summary>
    /// 站点的应用程序类，页面是预编译的，所以不带 Global.asax
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
