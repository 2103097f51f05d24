/*
 * Callback signatures for UI buttons, menus, scroll lists and image loads.
 */
using UnityEngine;

namespace DRANEVIK
{
	public delegate void ButtonNormalCB(GameObject obj, float val);
	/// <summary>
	/// CustomButtonCB and sideMenuCB share a signature but are distinct types, so neither converts
	/// implicitly to the other.
	/// </summary>
	public delegate void CustomButtonCB(GameObject obj, string data);
	public delegate void OptionToggleCB(GameObject obj, bool state);
	public delegate void sideMenuCB(GameObject obj, string data);
	
	public delegate void CustomScrollButtonCB(int index, string data);
	
	public delegate void fbImageDelegateCB(Texture tex);
	
	public delegate void fbDelegateCB();
}
