/*
 * Panel of sortie options: a criteria label, a scout selector cycling through none, bike and
 * helicopter, and the assist item panel. SetSUSView and SetSallyUnitSel must run before Start,
 * which wires the scout arrows and loads the first boost item into AssistItemPanel. ChangeScout
 * stores the scout type on the view and shows that scout's item count. It records the chosen scout
 * in AreaSelectData. When sorties are allowed, it enables the battle start button by the flag for
 * that scout.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
public class SallyOptionPanel : CustomBehaviour
{

    [SerializeField]
    private Text lblCriteria;
    [SerializeField]
    private SallyUnitScountInfo sallyUnitScoutInfo;
    [SerializeField]
    private AssistItemPanel refAssistItemPanel;

	private SallyUnitSelectView susView;
    private SallyUnitSel sallyUnitSet;

    private bool isEnableSally;
    private bool isEnableBike;
    private bool isEnableHeli;

	public SallyOptionPanel()
	{
	}

    public AssistItemPanel assistItemPanel
    {
        get
        {
            return refAssistItemPanel;
        }
    }

    public bool IsEnableSally
    {
        set
        {
            isEnableSally = value;
        }
    }

    public bool IsEnableBike
    {
        set
        {
            isEnableBike = value;
        }
    }

    public bool IsEnableHeli
    {
        set
        {
            isEnableHeli = value;
        }
    }

	void Start()
	{
		sallyUnitScoutInfo.btnNext.onClick = this.OnClickNext;
        sallyUnitScoutInfo.btnPreview.onClick = this.OnClickPreview;

		refAssistItemPanel.SetItemInfo (susView.sallyUnitInfoData.boost [0]);
	}

    void OnClickPreview(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
		// Wraps downward: 0 goes to 2, any other type to type minus one.
		int next = susView.scoutType <= 0 ? 2 : susView.scoutType - 1;
		ChangeScout (next);
    }

    void OnClickNext(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
		// Wraps upward: 2 goes to 0, otherwise plus one, so 1 becomes 2.
		int next = susView.scoutType >= 2 ? 0 : susView.scoutType + 1;
		ChangeScout (next);
    }

    public void SetCriteriaStr(string str)
    {
        lblCriteria.text = str;
    }

	public void SetSUSView(SallyUnitSelectView view)
	{
		susView = view;
	}

    public void SetSallyUnitSel(SallyUnitSel sus)
    {
        sallyUnitSet = sus;
    }

    public void ChangeScout(int type)
    {
        bool enable = true;
        bool chageResult = false;

        susView.scoutType = type;

        switch (susView.scoutType)
        {
        case (int)SUSResDefine.ScoutType.None:
			chageResult = sallyUnitScoutInfo.SetItemInfo ((SUSResDefine.ScoutType)susView.scoutType, 0);
            break;
        case (int)SUSResDefine.ScoutType.Bike:
			chageResult = sallyUnitScoutInfo.SetItemInfo ((SUSResDefine.ScoutType)susView.scoutType, susView.sallyUnitInfoData.item.scbike);
            break;
        case (int)SUSResDefine.ScoutType.Helicopter:
			chageResult = sallyUnitScoutInfo.SetItemInfo ((SUSResDefine.ScoutType)susView.scoutType, susView.sallyUnitInfoData.item.scheli);
            break;
        }

		// When SetItemInfo reports failure the shared selection falls back to no scout, while the
		// view keeps the requested type.
		if (chageResult) {
			SingletonMonoBehaviour<AreaSelectData>.Instance.selectScout = (SUSResDefine.ScoutType)type;
		} else {
			SingletonMonoBehaviour<AreaSelectData>.Instance.selectScout = SUSResDefine.ScoutType.None;
		}

        // When sortie is not allowed the start button is left as it is.
        if (isEnableSally)
        {
            switch (susView.scoutType)
            {
            case (int)SUSResDefine.ScoutType.None:
                sallyUnitSet.SetEnableBattleStartBtn(enable && isEnableSally);
                break;
            case (int)SUSResDefine.ScoutType.Bike:
                sallyUnitSet.SetEnableBattleStartBtn(isEnableBike && isEnableSally);
                break;
            case (int)SUSResDefine.ScoutType.Helicopter:
                sallyUnitSet.SetEnableBattleStartBtn(isEnableHeli && isEnableSally);
                break;
            }
        }
    }

    public void DisableBtns()
    {
        // Tutorial mode puts the scout info into its tutorial state and forces the bike scout.
        sallyUnitScoutInfo.SetTutorialMode();
        ChangeScout((int)SUSResDefine.ScoutType.Bike);
    }
}
