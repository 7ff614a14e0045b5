<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.Contact" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>联系我们</h2>
  <p>如有问题，请发送邮件至 webmaster@localhost。</p>
</asp:Content>
