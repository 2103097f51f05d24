/*
 * Callback taking one flag that says whether notifications are hidden.
 */
using UnityEngine;

namespace DRANEVIK
{
	public delegate void HideNotificationsDel(bool hide);
}
