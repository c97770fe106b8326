using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// HOMEシーンの情報用アイコンが表示する時刻情報を管理するための基底クラス.
/// </summary>
public class InfoTimerBase
{
	/// <summary>
	/// 残時間情報が終了したときのコールバックデリゲート.
	/// </summary>
	/// <param name="btn">ボタン.</param>
	public delegate void StateChangedCallBack(TimeInfomationButton btn);
	
	/// <summary>
	/// 開始時の残時間.
	/// </summary>
	protected float startRemainTime;
	
	/// <summary>
	/// カウント開始時の時刻.
	/// </summary>
	protected float countStartTime;
	
	/// <summary>
	/// 経過時間.
	/// </summary>
	protected float pastTime;

	/// <summary>
	/// 終了フラグ.
	/// </summary>
	protected bool isFinished;
	
	/// <summary>
	/// 現在の残時間.
	/// </summary>
	protected int currentRemainTime;
	
	/// <summary>
	/// ID.
	/// </summary>
	public int index;

	/// <summary>
	/// 対象ボタン.
	/// </summary>
	protected TimeInfomationButton timerButton;
	
	/// <summary>
	/// 情報タイプ.
	/// </summary>
	protected HMDefine.InfoType infoType = HMDefine.InfoType.None;
	
	/// <summary>
	/// 遊撃司令の情報.
	/// </summary>
	public Quarotor.Common.Network.HMOrderInfo oInfo = new Quarotor.Common.Network.HMOrderInfo();

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public InfoTimerBase()
	{
		startRemainTime = 0.0f;
		countStartTime = 0.0f;
		pastTime = 0.0f;
		index = 0;
		currentRemainTime = 0;
		infoType = HMDefine.InfoType.None;
		timerButton = null;
		isFinished = false;
	}
	
	/// <summary>
	/// 現在の残時間を参照するためのプロパティ.
	/// </summary>
	/// <value>現在の残時間.</value>
	public int CurrentRemainTime
	{
		get
		{
			return currentRemainTime;
		}
	}
	
	/// <summary>
	/// 情報タイプを参照するためのプロパティ.
	/// </summary>
	/// <value>情報タイプ.</value>
	public HMDefine.InfoType InfoType
	{
		get
		{
			return infoType;
		}
	}
	
	/// <summary>
	/// ボタンを参照するプロパティ.
	/// </summary>
	/// <value>ボタン.</value>
	public TimeInfomationButton TimerButton
	{
		get
		{
			return timerButton;
		}
		set
		{
			timerButton = value;
		}
	}

	/// <summary>
	/// プロパティ:CallBack.
	/// </summary>
	/// <value>終了時の呼び出しメソッド.</value>
	public StateChangedCallBack CallBack
	{
		get
		{
			return this.callback;
		}
		set
		{
			callback = value;
		}
	}

	/// <summary>
	/// 終了時の呼び出しメソッド.
	/// </summary>
	private StateChangedCallBack callback;

	
	/// <summary>
	/// 親オブジェクトの更新処理.
	/// 残時間計算を行う.
	/// </summary>
	public virtual bool UpdateTimer()
	{
		// 終了済みならここで終了.
		if (isFinished)
		{
			return false;
		}
		
		// カウントが切れている時の処理.
		if (!isFinished && currentRemainTime <= 0)
		{
			isFinished = true;
			if (callback != null)
			{
				callback(timerButton);
			}
			
			return true;
		}
		
		// カウント中の残時間計算.
		if (startRemainTime > pastTime)
		{
			// 前回取得時からの時間.
			pastTime = Time.realtimeSinceStartup - countStartTime;
			
			// 残り時間の計算.
			currentRemainTime = (int)(startRemainTime - pastTime);
			
			// 終了時の処理.
			if (pastTime >= startRemainTime)
			{
				isFinished = true;
				// pastTime is clamped so it never exceeds the starting time, even if the frame
				// came late.
				pastTime = startRemainTime;
				
				if (callback != null)
				{
					callback(timerButton);
				}
				
				return true;
			}
		}

		return false;
	}

	
	/// <summary>
	/// 整形した残り時間文字列を返す.
	/// </summary>
	/// <returns>整形した残り時間文字列.</returns>
	public string GetRemainTimeString()
	{
		if (isFinished)
		{
			// Once finished, the text comes from a table indexed by the InfoType value, so every
			// finishable type needs an entry there.
			return HMDefine.InfoFinishedStrs[(int)InfoType];
		}
		// Output is hours:minutes:seconds. For example, 3725 s gives 01:02:05. Hours are not
		// wrapped, so 100 hours shows as 100.
		return string.Format("{0:00}:{1:00}:{2:00}", currentRemainTime / 3600, currentRemainTime / 60 % 60, currentRemainTime % 60);
	}
}
