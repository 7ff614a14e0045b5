<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Users.Article" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls" TagPrefix="site" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Admin" TagPrefix="admin" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <admin:Articles ID="Articles" runat="server" />
  <site:Pager ID="Pager" runat="server" />
</asp:Content>
