<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.Secrecy" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>隐私保护</h2>
  <p>本站不会向第三方透露您的个人信息。</p>
</asp:Content>
