<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.About" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>关于我们</h2>
  <p>Dallenex 是一个记录文章、评论与新闻的博客网站。</p>
</asp:Content>
