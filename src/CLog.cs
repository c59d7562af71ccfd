/*
 * Writes the game's text logs. The constructor creates or empties three files under CGame.HomeDir.
 * Each Log method builds one Russian-language line and appends it to the main log and, for most of
 * them, to either the players file or the share file. Every call opens its writers anew in append
 * mode and closes them before returning, so no file handle is held between calls. All paths go
 * through LogPath, which resolves a name against HomeDir and rejects names that land outside it.
 */
using System;
using System.IO;

using System.Text;




namespace EconomicGame
{
	/**
	 * Summary description for CLog.
	 */
	public class CLog
	{
		/// <summary>
		/// File names relative to CGame.HomeDir, kept so that every later call can rebuild the full
		/// path through LogPath.
		/// </summary>
		public string FileLog;
		public string FileShare;
		public string FilePlayers;

		public CLog(string filelog, string fileshare, string fileplayers)
		{
			FileLog = filelog;
			FileShare = fileshare;
			FilePlayers = fileplayers;
			// File.Create truncates an existing file, so building a new CLog starts all three logs
			// empty. The stream is closed at once because all writing happens later in append
			// mode.
			Stream F = File.Create(LogPath(FileLog));
			F.Close();
			F = File.Create(LogPath(FileShare));
			F.Close();
			F = File.Create(LogPath(FilePlayers));
			F.Close();
		}

		/// <summary>
		/// Appends name directly to HomeDir (no separator is inserted) and returns the absolute
		/// path, or throws ArgumentException when that path is not strictly inside the base
		/// directory. For example, with HomeDir c:\out\ the name a.txt gives c:\out\a.txt, while
		/// ..\a.txt resolves to c:\a.txt and is rejected. An empty or null HomeDir means the
		/// current directory.
		/// </summary>
		private static string LogPath(string name)
		{
			string dir = CGame.HomeDir ?? "";
			string baseDir = Path.GetFullPath(dir.Length == 0 ? "." : dir);
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				baseDir += Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(dir + name);
			// The length test rejects a name that resolves to the base directory itself rather
			// than to a file inside it.
			if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || fullPath.Length == baseDir.Length)
				throw new ArgumentException("Invalid log file name: " + name);
			return fullPath;
		}





		/// <summary>
		/// Action is the player's iAction as text: "1" buy, "0" pass, "-1" sell; any other value
		/// leaves the line with only the day and ID. The same line goes to both the main log and
		/// the players file.
		/// </summary>
		public void LogPlayerTurn(string ID, string Action, string Money, string Portfolio)
		{
			StreamWriter LogFile = new StreamWriter(LogPath(FileLog), true, System.Text.Encoding.Default);
			StreamWriter LogPlayers = new StreamWriter(LogPath(FilePlayers), true, System.Text.Encoding.Default);
			string Text = "День " + CGame.iCurrentDay + ": Игрок с номером ";
			Text += ID;
			switch(Action)
			{
				case "1" :
				{
					Text += " хочет купить акции (в наличии " + Money + " денег и " + Portfolio + " акций)";
					break;
				}
				case "0" :
				{
					Text += " пропускает ход";
					break;
				}
				case "-1" :
				{
					Text += " выставляет на продажу свои акции (в наличии " + Money + " денег и " + Portfolio + " акций)";
					break;
				}
			}   //of case
          
			LogFile.WriteLine(Text);
			LogFile.Flush();
			LogFile.Close();
			LogPlayers.WriteLine(Text);
			LogPlayers.Flush();
			LogPlayers.Close();
		}  //of void




		/// <summary>
		/// Strategy is the numeric index 0–3 set by CGame.AddPlayer; the line goes to the main log
		/// and the players file.
		/// </summary>
		public void LogAddingPlayer(string ID, string Money, string Portfolio, string Strategy)
		{
			StreamWriter LogFile = new StreamWriter(LogPath(FileLog), true, System.Text.Encoding.Default);
			StreamWriter LogPlayers = new StreamWriter(LogPath(FilePlayers), true, System.Text.Encoding.Default);
			string Text = "День " + CGame.iCurrentDay + ": Добавляется игрок с номером ";
			Text += ID;
			Text += ", стратегией " + Strategy;
			Text += ", деньгами " + Money;
			Text += ", акциями " + Portfolio;

			LogFile.WriteLine(Text);
			LogFile.Flush();
			LogFile.Close();
			LogPlayers.WriteLine(Text);
			LogPlayers.Flush();
			LogPlayers.Close();
		}







		/// <summary>
		/// Arguments arrive already formatted as text; the line goes to the main log and the share
		/// file.
		/// </summary>
		public void LogShareTurn(string bid, string ask, string newprice)
		{
			StreamWriter LogFile = new StreamWriter(LogPath(FileLog), true, System.Text.Encoding.Default);
			StreamWriter LogShare = new StreamWriter(LogPath(FileShare), true, System.Text.Encoding.Default);
			string Text = "День " + CGame.iCurrentDay + ": Завершен подсчет курса акции,";
			Text += " спрос = " + bid;
			Text += " предложение = " + ask;
			Text += " новая цена = " + newprice;

			LogFile.WriteLine(Text);
			LogFile.Flush();
			LogFile.Close();



			LogShare.WriteLine(Text);
			LogShare.Flush();
			LogShare.Close();
		}



		/// <summary>
		/// State is the A0 state number 0–8 being entered; other values write only the prefix. Only
		/// the main log receives these lines, and they carry no day number.
		/// </summary>
		public void LogGame(int State)

		{
			StreamWriter LogFile = new StreamWriter(LogPath(FileLog), true, System.Text.Encoding.Default);
			string Text = "Сообщение от автомата A0: ";
			switch (State)
			{

				case 0 :
				{
					Text += "Старт программы (состояние y0=0)";
					break;
				}
				case 1 :
				{
					Text += "Старт биржи (состояние y0=1)";
					break;
				}
				case 2 :
				{
					Text += "Ход игрока (состояние y0=2)";
					break;
				}
				case 3 :
				{
					Text += "Определение поведения игрока по первой стратегии (состояние y0=3)";
					break;
				}
				case 4 :
				{
					Text += "Определение поведения игрока по второй стратегии (состояние y0=4)";
					break;
				}
				case 5 :
				{
					Text += "Определение поведения игрока по третьей стратегии (состояние y0=5)";
					break;
				}
				case 6 :
				{
					Text += "Определение поведения игрока по четвертой стратегии (состояние y0=6)";
					break;
				}
				case 7 :
				{
					Text += "Подсчет курса акций (состояние y0=7)";
					break;
				}
				case 8 :
				{
					Text += "Завершение программы (состояние y0=8)";
					break;
				}
			}   //of case
			LogFile.WriteLine(Text);
			LogFile.Flush();
			LogFile.Close();
		}  //of void



		/// <summary>
		/// Appends raw text to the players file only, without a day prefix; CShare uses it for
		/// diagnostic lines and the zero-price message.
		/// </summary>
		public void Write(string text)
		{
			StreamWriter LogPlayers = new StreamWriter(LogPath(FilePlayers), true, System.Text.Encoding.Default);
			LogPlayers.WriteLine(text);
			LogPlayers.Flush();
			LogPlayers.Close();
		}
	}
}
