/*
 * A menu button with a hexagon animation child and a numbered balloon, each child found by name on
 * first use and cached. Enabling the button shows the hex animation and recolors the label, and
 * SetNumber and AddNumber drive the balloon count.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;


/// <summary>
/// 六角形でアニメーションするボタン
/// </summary>
public class HomeButtonWithHexAnimation : UGUIMenuButton
{
    private Transform hexAnimation;
    private Transform HexAnimation
    {
        get
        {
            if (hexAnimation == null)
                hexAnimation = transform.FindChild("UIHexIconAnim");
            return hexAnimation;
        }
    }

    private Text lblNumber;
    private Text LabelNumber
    {
        get
        {
            if (lblNumber == null)
                lblNumber = transform.FindChild("lblNumber").GetComponent<Text>();

            return lblNumber;
        }
    }

    // 通知バルーン
    private Image dispBaloonImg;
    public Image DispBaloonImg
    {
        get
        {
            if (dispBaloonImg == null)
                dispBaloonImg = transform.FindChild("baloon").GetComponent<Image>();

            return dispBaloonImg;
        }
    }

    private Text dispNum;
    public Text DispNum
    {
        get
        {
            if (dispNum == null)
                dispNum = DispBaloonImg.transform.FindChild("dispNumText").GetComponent<Text>();

            return dispNum;
        }
    }

    /// <summary>
    /// ボタンの有効状態を設定する
    /// </summary>
    override protected void SetIsEnable()
    {
        base.SetIsEnable();

        HexAnimation.gameObject.SetActive(isEnable);
        Label.color = isEnable ? defaultColor : disableColor;
    }

    public void SetNumber(int num)
    {
        // 数値が０の場合はバルーン表示を行わない
        if (num <= 0)
        {
            // Zero or below also disables the button; the positive branch below does not set
            // IsEnable back.
            IsEnable = false;
            DispBaloonImg.enabled = false;
            DispNum.text = string.Empty;
            DispNum.enabled = false;
            return;
        }

        DispBaloonImg.enabled = true;
        DispNum.enabled = true;
        DispNum.text = num.ToString();
    }

    public void AddNumber(int num)
    {
        int updateCount = 0;
        // Empty or non-numeric text fails to parse and leaves 0; e.g. text 3 with AddNumber(-5)
        // gives -2, which hides the balloon.
        int.TryParse(DispNum.text, out updateCount);
        int addNum = updateCount + num;
        // 加算
        SetNumber(addNum);
    }
}
