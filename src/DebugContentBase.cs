/*
 * A debug UI row that shows a title and a clamped integer in child Text objects, and keeps a
 * separate unclamped value to send. Children are found by name through transform.FindChild, so the
 * prefab must contain objects named TitleStr, ValueStr, ModeStr, doBtn and the SubBtn/AddBtn
 * entries. Button and label lookups are cached on first access, and OnDestroy asks Unity to unload
 * unused assets.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// デバッグ用
/// </summary>
public class DebugContentBase : MonoBehaviour {
    /// <summary>
    /// デバッグ画面を開いたかどうかのフラグ
    /// </summary>
    public bool isOpenOtherWindow = false;

    /// <summary>
    /// 値表示用のメンバ
    /// </summary>
    public int dispValue = -1;

    /// <summary>
    /// 関数用のユニークなID
    /// </summary>
    public int debugFunctionId = 0;

    /// <summary>
    /// 表示用の情報 valueMin から valueMax の範囲に収める
    /// </summary>
    public int DispValue {
        get {
            return dispValue;
        }
        // The value is clamped to the minimum first and the maximum second. With min 0 and max 10,
        // setting 15 gives 10 and setting -3 gives 0. Both bounds default to 0, so any value
        // becomes 0 until the bounds are set. If valueMin is above valueMax, the result ends at
        // valueMax.
        set {
            dispValue = value;

            //最小値を下回った場合、最小値の値をいれる
            if (dispValue < valueMin) {
                dispValue = valueMin;
            }

            //最大値を上回った場合、最大値の値をいれる
            if (dispValue > valueMax) {
                dispValue = valueMax;
            }

            //Nullチェック
            if (this != null) {
                // The child is looked up on every set rather than through the cached valueStr.
                this.transform.FindChild("ValueStr").GetComponent<Text>().text = dispValue.ToString();
            }
        }
    }

    /// <summary>
    /// 送信用の情報
    /// </summary>
    int sendValue = 0;
    /// <summary>
    /// SendValue is not clamped and is independent of DispValue.
    /// </summary>
    public int SendValue {
        get {
            return sendValue;
        }
        set {
            sendValue = value;
        }
    }

    /// <summary>
    /// 値の最大値
    /// </summary>
    public int valueMax = 0;

    /// <summary>
    /// 値の最小値
    /// </summary>
    public int valueMin = 0;

    /// <summary>
    /// タイトル文字
    /// </summary>
    string titleStr = "";
    public string TitleStr {
        get {
            return titleStr;
        }
        set {
            titleStr = value;
            // The TitleStr child label is updated as soon as the title is assigned.
            this.transform.FindChild("TitleStr").GetComponent<Text>().text = value.ToString();
        }
    }

    /// <summary>
    /// 確定ボタン
    /// </summary>
    private UGUIMenuButton doBtn = null;
    /// <summary>
    /// The button is looked up on first access and cached. Because Unity's null check treats a
    /// destroyed button as null, a later access looks it up again.
    /// </summary>
    public UGUIMenuButton DoBtn {
        get {
            if (doBtn == null) {
                doBtn = this.transform.FindChild("doBtn").GetComponent<UGUIMenuButton>();
            }
            return doBtn;
        }
    }

    /// <summary>
    /// 選択ボタン
    /// </summary>
    private UGUIMenuButton subBtn_1 = null;
    /// <summary>
    /// The five buttons below use the same lazy lookup by child name as DoBtn.
    /// </summary>
    private UGUIMenuButton SubBtn_1 {
        get {
            if (subBtn_1 == null) {
                subBtn_1 = this.transform.FindChild("SubBtn_1").GetComponent<UGUIMenuButton>();
            }
            return subBtn_1;
        }
    }

    /// <summary>
    /// 選択ボタン
    /// </summary>
    private UGUIMenuButton subBtn_10 = null;
    private UGUIMenuButton SubBtn_10 {
        get {
            if (subBtn_10 == null) {
                subBtn_10 = this.transform.FindChild("SubBtn_10").GetComponent<UGUIMenuButton>();
            }
            return subBtn_10;
        }
    }

    /// <summary>
    /// 選択ボタン
    /// </summary>
    private UGUIMenuButton subBtn_100 = null;
    private UGUIMenuButton SubBtn_100 {
        get {
            if (subBtn_100 == null) {
                subBtn_100 = this.transform.FindChild("SubBtn_100").GetComponent<UGUIMenuButton>();
            }
            return subBtn_100;
        }
    }

    /// <summary>
    /// 選択ボタン
    /// </summary>
    private UGUIMenuButton addBtn_1 = null;
    private UGUIMenuButton AddBtn_1 {
        get {
            if (addBtn_1 == null) {
                addBtn_1 = this.transform.FindChild("AddBtn_1").GetComponent<UGUIMenuButton>();
            }
            return addBtn_1;
        }
    }

    /// <summary>
    /// 選択ボタン
    /// </summary>
    private UGUIMenuButton addBtn_10 = null;
    private UGUIMenuButton AddBtn_10 {
        get {
            if (addBtn_10 == null) {
                addBtn_10 = this.transform.FindChild("AddBtn_10").GetComponent<UGUIMenuButton>();
            }
            return addBtn_10;
        }
    }

    /// <summary>
    /// 選択ボタン
    /// </summary>
    private UGUIMenuButton addBtn_100 = null;
    private UGUIMenuButton AddBtn_100 {
        get {
            if (addBtn_100 == null) {
                addBtn_100 = this.transform.FindChild("AddBtn_100").GetComponent<UGUIMenuButton>();
            }
            return addBtn_100;
        }
    }

    /// <summary>
    /// モードを表示するテキスト
    /// </summary>
    public Text ModeStr {
        get {
            if (modeStr == null) {
                modeStr = this.transform.FindChild("ModeStr").GetComponent<Text>();
            }
            return modeStr;
        }
        // The setter copies the assigned Text's content into the label found by the getter.
        set {
            this.ModeStr.text = value.text;
        }
    }
    Text modeStr = null;

    /// <summary>
    /// 値を表示するテキスト
    /// </summary>
    Text valueStr = null;
    Text ValueStr {
        get {
            if (valueStr == null) {
                valueStr = this.transform.FindChild("ValueStr").GetComponent<Text>();
            }
            return valueStr;
        }
        // Same as ModeStr: the setter copies the assigned Text's content into the label.
        set {
            this.ValueStr.text = value.text;
        }
    }

    /// <summary>
    /// 操作
    /// </summary>
    bool isRelease = false;
    public bool IsRelease {
        get {
            return isRelease;
        }
        set {
            isRelease = value;
        }
    }

    /// <summary>
    /// isRelease is reset to false whenever the component awakes.
    /// </summary>
    void Awake() {
        isRelease = false;
    }

    /// <summary>
    /// Unloading runs asynchronously in Unity, so assets held only by this row may be freed after
    /// it is destroyed.
    /// </summary>
    void OnDestroy() {
        Resources.UnloadUnusedAssets();
    }
}
