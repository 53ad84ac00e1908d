// Stand-in for the Unity engine: UnityEngine.SceneManagement; a scene is the description Resources/Scenes/<name>.prefab.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		// Builds the scene's description into the scene (Single first clears every object); a scene
		// without a description adds nothing and says so.
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			GameObject scene = Resources.Load<GameObject>("Scenes/" + sceneName);
			if (mode == LoadSceneMode.Single)
				foreach (GameObject r in Host.AllObjects()) if (r.transform.parent == null) Object.Destroy(r);
			if (scene == null) { Debug.LogError("Scene '" + sceneName + "' has no description in Resources/Scenes"); return; }
			GameObject g = Object.Instantiate(scene);
			g.name = sceneName;
		}
	}
}
