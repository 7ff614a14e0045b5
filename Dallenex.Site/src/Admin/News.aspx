<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Admin.News" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Admin" TagPrefix="admin" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <admin:Newses ID="LastNewses" runat="server" />
  <admin:Newses ID="ExpireNewses" runat="server" />
  <admin:Newser ID="Newser" runat="server" />
</asp:Content>
