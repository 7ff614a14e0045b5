<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Users.Redirect" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
</asp:Content>
