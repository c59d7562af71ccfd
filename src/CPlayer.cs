/*
 * Holds one trader's cash, share count and chosen action. The action is decided either by a fixed
 * rule comparing the share's current and previous price (str1, str2) or by a small state machine
 * (A1 on y1, A2 on y2) whose transitions read the last action through xx6–xx8. CGame drives one of
 * these per player each day.
 */
namespace EconomicGame
{
	/// <summary>
	/// Summary description for CPlayer.
	/// </summary>
	public class CPlayer
	{
		public int iAction;
		public int y1,y2;
		public int iPortfolio=0;
		public double dMoney;
		public int iStrategy=0;
		public int iID=0;

		public CPlayer()
		{
		}   //of constructor






		/// <summary>
		/// Sells when the price fell; otherwise buys, unless cash is zero or negative, in which
		/// case it also sells.
		/// </summary>
		public void str1()
		{
			if (CGame.share.dPrice < CGame.share.dPrevPrice)
				iAction = -1;
			else
				if (dMoney <= 0)
				iAction = -1;
			else
				iAction = 1;
		}
      






		/// <summary>
		/// Mirror of str1: buys after a price drop when it has cash, and sells in every other case.
		/// </summary>
		public void str2()
		{
			if (CGame.share.dPrice < CGame.share.dPrevPrice)
				if (dMoney <= 0)
					iAction = -1;
				else
					iAction = 1;
			else
				iAction = -1;
		}

 


		/// <summary>
		/// Only event 5 moves y1. Starting from y1 = 0 with iAction 0, CGame's mapping gives sell,
		/// buy, sell, buy and so on over successive days.
		/// </summary>
		public void A1(int e)
		{
			bool w6=xx6();
			bool w7=xx7();
			bool w8=xx8();
          
			switch(y1)
			{
				case 0:
				{
					if((e==5)&(w7))
						y1=2;
					break;
				}
				case 1:
				{
					if((e==5)&(w8))
						y1=2;
					break;
				}
				case 2:
				{
					if((e==5)&(w6))
						y1=1;
					break;
				}
			} //of switch
		} //of void








		/// <summary>
		/// Same shape as A1, but y2 = 0 goes to 1 first, so a fresh player's days run buy, sell,
		/// buy and so on.
		/// </summary>
		public void A2(int e)
		{
			bool w6=xx6();
			bool w7=xx7();
			bool w8=xx8();
          
			switch(y2)
			{
				case 0:
				{
					if((e==5)&(w7))
						y2=1;
					break;
				}
				case 1:
				{
					if((e==5)&(w8))
						y2=2;
					break;
				}
				case 2:
				{
					if((e==5)&(w6))
						y2=1;
					break;
				}
			} //of switch
		} //of void





		public bool xx6()
		{
			if(iAction == -1)
				return true;
			else
				return false;
		}






		public bool xx7()
		{
			if(iAction == 0)
				return true;
			else
				return false;
		}







		public bool xx8()
		{
			if(iAction == 1)
				return true;
			else
				return false;
		}

	}   //of class
}   //of namespace
