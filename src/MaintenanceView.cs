/*
 * Shows the in-game maintenance notice. Start shows the loading circle, fills the fixed notice
 * text, and hides the top info, side menu and material info panels that the base view reports as
 * shown. It then starts WaitForLoadConnect, which reads the maintenance period from the network
 * manager's last response JSON, appends it, and hides the loading circle. ResMaintenance is the
 * shape that JSON is deserialized into.
 */
using UnityEngine;
using System.Collections;
using Quarotor;
using UnityEngine.UI;

/// <summary>
/// Game内Maintenance画面.
/// </summary>
public class MaintenanceView : BaseView
{
    private const string MaintenanceMsg     = "りっく☆じあ～すをご利用頂きありがとうございます。\n\n";
    private const string MaintenanceMsg1    = "ただ今サーバー安定化の為メンテナンスを実施中です。\n\n";
    private const string MaintenanceMsg2    = "ご利用中の皆さまにはご不便、ご迷惑をお掛け致しますが、\n";
    private const string MaintenanceMsg3    = "何卒ご理解とご協力の程お願い申し上げます。\n\n";
    private const string MaintenanceLabel   = "◆作業予定時間◆\n";
    private const string UndecideEndTimeLabel  = "未定";
    
    /// <summary>
    /// Maintenanceの文言.
    /// </summary>
    /// <value>The maintenance messages.</value>
    private Text refMaintenanceTxt;
    /// <summary>
    /// Finds the message Text under MainCanvas/BasePanel/imgPanelBack/lblMessage once and caches
    /// it.
    /// </summary>
    public Text MaintenanceTxt {
        get {
            if( refMaintenanceTxt == null ) {
                refMaintenanceTxt = transform.FindChild( "MainCanvas/BasePanel/imgPanelBack/lblMessage" ).GetComponent<Text>();
            }
            return( refMaintenanceTxt );
        }
    }
    
    /// <summary>
    /// メンテナンス時間.
    /// </summary>
    /// <value>The maintenance time.</value>
    private string MaintenanceTime;

    /// <summary>
    /// 起動時に実行するメソッド.
    /// </summary>
    protected override void Awake()
    {
		base.Awake();
    }
    // Use this for initialization
    void Start () {
        // ローディング開始
        ShowLoadCircle();

		MaintenanceTxt.text = MaintenanceMsg + MaintenanceMsg1 + MaintenanceMsg2 + MaintenanceMsg3 + MaintenanceLabel;

        // 各種イメージ等コンポーネントを非表示にする
        if( mainFunction.IsDispTopInfo ) {
            mainFunction.HideTopInfo();
        }
        if( mainFunction.IsDispSideMenu ) {
            mainFunction.HideMenuList();
        }
        if( mainFunction.IsDispMaterialInfo ) {
            mainFunction.HideMaterialInfo();
        }

        StartCoroutine(WaitForLoadConnect());
	}
	
    /// <summary>
    /// The coroutine has no yield other than yield break, so it finishes within the StartCoroutine
    /// call.
    /// </summary>
    IEnumerator WaitForLoadConnect() {
        // objectから取得した文字列をクラスに格納し直す
        if (JsonUtil.Deserialize<ResMaintenance>(netManager.GetReponsJSON()) == null) {
            MaintenanceTxt.text += UndecideEndTimeLabel;
            
            // ローディング終了
            HideLoadCircle();
            yield break;
        }

        ResMaintenance resMaintenance = JsonUtil.Deserialize<ResMaintenance>(netManager.GetReponsJSON());

        // Rebuilds the text from scratch, so nothing appended earlier is kept.
        MaintenanceTxt.text = MaintenanceMsg + MaintenanceMsg1 + MaintenanceMsg2 + MaintenanceMsg3 + MaintenanceLabel;

        if(!string.IsNullOrEmpty( resMaintenance.start )) {
            // Example: a start of S with an empty end produces the label line followed by S ～ and
            // the undecided label.
            MaintenanceTxt.text += resMaintenance.start + " ～ ";
        } else {
            // startがnullの場合は、endもnullが来るので、startの入っていないのと同じ扱いで未定を表示して終了.
            MaintenanceTxt.text += UndecideEndTimeLabel;
            HideLoadCircle();
            yield break;
        }

        if(!string.IsNullOrEmpty( resMaintenance.end )) {
            MaintenanceTxt.text += resMaintenance.end;
        } else {
            MaintenanceTxt.text += UndecideEndTimeLabel;
        }

        // ローディング終了
        HideLoadCircle();
    }

    /// <summary>
    /// ローディング.
    /// </summary>
    public void ShowLoadCircle()
    {
        loadPanel.ShowUp(0.0f);
    }

    /// <summary>
    /// ローディング消去.
    /// </summary>
    public void HideLoadCircle()
    {
        loadPanel.Hide(0.0f);
    }

}

/// <summary>
/// レスポンスクラス.
/// </summary>
public class ResMaintenance {
    public string pid { get; set; }
    public string start { get; set; }
    public string end { get; set;}
}
