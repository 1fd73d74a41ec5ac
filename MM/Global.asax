<%@ Application Codebehind="Global.asax.cs" Inherits="MM.MvcApplication" Language="C#" %>
