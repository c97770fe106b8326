/*
 * Limits an InputField by weighted length. Characters in the listed code ranges count 1 and all
 * others count 2. The check runs on every value change and again at end of edit. Once the weighted
 * total exceeds maxOfCharacterLength, the text is cut at the first character that would push the
 * running total past maxOfByteLength.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 入力禁止文字（半角・全角）を２文字カウントにする
/// UnityのバージョンがどこまでもInputFieldのLineTypeプロパティを変更する際にエラーになるため、
/// とりあえずそれを回避するために作成
/// LineTypeが変更できるようになれば、不要になる。
/// ⇒Managerにつける際にRequireComponentで強制的にInputFieldがつくようにしておく。
/// </summary>
[RequireComponent(typeof(InputField))]
public class UGUIInputFieldSupporter : MonoBehaviour 
{
	InputField refInputField;
	InputField inputField
	{
		get {
			// The InputField is fetched on first use and cached. RequireComponent guarantees that
			// one is present.
			if (refInputField == null) {
				refInputField = this.GetComponent<InputField>();
			}
			return refInputField; }
	}

	/// <summary>
	/// 半角は１，全角は２で数えて最大文字数
	/// </summary>
	[SerializeField]
	private int maxOfCharacterLength = 0;

	/// <summary>
	/// 全角でMAX入力した場合に適用される上限
	/// ⇒実質全角255バイトで表示できるようにしている
	/// </summary>
	[SerializeField]
	private int maxOfByteLength = 0;

	#region ”半角“最大文字列
	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start () 
	{
		// データの変更が行われた場合のイベントを登録
		this.inputField.onValueChanged.AddListener((string a) =>
			{
				// The lambda ignores its string argument, and the handler rereads the field's text
				// itself.
				OnValueChanged(inputField);
			});
		
		// データの変更が完了した際に呼ばれるイベントを登録
		this.inputField.onEndEdit.AddListener((string a) =>
			{
				OnEndEdit(inputField);
			});
	}

	/// <summary>
	/// 入力禁止文字（半角・全角）を２文字カウントにして、
	/// 入力文字を切り分ける
	/// </summary>
	/// <param name="str">判定する文字列</param>
	private void CheckInputCharacterLength (string str) {
		// The running total of weights: one per character in the listed ranges, two for any other
		// character.
		int characterLength = 0;
		// EditerでのLineType.SingleLineだと１文字列にしたい⇒入力文字列を１に
		for (int i = 0; i < str.Length; i++) 
		{
			// 半角の場合
			if ((str[i] >= 0x0000 && str[i] < 0x0081) ||
			    str[i] == 0xf8f0 ||
			    (str[i] >= 0xff61 && str[i] < 0xffa0) ||
			    (str[i] >= 0xf8f1 && str[i] < 0xf8f4)) 
			{
				characterLength += 1; 
			}
				// 全角の場合
			else 
			{
				characterLength += 2;
			}
		}
		
		// 入力文字の文字数が定数を上回っていたら
		if (characterLength > this.maxOfCharacterLength) 
		{
			string clipped = string.Empty;
			// The count restarts so the trimming pass can find where the running total first goes
			// over the limit.
			characterLength = 0;
			for (int i = 0; i <str.Length; i++) 
			{
				//半角の場合
				if ((str[i] >= 0x0000 && str[i] < 0x0081) ||
				    str[i] == 0xf8f0 ||
				    (str[i] >= 0xff61 && str[i] < 0xffa0) ||
				    (str[i] >= 0xf8f1 && str[i] < 0xf8f4)) 
				{
					characterLength += 1; 
				}
					// 全角の場合
				else 
				{
					characterLength += 2;
				}
				
				// 制限値を超えてしまう場合は切り落とす
				if (characterLength > this.maxOfByteLength) {
					// For example, if maxOfCharacterLength and maxOfByteLength are both 10 and the
					// text has six weight-2 characters, the total 12 triggers trimming. The sixth
					// character takes the running total to 12, more than 10, so five characters
					// remain.
					break; 
				}
				
				// Characters are appended one at a time, so the result is always a prefix of the
				// input.
				clipped += str[i].ToString();
			}
			
			// The text is rewritten only when the total exceeds the limit. Input within the limit
			// is never touched.
			this.inputField.text = clipped;
		}
	}

	/// <summary>
	/// データの変更が開始された場合のコールバック
	/// </summary>
	/// <param name="sender">Sender.</param>
	public void OnValueChanged (InputField sender)
	{
		// The sender argument is not used. The text is read from this component's own field.
		CheckInputCharacterLength(this.inputField.text);
	}

	/// <summary>
	/// データの変更が完了した場合のコールバック
	/// </summary>
	/// <param name="sender">Sender.</param>
	public void OnEndEdit (InputField sender)
	{
		// The check runs again at end of edit, so the final text is bounded even if it was changed
		// without going through onValueChanged.
		CheckInputCharacterLength(this.inputField.text);
	}

	#endregion
}
