<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.Agreement" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>服务条款</h2>
  <p>使用本站即表示您同意本站的服务条款。</p>
</asp:Content>
