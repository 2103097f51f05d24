using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The level bar; UserXP hands it the level-up check.
	/// </summary>
	public class LevelPercent : MonoBehaviour
	{
		public static Interaction.CheckTheLevelDel CheckLevelUpCB;
	}
}
