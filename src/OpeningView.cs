using System.Collections;
using Quarotor.Foundation;

/// <summary>
/// オープニング画面. Nothing of it is held here but its name and the room of the first home: it
/// loads the room (HomeView skips that after the opening) and goes on to home, under the cover it
/// was switched in with.
/// </summary>
public class OpeningView : BaseView
{
	#region Unity
	private IEnumerator Start()
	{
		HomeFurnituresSetting room = SingletonMonoBehaviour<HomeFurnituresSetting>.Instance;
		// The room takes its sprite renderers in its Start.
		yield return null;
		room.StartPreload(appData.playerPersonalData.furnitures);
		while (!room.IsAutoSetOnPreloadFinished())
		{
			yield return null;
		}
		sceneLoader.LoadNextScene(CommonDef.SceneNameHomeView, SceneLoader.SwitchType.ALPHA_FADE_OUT);
	}
	#endregion // Unity
}
