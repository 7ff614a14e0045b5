<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Blogs.Read" %>
<%@ Register Assembly="Dallenex.Site.Controls" Namespace="Dallenex.Site.Controls.Blogs" TagPrefix="blogs" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <blogs:Kalendar ID="Kalendar" runat="server" />
  <blogs:Categories ID="Categories" runat="server" />
  <blogs:LastComments ID="LastComments" runat="server" />
  <blogs:TopReads ID="TopReads" runat="server" />
  <blogs:TopComments ID="TopComments" runat="server" />
  <blogs:Stater ID="Stater" runat="server" />
  <blogs:Articler ID="Articler" runat="server" />
  <blogs:Comments ID="Comments" runat="server" />
  <blogs:Commenter ID="Commenter" runat="server" />
</asp:Content>
