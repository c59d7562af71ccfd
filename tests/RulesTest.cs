/*
 * Unit tests of the game rules that work directly on CGame's static state: the players list,
 * share, current day, HomeDir and log. The constructor gives each test a fresh temporary HomeDir
 * and resets that state, and Dispose clears the players and deletes the folder. Because the state
 * is static, these tests rely on the assembly-wide ban on parallel runs. Most tests create a CLog
 * first, then add players and call share.NextIteration, which moves shares and money and writes
 * the logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace EconomicGame.Tests
{
	/// <summary>
	/// The rules of the game, run on CGame's static players, share and log in a fresh folder.
	/// </summary>
	public class RulesTest : IDisposable
	{
		private readonly string folder;

		public RulesTest()
		{
			folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(folder, "home"));
			// HomeDir ends with a separator because log paths are built by concatenation, as in
			// CGame.HomeDir + "share.txt".
			CGame.HomeDir = Path.Combine(folder, "home") + Path.DirectorySeparatorChar;
			CGame.players.Clear();
			CGame.share = new CShare();
			CGame.iCurrentDay = 0;
		}

		public void Dispose()
		{
			CGame.players.Clear();
			Directory.Delete(folder, true);
		}

		private static CPlayer AddPlayer(int iAction, int iPortfolio, double dMoney)
		{
			CPlayer p = new CPlayer();
			p.iAction = iAction;
			p.iPortfolio = iPortfolio;
			p.dMoney = dMoney;
			CGame.players.Add(p);
			return p;
		}

		[Theory]
		[InlineData(10, 1100, 100)]
		[InlineData(100, 110, 10)]
		public void SharesAndMoneyChangeHandsAtTheOldPrice(int offered, double money, int asked)
		{
			CGame.log = new CLog("log.txt", "share.txt", "players.txt");
			CPlayer seller = AddPlayer(-1, offered, 0);
			CPlayer buyer = AddPlayer(1, 0, money);
			CPlayer passer = AddPlayer(0, 7, 70);

			CGame.share.NextIteration();

			Assert.Equal(offered - 10, seller.iPortfolio);
			Assert.Equal(110, seller.dMoney, 6);
			Assert.Equal(10, buyer.iPortfolio);
			Assert.Equal(money - 110, buyer.dMoney, 6);
			Assert.Equal(7, passer.iPortfolio);
			Assert.Equal(70, passer.dMoney);
			Assert.Equal(11, CGame.share.dPrevPrice);
			Assert.Equal(11 + (asked - offered) * 5.0 / (asked + offered), CGame.share.dPrice, 6);
			Assert.Single(File.ReadAllLines(CGame.HomeDir + "share.txt"));
		}

		[Theory]
		[InlineData(1, 3, 2, 22)]
		[InlineData(2, 1, 1, 11)]
		[InlineData(1, 0, 1, 5)]
		public void LeftOverSharesStayWithTheTraders(int sellers, int shares, int buyers, double money)
		{
			CGame.log = new CLog("log.txt", "share.txt", "players.txt");
			CPlayer passer = AddPlayer(0, 7, 70);
			for (int i = 0; i < sellers; i++)
				AddPlayer(-1, shares, 0);
			for (int i = 0; i < buyers; i++)
				AddPlayer(1, 0, money);

			CGame.share.NextIteration();

			Assert.Equal(7, passer.iPortfolio);
			Assert.Equal(70, passer.dMoney);
			Assert.Equal(7 + sellers * shares, CGame.players.Cast<CPlayer>().Sum(p => p.iPortfolio));
			Assert.All(CGame.players.Cast<CPlayer>(), p => Assert.True(p.iPortfolio >= 0 && p.dMoney >= 0));
		}

		[Fact]
		public void PriceStaysWhenNobodyTrades()
		{
			CGame.log = new CLog("log.txt", "share.txt", "players.txt");
			AddPlayer(0, 5, 50);

			CGame.share.NextIteration();

			Assert.Equal(11, CGame.share.dPrice);
			Assert.Equal(11, CGame.share.dPrevPrice);
		}

		[Fact]
		public void PriceThatFallsBelowZeroIsSetToZeroAndEndsTheGame()
		{
			CGame.log = new CLog("log.txt", "share.txt", "players.txt");
			CGame.share.dPrice = 3;
			AddPlayer(-1, 10, 0);

			CGame.share.NextIteration();

			Assert.Equal(0, CGame.share.dPrice);
			Assert.Contains("Курс акции", File.ReadAllText(CGame.HomeDir + "players.txt"));
			Assert.Empty(File.ReadAllLines(CGame.HomeDir + "share.txt"));
			Assert.True(new CGame().xx9());
		}

		[Theory]
		[InlineData(10, 11, 100, -1, 1)]
		[InlineData(10, 11, 0, -1, -1)]
		[InlineData(11, 10, 100, 1, -1)]
		[InlineData(11, 10, 0, -1, -1)]
		public void StrategiesActOnThePriceTrendAndMoneyLeft(double price, double prevPrice, double money, int action1, int action2)
		{
			CGame.share.dPrice = price;
			CGame.share.dPrevPrice = prevPrice;
			CPlayer p = new CPlayer();
			p.dMoney = money;

			p.str1();
			Assert.Equal(action1, p.iAction);
			p.str2();
			Assert.Equal(action2, p.iAction);
		}

		[Fact]
		public void AutomataA1AndA2AlternateFromAPassingStart()
		{
			CPlayer p1 = new CPlayer();
			CPlayer p2 = new CPlayer();
			List<int> states1 = new List<int>();
			List<int> states2 = new List<int>();
			// Each automaton state is fed back as an action: state 0 passes, 1 buys and 2 sells;
			// from a new player A1 must go 2, 1, 2, 1 and A2 must go 1, 2, 1, 2.
			int[] actions = { 0, 1, -1 };
			for (int day = 0; day < 4; day++)
			{
				p1.A1(5);
				p1.iAction = actions[p1.y1];
				states1.Add(p1.y1);
				p2.A2(5);
				p2.iAction = actions[p2.y2];
				states2.Add(p2.y2);
			}
			Assert.Equal(new[] { 2, 1, 2, 1 }, states1);
			Assert.Equal(new[] { 1, 2, 1, 2 }, states2);
		}

		[Theory]
		[InlineData("../outside.txt")]
		[InlineData("")]
		public void LogNameOutsideHomeDirIsRefused(string name)
		{
			// A name that leaves HomeDir, or an empty name, must throw before any file is created
			// anywhere under the test folder.
			Assert.Throws<ArgumentException>(() => new CLog(name, "share.txt", "players.txt"));
			Assert.Empty(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
		}
	}
}
