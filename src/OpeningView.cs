/// <summary>
/// オープニング画面. Nothing of it is held here but its name: it goes straight on to home,
/// under the cover it was switched in with.
/// </summary>
public class OpeningView : BaseView
{
	#region Unity
	private void Start()
	{
		sceneLoader.LoadNextScene(CommonDef.SceneNameHomeView, SceneLoader.SwitchType.ALPHA_FADE_OUT);
	}
	#endregion // Unity
}
