using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Knows the current scene and loads the next one by its SceneType name.
	/// </summary>
	public class SceneManager : SingletonComponent<SceneManager>
	{
		private SceneType mScene = SceneType.First;

		public SceneType Scene
		{
			get { return mScene; }
		}

		public void Load(SceneType scene)
		{
			mScene = scene;
			Application.LoadLevel(scene.ToString());
		}
	}
}
