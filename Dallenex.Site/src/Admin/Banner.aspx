<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Admin.Banner" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Admin" TagPrefix="admin" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <admin:Banners ID="Banners" runat="server" />
  <admin:Banners ID="ExpireBanners" runat="server" />
  <admin:Bannerer ID="Bannerer" runat="server" />
</asp:Content>
