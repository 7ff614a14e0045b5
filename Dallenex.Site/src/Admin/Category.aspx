<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Admin.Category" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Admin" TagPrefix="admin" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <admin:Categories ID="Categories" runat="server" />
  <admin:Categories ID="HideCategories" runat="server" />
  <admin:Categories ID="DeleteCategories" runat="server" />
  <admin:Categorier ID="Categorier" runat="server" />
</asp:Content>
