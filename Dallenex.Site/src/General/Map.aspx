<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.Map" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>网站地图</h2>
  <p>首页、博客、圈子、我的帐户、新闻与友情链接。</p>
</asp:Content>
