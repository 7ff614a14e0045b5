<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.General.Ally" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>加入圈子</h2>
  <p>欢迎加入本站圈子，与大家一起交流。</p>
</asp:Content>
