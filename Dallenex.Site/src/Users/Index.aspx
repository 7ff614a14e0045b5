<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Users.Index" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Users" TagPrefix="users" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <users:Infoer ID="Infoer" runat="server" />
  <users:Sender ID="Sender" runat="server" />
</asp:Content>
