<%@ Application Language="C#" Inherits="Example.Global" %>
