/*
 * Four limb chains, arms then legs, left before right, numbered 0 to 3.
 */
using UnityEngine;

namespace RootMotion.FinalIK {
	[System.Serializable]
	public enum FullBodyBipedChain {
		LeftArm,
		RightArm,
		LeftLeg,
		RightLeg
	}
}
