<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Users.Detail" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Users" TagPrefix="users" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <users:Detailer ID="Detailer" runat="server" />
</asp:Content>
