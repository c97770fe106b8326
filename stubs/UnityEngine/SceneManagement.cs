// Stand-in for Unity's UnityEngine.SceneManagement: scenes are not written. Loading scene N
// (on the next frame) removes every root object not kept by DontDestroyOnLoad and makes one
// placeholder root named N carrying the MonoBehaviour class named N, when there is one
// ("BlankScene" and names without a class are empty scenes).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string m_Name;

		public string name { get { return m_Name; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { m_Name = Engine.SceneName }; }

		/// <summary>Loads at the start of the next frame.</summary>
		public static void LoadScene(string sceneName)
		{
			Engine.QueueScene(sceneName, null);
		}

		/// <summary>Loads at the start of the next frame (once allowSceneActivation is true).</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			op.manual = true;
			Engine.QueueScene(sceneName, op);
			return op;
		}
	}
}
