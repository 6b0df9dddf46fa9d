<%@ Page Language="C#" Inherits="EPiServer.Social.Providers.FacebookLogin" %>
