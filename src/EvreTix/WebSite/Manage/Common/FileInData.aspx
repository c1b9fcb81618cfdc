<%@ Page Language="C#" Inherits="EvreTix.WebSite.Manage.Common.FileInData" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>文件入库</title></head>
<body>
    <form id="form1" runat="server">
        <div id="divFile" runat="server"><asp:LinkButton ID="lbtn1" runat="server" Text="下载文件" OnClick="lbtn1_Click" /></div>
        <asp:Label ID="LblMessage" runat="server" />
        <asp:Label ID="TxtView" runat="server" />
        <asp:FileUpload ID="FupFile" runat="server" />
        <asp:Button ID="BtnUpload" runat="server" Text="上传" OnClick="BtnUpload_Click" />
        <asp:RequiredFieldValidator ID="ValFile" runat="server" ControlToValidate="FupFile" ErrorMessage="请选择文件" />
    </form>
</body>
</html>
