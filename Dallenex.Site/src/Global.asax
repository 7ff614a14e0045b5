<%@ Application Inherits="Dallenex.Site.Global" Language="C#" %>
