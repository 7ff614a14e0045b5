<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Users.Login" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Users" TagPrefix="users" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <users:Loginer ID="Loginer" runat="server" />
</asp:Content>
