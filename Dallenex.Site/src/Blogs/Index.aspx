<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Blogs.Index" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Blogs" TagPrefix="blogs" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <blogs:Kalendar ID="Kalendar" runat="server" />
  <blogs:Categories ID="Categories" runat="server" />
  <blogs:LastComments ID="LastComments" runat="server" />
  <blogs:TopReads ID="TopReads" runat="server" />
  <blogs:TopComments ID="TopComments" runat="server" />
  <blogs:Stater ID="Stater" runat="server" />
  <blogs:Articles ID="Articles" runat="server" />
  <blogs:Pager ID="Pager" runat="server" />
</asp:Content>
