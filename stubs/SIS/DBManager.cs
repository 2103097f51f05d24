// Stand-in for SIS (Simple IAP System, billing plug-in, not rebuilt): the player's funds per currency.
using System.Collections.Generic;

namespace SIS
{
	public static class DBManager
	{
		public static readonly Dictionary<string, int> Funds = new Dictionary<string, int>();

		public static void Reset()
		{
			Funds.Clear();
		}

		public static void IncreaseFunds(string currency, int value)
		{
			Funds[currency] = Funds.GetValueOrDefault(currency) + value;
		}
	}
}
