<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.Civilized" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>文明公约</h2>
  <p>请文明上网，尊重他人。</p>
</asp:Content>
