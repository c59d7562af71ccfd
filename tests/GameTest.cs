/*
 * Integration tests that start the web app through start.sh on a free loopback port, post the
 * Index.aspx form and check the redirect and the log files the game writes under src/output.
 * Server is an xUnit class fixture shared by every GameTest fact: its constructor picks the port,
 * starts the process and waits for the start page to answer, and Dispose stops the process. Play
 * runs one game and checks the players and share logs day by day. Parallelization is turned off
 * for the whole assembly, so the facts run one after another against the one server, except the
 * last fact, which starts two games at once itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EconomicGame.Tests
{
	/// <summary>
	/// Starts the program with the README's start command (start.sh) and stops it again.
	/// </summary>
	public class Server : IDisposable
	{
		public static readonly string Root = FindRoot();
		public readonly HttpClient Client;
		private readonly Process process;

		public Server()
		{
			// Binding port 0 makes the OS choose a free port; stopping the listener releases it so
			// start.sh can bind it through the PORT variable.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			ProcessStartInfo info = new ProcessStartInfo("bash", "start.sh");
			info.WorkingDirectory = Root;
			info.UseShellExecute = false;
			info.EnvironmentVariables["PORT"] = port.ToString();
			process = Process.Start(info);
			// Redirects stay off so Play can assert the 302 and its Location; cookies stay off so
			// requests share no session.
			Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });
			Client.BaseAddress = new Uri("http://127.0.0.1:" + port + "/");
			Client.Timeout = TimeSpan.FromSeconds(60);
			// Polls once a second and gives up after 120 retries or when the script exits; Dispose
			// runs first because a constructor that throws yields no fixture for xUnit to dispose.
			for (int i = 0; !StartPageAnswers(); i++)
			{
				if (i == 120 || process.HasExited)
				{
					Dispose();
					throw new InvalidOperationException("start.sh did not serve Index.aspx");
				}
				Thread.Sleep(1000);
			}
		}

		private bool StartPageAnswers()
		{
			try
			{
				// Connection errors come out of .Result wrapped in AggregateException and count as
				// not ready, like any status other than 200.
				return Client.GetAsync("Index.aspx").Result.StatusCode == HttpStatusCode.OK;
			}
			catch (AggregateException)
			{
				return false;
			}
		}

		private static string FindRoot()
		{
			// Walks up from the test binary folder until a folder holds start.sh; TrimEnd is
			// needed because BaseDirectory ends with a separator, and GetDirectoryName would
			// otherwise return the same folder.
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "start.sh")))
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			return dir;
		}

		public void Dispose()
		{
			Client.Dispose();
			// Sends SIGTERM through the kill command, then waits for the script itself to finish.
			Process.Start("kill", "-TERM " + process.Id).WaitForExit();
			process.WaitForExit();
		}
	}

	public class GameTest : IClassFixture<Server>
	{
		private readonly Server server;

		public GameTest(Server server)
		{
			this.server = server;
		}

		private string[] Play(string button, string prefix, int gameDays, int players)
		{
			// A fresh GET supplies the WebForms hidden fields for the postback; a field not found
			// on the page is posted as an empty string.
			string page = server.Client.GetAsync("Index.aspx").Result.Content.ReadAsStringAsync().Result;
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string field in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
				form[field] = Regex.Match(page, "id=\"" + field + "\" value=\"([^\"]*)\"").Groups[1].Value;
			form["Days"] = gameDays.ToString();
			form["FileLog"] = prefix + "-log.txt";
			form["FileShare"] = prefix + "-share.txt";
			form["FilePlayers"] = prefix + "-players.txt";
			foreach (string field in new[] { "N1Players", "N2Players", "N3Players", "N4Players" })
				form[field] = players.ToString();
			// The submit button posts its own name and text, while the link case names itself in
			// __EVENTTARGET as a script postback would.
			if (button == "StartGame")
				form["StartGame"] = "Начать игру";
			else
				form["__EVENTTARGET"] = button;
			HttpResponseMessage response = server.Client.PostAsync("Index.aspx", new FormUrlEncodedContent(form)).Result;
			Assert.Equal(HttpStatusCode.Found, response.StatusCode);
			Assert.EndsWith("result.aspx", response.Headers.Location.ToString());
			string output = Path.Combine(Server.Root, "src", "output");
			string[] share = File.ReadAllLines(Path.Combine(output, prefix + "-share.txt"));
			string[] playersLog = File.ReadAllLines(Path.Combine(output, prefix + "-players.txt"));
			// Four groups of players are posted, N1 to N4, so 4 * players addition lines are
			// expected; with players = 1 that is 4.
			Assert.Equal(4 * players, playersLog.Count(l => l.Contains("Добавляется игрок")));
			// one share line a day, and a turn line for every player on each of those days
			List<string> days = share.Select(l => l.Split(':')[0]).ToList();
			Assert.True(days.Count >= 2);
			Assert.Equal(days.Count, days.Distinct().Count());
			// For example, 2 days with 1 player per group give 2 * 4 = 8 turn lines, and each of
			// ids 0 to 3 must appear once per day.
			Assert.Equal(days.Count * 4 * players, playersLog.Count(l => l.Contains(": Игрок с номером")));
			foreach (string day in days)
				for (int id = 0; id < 4 * players; id++)
					Assert.Contains(playersLog, l => l.StartsWith(day + ": Игрок с номером " + id + " ", StringComparison.Ordinal));
			return share;
		}

		private string ResultPage()
		{
			return server.Client.GetAsync("result.aspx").Result.Content.ReadAsStringAsync().Result;
		}

		[Fact]
		public void StartGameButtonPlaysTheGame()
		{
			Play("StartGame", "button", 2, 1);
			Assert.Contains("output/button-log.txt", ResultPage());
		}

		[Fact]
		public void LinkButtonPlaysTheGame()
		{
			Play("LinkButton1", "link", 2, 1);
			Assert.Contains("output/link-log.txt", ResultPage());
		}

		[Fact]
		public void GameWithoutPlayersKeepsThePrice()
		{
			// With no players there is no trade, so every share line must end with the unchanged
			// price of 11.
			Assert.All(Play("StartGame", "empty", 2, 0), l => Assert.EndsWith("новая цена = 11", l));
		}

		[Fact]
		public void LongGameWithManyPlayersRunsToTheEnd()
		{
			Play("StartGame", "long", 30, 40);
		}

		[Fact]
		public async Task TwoGamesAtOnceKeepTheirOwnLogs()
		{
			// Each game uses its own file prefix, so each Play's exact line counts would fail if
			// lines from the other game landed in its files.
			await Task.WhenAll(Task.Run(() => Play("StartGame", "first", 20, 5)), Task.Run(() => Play("LinkButton1", "second", 20, 5)));
		}
	}
}
