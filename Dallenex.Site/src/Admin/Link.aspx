<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Admin.Link" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Admin" TagPrefix="admin" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <admin:Links ID="LastLinks" runat="server" />
  <admin:Links ID="ExpireLinks" runat="server" />
  <admin:Links ID="ErrorLinks" runat="server" />
  <admin:Linker ID="Linker" runat="server" />
</asp:Content>
