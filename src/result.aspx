<%@ Page language="c#" Codebehind="result.aspx.cs" AutoEventWireup="false" Inherits="EconomicGame.result" %>
<!DOCTYPE html>
<html>
	<head>
		<meta charset="utf-8">
		<title>Экономическая игра: результат</title>
	</head>
	<body>
		<form id="Form1" method="post" runat="server">
			<h1>Игра завершена</h1>
			<p>Протоколы игры:</p>
			<ul>
				<li><a href="output/<%= HttpUtility.UrlPathEncode(EconomicGame.CGame.log.FileLog) %>">протокол игры</a></li>
				<li><a href="output/<%= HttpUtility.UrlPathEncode(EconomicGame.CGame.log.FileShare) %>">протокол акции</a></li>
				<li><a href="output/<%= HttpUtility.UrlPathEncode(EconomicGame.CGame.log.FilePlayers) %>">протокол игроков</a></li>
			</ul>
			<asp:LinkButton id="LinkButton1" runat="server" PostBackUrl="Index.aspx">Новая игра</asp:LinkButton>
		</form>
	</body>
</html>
