using UnityEngine;

namespace DRANEVIK
{
	// No parameters
	public delegate void PopUpDelegate();
	
	// for screen orientation
	public delegate void ScreenOrientationDelegate(); 
	
	// contextSelection -> Pass no params around. We can fetch them once the ticking event has happened.
	// For example PlayerAvatar.selectedBrowStyle;
	public delegate void contextSelectionCB();	
}
