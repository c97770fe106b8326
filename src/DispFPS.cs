/*
 * Keeps one persistent instance that measures the frame rate over half-second windows and writes
 * the result to a UI Text label.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;

public class DispFPS : SingletonMonoBehaviour<DispFPS>
{    
    [SerializeField] //プロパティウィンドウ上で編集可能とする
    private Text lblDispTime;
    private int frameCount;
    private float elapsedTime;

    void Awake()
    {
		//Singleton で作成したので、自分自身が入っていなかったら消去する
        if (this != Instance) 
        { 
            // A duplicate removes only this component, not its GameObject.
            Destroy(this); 
            return; 
        }

        DontDestroyOnLoad(this.gameObject);
    }

	void Update()
	{
		ShowFPS();
	}
    #region FPS表示
    private void ShowFPS()
    {
        frameCount++;
        float time = Time.realtimeSinceStartup - elapsedTime;

        // Shows the average over the window; for example, 31 frames in 0.52 s shows about 59.6fps.
        // Realtime ignores timeScale.
        if (0.5f <= time)
        {
            lblDispTime.text = string.Format("{0}fps", frameCount / time);

            frameCount = 0;
            elapsedTime = Time.realtimeSinceStartup;
        }
    }
    #endregion
}
