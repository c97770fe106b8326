/*
 * Displays one reward in a row button: an icon from the reward resource manager's cache, a fixed
 * kind label, the title, the content text and the count. Passing null clears and hides the row.
 */
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using UnityEngine;
using UnityEngine.UI;

public class HMRewardDataRow : UGUIMenuButton {

  [SerializeField] private Image imgIcon = null; //報酬--アイコン画像
  [SerializeField] private Text txtKindName = null; //報酬--種別名
  [SerializeField] private Text txtName = null; //報酬--報酬名称
  [SerializeField] private Text txtInfo = null; //報酬--説明文
  [SerializeField] private Text txtNum = null; //報酬--数
	
  //割当
  public void SetValue( HMRewardData data)
  {
		if(data == null){
			Clear();
			return;
		}

		DebugEx.Log ( "セット前：" + CommonRes.GetItemIconsBundlePath (data.kind, data.detail));
		// Reads the icon dictionary, so IsPreloadABIcons must already have returned true, or this
		// throws NullReferenceException.
		HMRewardResourceManager.Instance.DBGDictionary();

       // 画像はbundleマネージャーから取る
		imgIcon.sprite = HMRewardResourceManager.Instance.GetDicIcon( CommonRes.GetItemIconsBundlePath( data.kind , data.detail));
		txtKindName.text = "報酬";
		txtName.text = data.title;
		txtInfo.text = data.content;
		txtNum.text = "個数: " + data.num.ToString();
		// The row is enabled and shown only when it has data; Clear undoes both.
		IsEnable = true;
		this.gameObject.SetActive (true);
  }

  //空行化
  public void Clear()
  {
		imgIcon.sprite = null;
		txtKindName.text = null;
		txtName.text = null;
		txtInfo.text = null;
		txtNum.text = null;
		IsEnable = false;
		this.gameObject.SetActive (false);

	}

}
