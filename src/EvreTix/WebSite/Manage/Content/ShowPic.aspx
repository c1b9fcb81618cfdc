<%@ Page Language="C#" Inherits="EvreTix.WebSite.Manage.Content.ShowPic" %>
