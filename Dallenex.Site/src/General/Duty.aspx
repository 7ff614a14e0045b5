<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.Duty" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>免责声明</h2>
  <p>本站文章仅代表作者本人观点。</p>
</asp:Content>
