<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Default" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls" TagPrefix="site" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Blogs" TagPrefix="blogs" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.General" TagPrefix="general" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Users" TagPrefix="users" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <users:Loginer ID="Loginer" runat="server" />
  <general:LastNewses ID="LastNewses" runat="server" />
  <site:Parameter ID="Parameter" runat="server" />
  <blogs:Articles ID="Articles" runat="server" />
  <blogs:Pager ID="Pager" runat="server" />
</asp:Content>
