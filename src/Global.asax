<%@ Application Inherits="LMSWebApplication.MvcApplication" Language="C#" %>
