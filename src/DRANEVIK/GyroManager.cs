using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The device gyroscope: switched on by whoever shows a gyro view.
	/// </summary>
	public class GyroManager : MonoBehaviour
	{
		public void Activate(bool on)
		{
			Input.gyro.enabled = on;
		}

		public bool Supported
		{
			get
			{
				return SystemInfo.supportsGyroscope;
			}
		}

		public Quaternion GetAttitude()
		{
			return Input.gyro.attitude;
		}
	}
}
