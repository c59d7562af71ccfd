/*
 * Models the single traded share and settles one trading day. NextIteration totals the shares
 * offered and demanded across CGame.players, fills orders in full on the short side and pro rata
 * on the long side, and pushes any rounding imbalance onto one player. It then moves the price by
 * up to 5 toward the heavier side and logs it.
 */
using System;


namespace EconomicGame
{
	/// <summary>
	/// Summary description for CShare.
	/// </summary>

	public class CShare
	{
		public double dPrice=11;
		public double dPrevPrice=10;

		public CShare()
		{
			dPrice = 11;
			dPrevPrice = 10;
		}  //of constructor






		/// <summary>
		/// Ask counts shares held by sellers; Bid counts whole shares buyers can afford at today's
		/// price, e.g. 100 money at price 11 gives 9.
		/// </summary>
		public void NextIteration()
		{

			int Ask=0, Bid=0;
			double Change=0, h=5;
          
			foreach ( CPlayer p in CGame.players ) 
				switch (p.iAction)
			{
				case -1:
				{
					Ask += p.iPortfolio;
					break;
				}
				case 0:
				{
					break;
				}
				case 1:
				{
					Bid += Convert.ToInt32(Math.Floor(p.dMoney/CGame.share.dPrice));
					break;
				}
			}

			// n nets shares bought (+) against shares sold (−); flooring in the pro-rata branches
			// can leave it nonzero.
			int n=0;
			double Sold;
			int Bought;

			foreach ( CPlayer p in CGame.players ) 
				switch (p.iAction)
			{
				case -1:
				{
					if(Ask<Bid || Ask==0)
					{
						n -= p.iPortfolio;
						p.dMoney += p.iPortfolio*CGame.share.dPrice;
						p.iPortfolio = 0;
					}
					else
					{
						// Sellers get a share of Bid proportional to their holding: with Ask 10
						// and Bid 4, a holder of 5 sells floor(5/10·4) = 2.
						Sold = p.iPortfolio;
						Sold/=Ask;
						Sold*=Bid;
						n -= Convert.ToInt32(Math.Floor(Sold));
						p.dMoney += Math.Floor(Sold)*CGame.share.dPrice;
						p.iPortfolio -= Convert.ToInt32(Math.Floor(Sold));
					}
					break;
				}
				case 0:
				{
					break;
				}
				case 1:
				{
					if(Ask>Bid || Bid==0)
					{
						n += Convert.ToInt32(Math.Floor(p.dMoney/CGame.share.dPrice));
						p.iPortfolio += Convert.ToInt32(Math.Floor(p.dMoney/CGame.share.dPrice));
						p.dMoney -= Convert.ToInt32(Math.Floor(p.dMoney/CGame.share.dPrice))*CGame.share.dPrice;
					}
					else
					{
						Bought = Convert.ToInt32(Math.Floor((p.dMoney/(CGame.share.dPrice*Bid))*Ask));
						n += Bought;
						p.dMoney -= Bought*CGame.share.dPrice;
						p.iPortfolio += Bought;
					}
					break;
				}
			}

			CPlayer P1,P2;
			// Positive n means more shares were bought than sold, so the buyer holding the most
			// shares (players[0] if no player is buying) gives up n of them at the current price.
			// Negative n does the reverse with the richest seller.
			if (n>0)
			{

				P1 = ((CPlayer)CGame.players[0]);
				foreach ( CPlayer p in CGame.players )
				{
					if( (p.iAction == 1) && (P1.iAction != 1 || p.iPortfolio>P1.iPortfolio) )
						P1=p;
				}

				P1.iPortfolio -= n;
				P1.dMoney += n*CGame.share.dPrice;
				if(P1.iPortfolio<0) CGame.log.Write("Bad player (balance>0) = " + P1.iPortfolio + "  " + n);
			}
			else
				if(n<0)
				{
					P2=((CPlayer)CGame.players[0]);
					foreach ( CPlayer p in CGame.players )
					{
						if( (p.iAction == -1) && (P2.iAction != -1 || p.dMoney>P2.dMoney) )
							P2=p;
					}

					P2.iPortfolio += Math.Abs(n);
					P2.dMoney -= Math.Abs(n)*CGame.share.dPrice;
					if(P2.iPortfolio<0) CGame.log.Write("Bad player (balance<0) = " + P2.iPortfolio);
				}


			// Change = h·(Bid−Ask)/(Ask+Bid) stays within ±5; for example, Bid 30 and Ask 10 give
			// 5·20/40 = 2.5.
			if(Ask+Bid!=0)
				Change = (Bid-Ask)*h/(Ask+Bid);
			else
				Change = 0;

			CGame.share.dPrevPrice = CGame.share.dPrice;
			CGame.share.dPrice = CGame.share.dPrice + Change;
			// A zero price is what CGame.xx9 tests to end the game, so the price is clamped to
			// exactly 0 here and the share log gets no line for this day.
			if(CGame.share.dPrice <= 0 ) 
			{
				CGame.share.dPrice = 0; 
				CGame.log.Write("Курс акции меньше меньше или равен нуля. Завершение работы.");
			}
			else
				CGame.log.LogShareTurn((""+Bid),(""+Ask),(""+CGame.share.dPrice));
		}  //of void
	}   //of class
}   //of namespace
