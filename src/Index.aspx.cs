/*
 * Web page that runs a whole stock-market game in one request: a click locks the shared player
 * list, feeds event 0 to the state machine A0, and redirects to result.aspx once it returns. A0
 * moves through setup (z1), one turn per player dispatched by strategy (z3, z4, A1, A2), a market
 * step (z5) and, after the configured days or a zero price, a reset (z6). Each action re-enters A0
 * with the next event, which the running call queues and handles in its own loop. The market,
 * player list, log and counters are static, so all requests share them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace EconomicGame
{
	/// <summary>
	/// Summary description for CGame.
	/// </summary>
	public class CGame : System.Web.UI.Page
	{

		protected System.Web.UI.HtmlControls.HtmlInputText Days;
		protected System.Web.UI.HtmlControls.HtmlInputText FileLog;
		protected System.Web.UI.HtmlControls.HtmlInputText FileShare;
		protected System.Web.UI.HtmlControls.HtmlInputText FilePlayers;
		protected System.Web.UI.HtmlControls.HtmlInputText N1Players;
		protected System.Web.UI.HtmlControls.HtmlInputText N2Players;
		protected System.Web.UI.HtmlControls.HtmlInputText N3Players;
		protected System.Web.UI.WebControls.Button StartGame;
		protected System.Web.UI.HtmlControls.HtmlInputText N4Players;
		/// <summary>
		/// These static fields are shared by every page instance and request; z1 refills them and
		/// z6 resets them.
		/// </summary>
		public static CShare share=new CShare();
		public static ArrayList players=new ArrayList();


		public static CLog log;
		public static string HomeDir="c:\\";
		public static int iCurrentDay=0;
		public static int iCurrentPlayer=0;

		public Random rand = new Random();
		/// <summary>
		/// State of A0. It is a per-instance field, so every request starts at 0.
		/// </summary>
		public int y0=0;
		// A0 called from within A0 leaves its event here, and the outer call takes it in turn
		private bool bInA0=false;
		private int iNextEvent=-1;

		protected System.Web.UI.WebControls.LinkButton LinkButton1;
		//Обработчики событий
		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.StartGame.Click += new System.EventHandler(this.StartGame_Click);
			this.LinkButton1.Click += new System.EventHandler(this.LinkButton1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void StartGame_Click(object sender, System.EventArgs e)
		{

			// players is never reassigned (only cleared), so locking it keeps concurrent requests
			// from running A0 over the same static state at once.
			lock(players)
				A0(0);
			this.Response.Redirect("result.aspx");
		}

		/// <summary>
		/// Trace for one strategy-0 player and Days = 0: event 0 takes state 0→1 (z1), event 1
		/// gives 1→2, and event 2 gives 2→3 (str1). Event 3 returns to 2; now every player has
		/// moved, so 2→7 (z5, day 1). Finally, event 4 with day == Days+1 gives 7→8 (z6).
		/// </summary>
		public void A0(int e)
		{
			if(bInA0)
			{
				iNextEvent=e;
				return;
			}
			bInA0=true;
		next:
			bool wx0=xx0();
			bool wx1=xx1();
			bool wx2=xx2();
			bool wx3=xx3();
			bool wx4=xx4();
			bool wx5=xx5();
			bool wx9=xx9();
          
			// Actions run only when the state actually changes, so an event that matches no
			// transition does nothing.
			int tmpY0=y0;
			switch(y0)
			{
				case 0:
				{
					y0=1;
					break;
				}
				case 1:
				{
					if(e==1)
						y0=2;
					break;
				}
				case 2:
				{
					if(wx0)
						y0=7;
					else
						if((e==2)&(wx2))
						y0=3;
					else
						if((e==2)&(wx3))
						y0=4;
					else
						if((e==2)&(wx4))
						y0=5;
					else
						if((e==2)&(wx5))
						y0=6;
					break;
				}
				case 3:
				{
					if(e==3)
						y0=2;
					break;
				}
				case 4:
				{
					if(e==3)
						y0=2;
					break;
				}
				case 5:
				{
					if(e==3)
						y0=2;
					break;
				}
				case 6:
				{
					if(e==3)
						y0=2;
					break;
				}
				case 7:
				{
					// A zero price ends the game regardless of the event.
					if((e==4)&(wx1) || wx9)
						y0=8;
					else
						if((e==4)&(!wx1))
						y0=2;
					break;
				}
			} //of switch

			if (tmpY0!=y0)
				switch(y0)
			{
				case 0:
				{
					break;
				}
				case 1:
				{
					z1();
					A0(1);
					break;
				}
				case 2:
				{
					z2();
					A0(2);
					break;
				}
				case 3:
				{
					z3();
					A0(3);
					break;
				}
				case 4:
				{
					z4();
					A0(3);
					break;
				}
				// States 5 and 6 make no A0 call here because CGame.A1 and A2 send event 3
				// themselves.
				case 5:
				{
					A1(5);
					break;
				}
				case 6:
				{
					A2(5);
					break;
				}
				case 7:
				{
					z5();
					A0(4);
					break;
				}
				case 8:
				{
					z6();
					break;
				}
			} //of switch
			// The loop continues for as long as the action just run has queued another event,
			// which lets the whole game finish inside the outermost call.
			if(iNextEvent>=0)
			{
				e=iNextEvent;
				iNextEvent=-1;
				goto next;
			}
			bInA0=false;
		} //of void





		// Неинтерпретируемые функции
		public void z1()
		{
            // Setup: the log files are created under the site's output folder, and N1–N4 players
            // are added with strategies 0–3 in that order, so player IDs are grouped by strategy.
            // A non-numeric count makes Convert.ToInt32 throw FormatException.
            HomeDir = Server.MapPath("output/");
			players.Clear();
			log = new CLog(FileLog.Value, FileShare.Value, FilePlayers.Value);
			log.LogGame(0);
			log.LogGame(1);
			iCurrentDay = 0;

			for (int i=0; i < Convert.ToInt32(N1Players.Value); i++)
				AddPlayer(0);

			for (int i=0; i < Convert.ToInt32 (N2Players.Value); i++)
				AddPlayer(1);

			for (int i=0; i < Convert.ToInt32(N3Players.Value); i++)
				AddPlayer(2);

			for (int i=0; i < Convert.ToInt32(N4Players.Value); i++)
				AddPlayer(3);
		} //of void







		/// <summary>
		/// Holdings are 0–99 shares, with cash equal to their value at the current price; e.g. 40
		/// shares at 11 gives 440. iID equals the list index, which is what iCurrentPlayer walks
		/// through.
		/// </summary>
		public void AddPlayer(int iStrategy)
		{
			CPlayer p = new CPlayer();
			p.iPortfolio = rand.Next()%100;
			p.dMoney = p.iPortfolio * share.dPrice;
			p.iStrategy = iStrategy;
			p.iAction = 0;
			p.iID = players.Count;
			players.Add(p);
			log.LogAddingPlayer( (""+(p.iID)), (""+(p.dMoney)), (""+(p.iPortfolio)), (""+(p.iStrategy)) );
		}






		public void z2()
			{
				log.LogGame(2);
			}






		public void z3()
		{
			// Advances iCurrentPlayer only when the strategy matches; A0 enters this state only
			// after xx2 has confirmed it.
			CPlayer p = (CPlayer)players[iCurrentPlayer];
			if (p.iStrategy==0) 
			{
				log.LogGame(3);
				p.str1();
				log.LogPlayerTurn((""+(p.iID)), (""+(p.iAction)), (""+(p.dMoney)), (""+(p.iPortfolio)) );
				iCurrentPlayer++;
			}
		}






		public void z4()
		{
			CPlayer p=(CPlayer)players[iCurrentPlayer];
			if (p.iStrategy==1) 
			{
				log.LogGame(4);
				p.str2();
				log.LogPlayerTurn((""+(p.iID)), (""+(p.iAction)), (""+(p.dMoney)), (""+(p.iPortfolio)) );
				iCurrentPlayer++;
			}
		}







		public void z5()
		{
			log.LogGame(7);
			// The turn counter goes back to 0 before the market settles, so the next day starts
			// with the first player.
			iCurrentPlayer = 0;
			share.NextIteration();
			iCurrentDay ++;
		}







		public void z6()
		{
			log.LogGame(8);
			// Restores the CShare constructor prices and sets y0 back to 0, so a later click can
			// start a new game.
			share.dPrevPrice = 10;
			share.dPrice = 11;
			players.Clear();
			iCurrentDay=0;
			iCurrentPlayer=0;
			y0 = 0;
		}







		public void A1(int e)
		{
			CPlayer p = (CPlayer)(players[iCurrentPlayer]);
			if (p.iStrategy == 2)
			{
				log.LogGame(5);
				p.A1(e);
				// Maps y1 to an action: 0 pass, 1 buy, 2 sell.
				if(p.y1==0) p.iAction=0;
				if(p.y1==1) p.iAction=1;
				if(p.y1==2) p.iAction=-1;
				log.LogPlayerTurn((""+(p.iID)),(""+(p.iAction)),(""+(p.dMoney)),(""+(p.iPortfolio)));
				iCurrentPlayer++;
			}
			A0(3);
		} // of void





		public void A2(int e)
		{
			CPlayer p = (CPlayer)(players[iCurrentPlayer]);
			if (p.iStrategy == 3)
			{
				log.LogGame(6);
				p.A2(e);
				if(p.y2==0) p.iAction=0;
				if(p.y2==1) p.iAction=1;
				if(p.y2==2) p.iAction=-1;
				log.LogPlayerTurn((""+(p.iID)),(""+(p.iAction)),(""+(p.dMoney)),(""+(p.iPortfolio)));

				iCurrentPlayer = iCurrentPlayer +1;
			}
			A0(3);
		} //of void



		public bool xx0()
		{
			return (iCurrentPlayer == players.Count);
		}

		public bool xx1()
		{
			// Compared with Days+1 because the day counter is raised after each market step: Days
			// = 3 stops after the fourth market step.
			return (iCurrentDay == Convert.ToInt32(Days.Value)+1 );
		}

		public bool xx2()
		{
			// The guard keeps players[iCurrentPlayer] from indexing past the end once every player
			// has moved, and keeps the test false during setup.
			if(y0>1 && !xx0())
			{
				CPlayer P = ((CPlayer)(players[iCurrentPlayer]));
				return (0 == P.iStrategy);
			}
			else
				return false;
		}

		public bool xx3()
		{
			if(y0>1 && !xx0())
			{
				CPlayer P = ((CPlayer)(players[iCurrentPlayer]));
				return (1 == P.iStrategy);
			}
			else
				return false;
		}

		public bool xx4()
		{
			if(y0>1 && !xx0())
			{
				CPlayer P = ((CPlayer)(players[iCurrentPlayer]));
				return (2 == P.iStrategy);
			}
			else
				return false;
		}

		public bool xx5()
		{
			if(y0>1 && !xx0())
			{
				CPlayer P = ((CPlayer)(players[iCurrentPlayer]));
				return (3 == P.iStrategy);
			}
			else
				return false;
		}

		public bool xx9()
		{
			return (share.dPrice == 0);
		}

		/// <summary>
		/// Behaves exactly like StartGame_Click.
		/// </summary>
		private void LinkButton1_Click(object sender, System.EventArgs e)
		{
			lock(players)
				A0(0);
			this.Response.Redirect("result.aspx");
		}
         
	} //of class
}//of namespace
