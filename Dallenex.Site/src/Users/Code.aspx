<%@ Page Language="C#" Inherits="Dallenex.Site.Users.Code" %>
