<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.News" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls" TagPrefix="site" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.General" TagPrefix="general" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <general:Newses ID="Newses" runat="server" />
  <site:Pager ID="Pager" runat="server" />
</asp:Content>
