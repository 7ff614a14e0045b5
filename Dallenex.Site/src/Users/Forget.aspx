<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Users.Forget" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Users" TagPrefix="users" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <users:Forgeter ID="Forgeter" runat="server" />
</asp:Content>
