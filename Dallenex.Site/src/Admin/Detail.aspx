<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Admin.Detail" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Admin" TagPrefix="admin" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <admin:Detailer ID="Detailer" runat="server" />
</asp:Content>
