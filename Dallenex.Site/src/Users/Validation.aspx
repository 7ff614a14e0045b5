<%@ Page Language="C#" Inherits="Dallenex.Site.Users.Validation" %>
<!DOCTYPE html>
<html>
<head>
  <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
  <title>Dallenex</title>
</head>
<body>
  <form id="Form" runat="server"></form>
</body>
</html>
