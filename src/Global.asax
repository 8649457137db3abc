<%@ Application Codebehind="Global.asax.cs" Inherits="pro.MvcApplication" Language="C#" %>
