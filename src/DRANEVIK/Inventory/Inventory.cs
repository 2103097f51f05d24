using System.Collections.Generic;

namespace DRANEVIK.Inventory
{
	/// <summary>
	/// The names of the items the user owns.
	/// </summary>
	public class Inventory
	{
		private List<string> mItems = new List<string>();

		public List<string> Get()
		{
			return mItems;
		}

		public void Set(List<string> items)
		{
			mItems = items;
		}
	}
}
