<%@ Page language="c#" Codebehind="Index.aspx.cs" AutoEventWireup="false" Inherits="EconomicGame.CGame" %>
<!DOCTYPE html>
<html>
	<head>
		<meta charset="utf-8">
		<title>Экономическая игра</title>
	</head>
	<body>
		<form id="Form1" method="post" runat="server">
			<h1>Экономическая игра</h1>
			<p>Количество дней: <input id="Days" type="text" value="10" runat="server"></p>
			<p>Файл протокола игры: <input id="FileLog" type="text" value="log.txt" runat="server"></p>
			<p>Файл протокола акции: <input id="FileShare" type="text" value="share.txt" runat="server"></p>
			<p>Файл протокола игроков: <input id="FilePlayers" type="text" value="players.txt" runat="server"></p>
			<p>Игроков со стратегией 1: <input id="N1Players" type="text" value="1" runat="server"></p>
			<p>Игроков со стратегией 2: <input id="N2Players" type="text" value="1" runat="server"></p>
			<p>Игроков со стратегией 3: <input id="N3Players" type="text" value="1" runat="server"></p>
			<p>Игроков со стратегией 4: <input id="N4Players" type="text" value="1" runat="server"></p>
			<p>
				<asp:Button id="StartGame" runat="server" Text="Начать игру"></asp:Button>
				<asp:LinkButton id="LinkButton1" runat="server">Начать игру</asp:LinkButton>
			</p>
		</form>
	</body>
</html>
