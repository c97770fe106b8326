//報酬通信 レスポンスJSONルート
public class HMRewardResponseRoot
{
	public HMRewardData[] rewards;		// 報酬
  /// <summary>
  /// Materials comes from elsewhere in the codebase.
  /// </summary>
  public Materials mat;		// 所持素材

}

//報酬内の報酬データ
public class HMRewardData
{

	public int present_id;		//報酬受取キー
	public int id;				//報酬固有キー
	public int idx;				//配列番号
	public int kind;			//種別
	public int num;				//数
	public string title;		//報酬タイトル
	public int detail;			//詳細分類
	public string name;			//名前
	public string info;			//説明文
	public string content;		//報酬と一緒にもらえるお言葉
	public string img;			//報酬画像名
	public string date_send;	//報酬支給日時
	public string date_receipt;	//報酬受領日時
	public int state;			//状態
}
