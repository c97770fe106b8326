/*
 * Shows a character sprite in both a normal and a silhouette renderer, together with a message. It
 * holds one callback, replaced on each CallBackCharaEff call, and invokes it with this instance
 * when the close button is clicked.
 */
using UnityEngine;

public class CharaEff : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer imgChara;
    [SerializeField]
    private SpriteRenderer imgSilhouetteChara;
    [SerializeField]
    private UnityEngine.UI.Text lblMsg;
    [SerializeField]
    private Quarotor.Common.GUI.UGUIMenuButton btnClose;

    public delegate void CharaEffCallback(CharaEff charaeff);
    private CharaEffCallback charaEffCallBack;

    public void CallBackCharaEff(CharaEffCallback callback)
    {
        charaEffCallBack = callback;
    }

    // Use this for initialization
    void Start ()
    {
        if (btnClose != null) {
            // onClick is assigned rather than added to, so this replaces any handler the button
            // already had.
            btnClose.onClick = OnClickClose;
        }
    }

    public void SetMsg(string str)
    {
        lblMsg.text = str;
    }

    public void SetCharaImg(Sprite charaSprite)
    {
        imgChara.sprite = charaSprite;
        imgSilhouetteChara.sprite = charaSprite;
    }

    private void OnClickClose(Quarotor.Common.GUI.ClickableObj sender)
    {
        // With no callback registered, clicking close does nothing.
        if (charaEffCallBack != null) {
            charaEffCallBack(this);
        }
    }

    public void ActiveBtn()
    {
        btnClose.gameObject.SetActive(true);
    }

}
