<%@ Application Codebehind="Global.asax.cs" Inherits="EconomicGame.Global" %>
