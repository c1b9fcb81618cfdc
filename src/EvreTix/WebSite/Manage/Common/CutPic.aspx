<%@ Page Language="C#" Inherits="manage_Common_CutPic" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>截取图片</title>
    <script type="text/javascript">
        function retn(url) {
            document.getElementById("iP").value = url;
            document.getElementById("img1").src = url;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <img id="img1" runat="server" alt="" />
        <p>图片 <input type="text" id="iP" name="iP" /></p>
        <p>缩放 <input type="text" name="iw" />x<input type="text" name="ih" /></p>
        <p>截取点 <input type="text" name="ix" />,<input type="text" name="iy" /></p>
        <p>截取 <input type="text" name="ipw" />x<input type="text" name="iph" /></p>
        <asp:Button ID="BtnCut" runat="server" Text="截取" OnClick="Cut_Click" />
    </form>
</body>
</html>
