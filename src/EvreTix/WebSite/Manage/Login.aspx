<%@ Page Language="C#" Inherits="EvreTix.WebSite.Manage.Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>登录</title></head>
<body>
    <form id="form1" runat="server">
        <p>用户名 <asp:TextBox ID="TxtName" runat="server" /></p>
        <p>密码 <asp:TextBox ID="TxtPassword" runat="server" TextMode="Password" /></p>
        <asp:Button ID="BtnLogin" runat="server" Text="登录" OnClick="BtnLogin_Click" />
        <asp:Label ID="LblMessage" runat="server" />
    </form>
</body>
</html>
