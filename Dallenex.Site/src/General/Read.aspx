<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.Read" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.General" TagPrefix="general" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <general:Reader ID="Reader" runat="server" />
</asp:Content>
