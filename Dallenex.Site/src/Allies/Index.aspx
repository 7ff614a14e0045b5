<%@ Page Language="C#" MasterPageFile="~/Main.master" Inherits="Dallenex.Site.Allies.Index" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
  <h2>圈子</h2>
  <p>本站圈子的成员与活动。</p>
</asp:Content>
