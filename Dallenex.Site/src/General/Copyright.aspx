<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.Copyright" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>版权声明</h2>
  <p>本站文章版权归作者所有。</p>
</asp:Content>
