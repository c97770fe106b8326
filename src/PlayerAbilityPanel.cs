/*
 * Lists a player's abilities in a panel whose background grows with the list, and drives the
 * panel's show and hide animation. UpdateAbility destroys the previous rows, then either shows the
 * no-acquisition label or spawns one prefab row per ability. The rows are stacked downward 35
 * units apart and coloured for the given side. Start must capture the background's base size
 * before UpdateAbility runs, because the new height is derived from it.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.Network;

using System.Collections.Generic;

public class PlayerAbilityPanel : MonoBehaviour {

    private const float AdjustAbilityPosY = 35f;

    protected Animator refAnimator;
    public Animator animator
    {
		get{
			if (refAnimator == null) {
				refAnimator = GetComponent<Animator> ();
			}
			return refAnimator;
		}
    }

	[SerializeField]
    protected RectTransform rectTransBG;

	[SerializeField]
	protected Transform transAbilities;
	[SerializeField]
	protected Text lblNoAcquisition;
    protected Vector2 baseImgSize = Vector2.zero;
	protected List<AbilityContent> holdAbilityList = new List<AbilityContent>();

	protected readonly int HashIsShow = Animator.StringToHash("isShow");
	protected readonly int HashIsStart = Animator.StringToHash("isStart");

	protected virtual void Start()
	{
		baseImgSize = rectTransBG.sizeDelta;
	}

	public virtual void UpdateAbility(List<PlayerAbility> abilityData, PVPDef.PVPColorIndex colorIndex = PVPDef.PVPColorIndex.Blue)
	{
		foreach (AbilityContent curAbility in holdAbilityList) {
			Destroy (curAbility.gameObject);
		}
		holdAbilityList.Clear ();

        Vector3 spawnPos = Vector3.zero;

		// With no data the old rows are already gone, but the background keeps whatever size it
		// had last.
		if (abilityData == null || abilityData.Count < 1) {
			lblNoAcquisition.enabled = true;
			return;
		} else {
			lblNoAcquisition.enabled = false;
		}

		for (int loop = 0; loop < abilityData.Count; loop++) {
			AbilityContent abiliryContent = Instantiate (Resources.Load<AbilityContent> ("Prefabs/CombatView/abilityContet"));
			abiliryContent.transform.SetParent (transAbilities);
			abiliryContent.transform.localScale = Vector3.one;
			abiliryContent.transform.localPosition = spawnPos;
			spawnPos.y -= AdjustAbilityPosY;
			abiliryContent.SetAbl (abilityData [loop]);
			abiliryContent.ChangeColor (colorIndex);
			holdAbilityList.Add (abiliryContent);
		}

        Vector2 patternSize = baseImgSize;
        // Height is the base plus one step for each row after the first; with 4 abilities and a
        // base height of 100 it becomes 100 + 3 × 35 = 205.
        patternSize.y += (abilityData.Count - 1) * AdjustAbilityPosY;
		rectTransBG.sizeDelta = patternSize;
	}

	public virtual void ShowPanel(){
		// isStart is set together with isShow; HidePanel clears only isShow, so isStart stays true
		// afterwards.
		animator.SetBool (HashIsStart, true);
		animator.SetBool (HashIsShow, true);
	}
	public virtual void HidePanel(){
		animator.SetBool (HashIsShow, false);
	}
}
