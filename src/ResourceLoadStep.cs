/// <summary>
/// データロードステップ定義
/// </summary>
public enum ResourceLoadStep
{
	/// <summary>
	/// none has the value 0 and is the default for an unset field of this type. Steps are declared
	/// in the order they happen (init, getData, waitResData, receiveData, end), so inserting or
	/// reordering members renumbers the later ones and changes any comparison or saved value that
	/// relies on their numbers.
	/// </summary>
	none,			//# 未処理
	init,			//# 初期化
	getData,		//# データ取得
	waitResData,	//# リソースデータ待ち
	receiveData,	//# リソースを受け取る
	end,			//# 終了
};
