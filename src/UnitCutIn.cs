/*
 * Plays one unit's cut-in animation in combat. StartUp disables the Animator, runs a setup routine
 * chosen by CutInType to lay out sorting orders, labels and skill icon positions, and adds damage
 * smoke for the unit's state. Every setup routine ends in WaitLoadRoutine. That routine waits for
 * CombatResourceManager to finish loading the stand sprite, applies it, starts loading the next
 * reserved unit and only then enables the Animator. Animation events drive the sound methods and
 * FinishCutIn, which unloads the sprite texture and sets the flag that IsFinishAnimation reports;
 * a tap can skip ahead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.Audio;

/// <summary>
/// ユニットのカットインアニメ
/// </summary>
public class UnitCutIn : MonoBehaviour {
	public delegate void MLRSSECallBack ();
	public delegate void CaptureUnitVoiceCallBack ();

	public enum CutInType
	{
		// 攻撃（キャラ側）時
		Attack,
		// カウンター攻撃時
		CounterAttack,
		// ステート変更ユニット
		StateChange,
		// 支配カットイン専用
		Special_Kokone,
		// 必殺スキル　スキル名表示
		SkillNameCutIn,
		// 反撃時　スキル名表示
		CounterSkillNameCutIn,
		// 戦術スキルありで、自分が強化（プレイヤーユニット、エネミーユニット問わず）
		SkillUpEffect,
		// 戦術スキルにより、自分が弱体化した時（プレイヤーユニット、エネミーユニット問わず）
		SkillDownEffect,
		// 反撃時　戦術スキルありで、自分が強化（プレイヤーユニット、エネミーユニット問わず）
		CounterSkillUpEffect,
		// 反撃時　戦術スキルにより、自分が弱体化した時（プレイヤーユニット、エネミーユニット問わず）
		CounterSkillDownEffect,
		// ギガント範囲攻撃
		RaidBossAreaAttack
	}

	const string KokoneCaptureVoicePath = "Sounds/Voice/kokone/wg_60001_event_capture";

	/// <summary>
	/// 奥に表示するオブジェクトのソーティングオーダー
	/// </summary>
	[SerializeField]
	int baseSortingOrder;

	#region !!! SE !!!
	// 汎用カットインSE演出用サウンドクリップ
	[SerializeField]
	AudioClip cutinSound;
	// サブSE1
	[SerializeField]
	AudioClip subSE;
	// サブチャージ用SE
	[SerializeField]
	AudioClip subChargeSE;
	// サブ爆発SE
	[SerializeField]
	AudioClip subExplosionSE;
	#endregion

#region // !!! プロパティ群 !!!

#region ユニットの立ち絵 (Load)
	// ユニットの立ち絵
	SpriteRenderer imgChara;
	/// <summary>
	/// The getters below find their child by name on first use and cache it; a missing child throws
	/// on that first access, except in ImageCaption, which returns null.
	/// </summary>
	SpriteRenderer ImageCharacter {
		get {
			if(imgChara == null) {
				imgChara	=	transform.FindChild("imgCharacterStand").GetComponent<SpriteRenderer>();
			}
			return imgChara;
		}
	}
#endregion

#region キャプション(Load)
	// キャプション
	SpriteRenderer imgCaption;
	SpriteRenderer ImageCaption {
		get {
			if(imgCaption == null) {
				// スキルが無い場合、nullになる。
				if(transform.FindChild("Caption") == null) {
					// Nothing is cached in this case, so each later access searches again and
					// returns null again while Caption is absent.
					return null;
				}
				else {
					imgCaption	=	transform.FindChild("Caption/imgCaption").GetComponent<SpriteRenderer>();
				}
			}
			return imgCaption;
		}
	}
#endregion

#region ラベルの背景 (Load)
	// ラベルの背景
	SpriteRenderer imgLabelBack;
	SpriteRenderer ImageLabelBack {
		get {
			if(imgLabelBack == null) {
				imgLabelBack	=	transform.FindChild("imgLabelBack").GetComponent<SpriteRenderer>();
			}
			return imgLabelBack;
		}
	}
#endregion

#region ラベル (Load)
	// ラベルコンポーネント
	Canvas lblCanvas;
	Canvas LabelCanvas {
		get {
			if(lblCanvas == null) {
				lblCanvas	=	transform.FindChild("Canvas").GetComponent<Canvas>();
			}
			return lblCanvas;
		}
	}

	RectTransform basePanel;
	RectTransform BasePanel {
		get {
			if (basePanel == null) {
				basePanel	=	transform.Find("Canvas/basePanel").GetComponent<RectTransform>();
			}
			return basePanel;
		}
	}
		
	Text lblWeaponName;
	Text LabelWeaponName {
		get {
			if(lblWeaponName == null) {
				lblWeaponName	=	LabelCanvas.transform.FindChild("basePanel").FindChild("lblWeaponName").GetComponent<Text>();
			}
			return lblWeaponName;
		}
	}

	Text lblSkillName;
	Text LabelSkillName {
		get {
			if(lblSkillName == null) {
				lblSkillName	=	LabelCanvas.transform.FindChild("basePanel").FindChild("lblSkillName").GetComponent<Text>();
			}
			return lblSkillName;
		}
	}
#endregion

#region スキルアイコン
	SpriteRenderer sprSkillIcon;
	SpriteRenderer SpriteSkillIcon {
		get {
			if (sprSkillIcon == null) {
				sprSkillIcon	=	transform.FindChild("Skill_Icon").GetComponent<SpriteRenderer>();
			}
			return sprSkillIcon;
		}
	}
#endregion

#region スキル・詳細
		Text lblSkillDetail;
		Text LabelSkillDetail {
			get {
				if(lblSkillDetail == null) {
					lblSkillDetail 	=	LabelCanvas.transform.FindChild("basePanel").FindChild("lblSkillDetail").GetComponent<Text>();
				}
				return lblSkillDetail;
			}
		}
#endregion

#region スキルエフェクト
	ParticleSystem skillEffect;
	ParticleSystem SkillEffect {
		get {
			if(skillEffect == null) {
				skillEffect	=	transform.FindChild("Effect").GetComponent<ParticleSystem>();
			}
			return skillEffect;
		}
	}

	GameObject skillIconAnim;
	GameObject SkillIconAnim {
		get {
			if(skillIconAnim == null) {
				skillIconAnim	=	transform.FindChild("Anim").gameObject;
			}
			return skillIconAnim;
		}
	}

#endregion

	Transform refSpark;
	/// <summary>
	/// Finds the same "Anim" child as SkillIconAnim; StateChange hides it, and WaitLoadRoutine
	/// shows it again once the sprite is loaded.
	/// </summary>
	Transform Spark {
		get {
			if(refSpark == null) {
				refSpark	=	transform.FindChild("Anim");
			}
			return refSpark;
		}
	}

	Transform refCaption;
	Transform Caption {
		get {
			if( refCaption == null) {
				refCaption	=	transform.FindChild("Caption");
			}
			return refCaption;
		}
	}

#endregion

	/// <summary>
	/// 終了フラグ
	/// </summary>
	bool isFinishAnimation;
	/// <summary>
	/// Disabled in StartUp and enabled only by WaitLoadRoutine, so the clip cannot start before the
	/// stand sprite is assigned.
	/// </summary>
	Animator cutInAnimator;

	/// <summary>
	/// Lets a tap skip ahead only once per StartUp.
	/// </summary>
	bool isFastForwardFlag;

	#region 後始末に使用 (フィールド)
	/// <summary>
	/// Unit whose cut-in sprite WaitLoadRoutine starts loading after this one's sprite is applied;
	/// null means there is nothing to preload.
	/// </summary>
	CombatUnitObj nextReserveUnit;
	#endregion
	#region ライフゲージの煙演出に使用
	CharacterStandDamageSmoke damageSmoke;
	#endregion

	void OnDestroy() {
		
	}

	/// <summary>
	/// カットインの開始
	/// </summary>
	public void StartUp(CutInType cutInType, CombatUnitObj unit){
		this.StartUp(cutInType, unit, null);
	}
	public void StartUp(CutInType cutInType, CombatUnitObj unit, CombatUnitObj reserveUnit){
		cutInAnimator = this.GetComponent<Animator>();
		cutInAnimator.enabled = false;
		isFastForwardFlag = false;

		// Headquarters units get no cut-in: the finish flag is set at once and no layout, sprite
		// load or smoke happens, so the caller can continue immediately.
		if(unit.Data.unitType == UnitDef.UnitType.Headquarters) {
			isFinishAnimation = true;
			return;
		}

		this.nextReserveUnit	=	reserveUnit;

		// アニメーションが終わる前にシーンを進めないようにする
		isFinishAnimation = false;

		// CounterSkillNameCutIn, CounterSkillUpEffect and CounterSkillDownEffect share the setup of
		// their non-counter counterparts.
		switch(cutInType) {
		case CutInType.Attack:
		case CutInType.CounterAttack:
			StartUpTypeAttack(unit);
			break;

		case CutInType.StateChange:
			StartUpTypeStateChange(unit);
			break;

		case CutInType.Special_Kokone:
			StartUpTypeSpKokone(unit);
			break;
		
		case CutInType.SkillNameCutIn: 	// 必殺スキルで、スキル名表示のタイプ
		case CutInType.CounterSkillNameCutIn:
			StartUpTypeSpSkill(unit);
			break;

		case CutInType.SkillUpEffect:
		case CutInType.CounterSkillUpEffect:
			StartUpTypeSkillUpEffect(unit);
			break;
		case CutInType.SkillDownEffect:
		case CutInType.CounterSkillDownEffect:
			StartUpTypeSkillDownEffect(unit);
			break;

		case CutInType.RaidBossAreaAttack:
			StartUpTypeRaidBossAreaAttack(unit);
			break;
		}

		// Runs for every type.
		LoadDamageSmoke(unit.GetCurrentUnitState());
	}

	void StartUpTypeAttack(CombatUnitObj unit) {
		this.ImageLabelBack.sortingOrder	=	this.baseSortingOrder;
		// Orders are chained: with LabelCanvas at 5, the character becomes 6 and the canvas 7, so
		// the label draws above the character, which draws above the label back; each further call
		// raises both by two.
		this.ImageCharacter.sortingOrder	=	LabelCanvas.sortingOrder + 1;
		LabelCanvas.sortingOrder			=	ImageCharacter.sortingOrder + 1;

		// The weapon name comes from LastUseWeapon, so that must be set before StartUp for Attack
		// or CounterAttack.
		LabelWeaponName.text				=	unit.LastUseWeapon.GetWeaponName();

		StartCoroutine(WaitLoadRoutine());
	}

	/// <summary>
	/// ステート変化　単発立ち絵
	/// </summary>
	void StartUpTypeStateChange(CombatUnitObj unit) {

		this.ImageCharacter.sortingOrder	=	this.baseSortingOrder;
		this.ImageCaption.sortingOrder		=	this.ImageCharacter.sortingOrder + 1;

		// Spark and Caption stay hidden until WaitLoadRoutine shows them after the sprite has
		// loaded.
		if( Spark != null ) {
			Spark.gameObject.SetActive(false);
		}

		if( Caption != null ) {
			Caption.gameObject.SetActive(false);
		}

		StartCoroutine(WaitLoadRoutine());
	}

	/// <summary>
	/// スキル名　カットイン（自分から攻撃を仕掛けた場合）
	/// </summary>
	void StartUpTypeSpSkill(CombatUnitObj unit) {

		if(unit.Data.unitType == UnitDef.UnitType.Headquarters) return;

		// idx is 1-based: idx 1 reads element 0 of each position table, so idx must lie between 1
		// and the table length.
		int posArray	=	unit.Data.idx - 1;

		// Any position other than player takes the enemy tables.
		if(unit.position == CombatDef.Position.player) {

			BasePanel.localPosition		=	CombatSkillDef.PlayerSkillNamePos[posArray];
			LabelSkillName.text			=	CombatSkillDef.GetUnitSkillName(unit);
			SkillEffect.transform.localPosition
										=	CombatSkillDef.PlayerIconEffectPos[posArray];
		}
		else {	// (unit.postion == CombatDef.Position.enemy)

			BasePanel.localPosition		=	CombatSkillDef.EnemySkillNamePos[posArray];
			LabelSkillName.text			=	CombatSkillDef.GetUnitSkillName(unit);
			SkillEffect.transform.localPosition
										=	CombatSkillDef.EnemyIconEffectPos[posArray];
		}

		StartCoroutine(WaitLoadRoutine());
	}

	/// <summary>
	/// 戦術スキル有りで、自分が強化
	/// </summary>
	void StartUpTypeSkillUpEffect(CombatUnitObj unit) {

		if(unit.Data.unitType == UnitDef.UnitType.Headquarters) return;

		// Uses the same 1-based lookup as StartUpTypeSpSkill; it clears the detail text and takes
		// the icon sprite from CombatSkillDef for this unit.
		int posArray	=	unit.Data.idx - 1;

		if(unit.position == CombatDef.Position.player) {

			BasePanel.localPosition		=	CombatSkillDef.PlayerSkillNamePos[posArray];
			LabelSkillDetail.text		=	string.Empty;
			SkillEffect.transform.localPosition
										=	CombatSkillDef.PlayerIconEffectPos[posArray];
			SkillIconAnim.transform.localPosition
										=	CombatSkillDef.PlayerSkillIconAnimPos[posArray];
			SpriteSkillIcon.transform.localPosition
										=	CombatSkillDef.PlayerSkillIconPos[posArray];
			SpriteSkillIcon.sprite		=	CombatSkillDef.GetSkillIcon(unit);

		}
		else {	// (unit.postion == CombatDef.Position.enemy)

			BasePanel.localPosition		=	CombatSkillDef.EnemySkillNamePos[posArray];
			LabelSkillDetail.text		=	string.Empty;
			SkillEffect.transform.localPosition
										=	CombatSkillDef.EnemyIconEffectPos[posArray];
			SkillIconAnim.transform.localPosition
										=	CombatSkillDef.EnemySkillIconAnimPos[posArray];
			SpriteSkillIcon.transform.localPosition
										=	CombatSkillDef.EnemySkillIconPos[posArray];
			SpriteSkillIcon.sprite		=	CombatSkillDef.GetSkillIcon(unit);
		}

		StartCoroutine(WaitLoadRoutine());
	}

	/// <summary>
	/// 戦術スキル有りで、自分が弱体化
	/// </summary>
	void StartUpTypeSkillDownEffect(CombatUnitObj unit) {

		if(unit.Data.unitType == UnitDef.UnitType.Headquarters) return;

		// Uses the same layout and tables as StartUpTypeSkillUpEffect.
		int posArray	=	unit.Data.idx - 1;

		if(unit.position == CombatDef.Position.player) {

			BasePanel.localPosition		=	CombatSkillDef.PlayerSkillNamePos[posArray];
			LabelSkillDetail.text		=	string.Empty;
			SkillEffect.transform.localPosition
										=	CombatSkillDef.PlayerIconEffectPos[posArray];
			SkillIconAnim.transform.localPosition
										=	CombatSkillDef.PlayerSkillIconAnimPos[posArray];
			SpriteSkillIcon.transform.localPosition
										=	CombatSkillDef.PlayerSkillIconPos[posArray];
			SpriteSkillIcon.sprite		=	CombatSkillDef.GetSkillIcon(unit);

		}
		else {	// (unit.postion == CombatDef.Position.enemy)

			BasePanel.localPosition		=	CombatSkillDef.EnemySkillNamePos[posArray];
			LabelSkillDetail.text		=	string.Empty;
			SkillEffect.transform.localPosition
										=	CombatSkillDef.EnemyIconEffectPos[posArray];
			SkillIconAnim.transform.localPosition
										=	CombatSkillDef.EnemySkillIconAnimPos[posArray];
			SpriteSkillIcon.transform.localPosition
										=	CombatSkillDef.EnemySkillIconPos[posArray];
			SpriteSkillIcon.sprite		=	CombatSkillDef.GetSkillIcon(unit);
		}

		StartCoroutine(WaitLoadRoutine());

	}

	/// <summary>
	/// Uses the same sorting chain as StartUpTypeAttack, but sets no weapon label.
	/// </summary>
	void StartUpTypeSpKokone(CombatUnitObj unit) {
		this.ImageLabelBack.sortingOrder	=	this.baseSortingOrder;
		this.ImageCharacter.sortingOrder	=	LabelCanvas.sortingOrder + 1;
		LabelCanvas.sortingOrder			=	ImageCharacter.sortingOrder + 1;

		StartCoroutine(WaitLoadRoutine());
	}

	/// <summary>
	/// SRコネコ専用
	/// Animイベントから呼ばれます
	/// </summary>
	public void PlayKokoneVoice() {

		// The clip is loaded from Resources on each call and played as a voice.
		var soundManager 	= 	SingletonMonoBehaviour<SoundManager>.Instance;
		var voice			=	Resources.Load<AudioClip>(KokoneCaptureVoicePath);
		soundManager.PlayVoice(voice);
	}

	void StartUpTypeRaidBossAreaAttack(CombatUnitObj unit) {
		this.ImageLabelBack.sortingOrder	=	this.baseSortingOrder;
		this.ImageCharacter.sortingOrder	=	LabelCanvas.sortingOrder + 1;
		LabelCanvas.sortingOrder			=	ImageCharacter.sortingOrder + 1;

		// Shows the unit's extraArmsName in place of a weapon name.
		LabelWeaponName.text				=	unit.Data.extraArmsName;

		StartCoroutine(WaitLoadRoutine());
	}

	/// <summary>
	/// ロード待ち
	/// </summary>
	IEnumerator WaitLoadRoutine() {
		var manager 					= 	CombatResourceManager.Instance;

		// スプライトのロード終了待ち
		while(!manager.IsReserveLoadFinished) {
			yield return null;
		}

		ImageCharacter.sprite	=	manager.CurrentReservedSprite;
		// Preloading for the next unit starts only after CurrentReservedSprite has been read into
		// this cut-in.
		if(nextReserveUnit != null) {
			manager.StartLoadingCurrentCutInSprite(nextReserveUnit, false);
		}

		cutInAnimator.enabled 	= 	true;

		if( Spark != null ) Spark.gameObject.SetActive(true);	
		if( Caption != null ) Caption.gameObject.SetActive(true);

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(cutinSound);
	}

	/// <summary>
	/// アニメーション終了判定（タップで早送り）
	/// </summary>
	/// <returns><c>true</c> if this instance is finish animation; otherwise, <c>false</c>.</returns>
	public bool IsFinishAnimation() {
		// The skip needs a running Animator, no earlier skip since StartUp and a single touch
		// release; it restarts the current layer-0 clip at 90% of its length, so only the tail end
		// plays.
		if(cutInAnimator.enabled && !isFastForwardFlag && SingletonMonoBehaviour<CustomInputManager>.Instance.GetSingleTouchUp()) {
			isFastForwardFlag = true;

			AnimatorClipInfo[] animationInfo = cutInAnimator.GetCurrentAnimatorClipInfo(0);
			cutInAnimator.Play(animationInfo[0].clip.name, 0, 0.9f);
		}

		// Stays false until ReleaseSpriteRutine completes, or is true at once for Headquarters
		// units.
		return isFinishAnimation;
	}

	/// <summary>
	/// Event of Animation Clip
	/// </summary>
	public void FinishCutIn() {
		// The finish flag is not set here; the coroutine sets it, at the end of the frame when a
		// sprite must be unloaded.
		StartCoroutine(ReleaseSpriteRutine());
	}

	public void PlaySubSE() {
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(subSE);
	}

	public void PlaySubChargeSE() {
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(subChargeSE);
	}

	public void PlaySubExplosionSE() {
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(subExplosionSE);
	}

	IEnumerator ReleaseSpriteRutine() {

		// With no sprite assigned there is nothing to unload, so the flag is set immediately.
		if(ImageCharacter.sprite == null) {
			isFinishAnimation = true;
			yield break;
		}

		// Unloads the texture behind the stand sprite, then waits for the end of the frame before
		// reporting completion.
		Resources.UnloadAsset(ImageCharacter.sprite.texture);

		yield return new WaitForEndOfFrame();

		isFinishAnimation = true;
	}

	/// <summary>
	/// 自身を破棄する
	/// </summary>
	public void OnFinishedDestroy() {
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// ギガントの攻撃演出デリゲート
	/// </summary>
	public MLRSSECallBack MLRSAttackCallBack { get;  set; }

	public void PlayMLRSAttackSE() {
		// The delegate is assigned from outside; with none assigned the event does nothing, and
		// PlayCaptureUnitVoice behaves the same way.
		if (MLRSAttackCallBack != null) {
			MLRSAttackCallBack();
		}
	}

	public CaptureUnitVoiceCallBack CaptureVoiceCallBack { get;  set; }

	public void PlayCaptureUnitVoice() {
		if(CaptureVoiceCallBack != null) {
			CaptureVoiceCallBack();
		}
	}

	void LoadDamageSmoke(UnitDef.UnitState state) {

		// Smoke is added only when the saved isMariageHomeEff setting is on; otherwise any earlier
		// smoke instance is left in place.
		if(!SingletonMonoBehaviour<AppData>.Instance.savedata.isMariageHomeEff) return;		

		if(damageSmoke != null) {
			Destroy(damageSmoke.gameObject);
		}

		// The previous smoke is always destroyed first, so a state that falls to the default case
		// ends up with no smoke at all.
		damageSmoke	=	null;

		switch(state) {
		case UnitDef.UnitState.HalfDamaged:
			damageSmoke	=	Instantiate(Resources.Load<CharacterStandDamageSmoke>("Prefabs/Common/Effect/Unit/Mobile/StandHalfDamageSmoke"));
			break;

		case UnitDef.UnitState.BadlyDamaged:
		case UnitDef.UnitState.Crushed:
		case UnitDef.UnitState.Captured:
			damageSmoke	=	Instantiate(Resources.Load<CharacterStandDamageSmoke>("Prefabs/Common/Effect/Unit/Mobile/StandBadlyDamageSmoke"));
			break;

		default:
			return;
		}

		damageSmoke.SetSortWithBaseRenderer(ImageCharacter);
		damageSmoke.transform.SetParent(ImageCharacter.transform);

		// Viewport (0,0) is the bottom-left of the main camera's view, so the smoke sits on the
		// screen's bottom edge beneath the character's x position.
		float bottomY	=	Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)).y;
		float x			=	ImageCharacter.transform.position.x;

		damageSmoke.transform.position	=	new Vector3(x, bottomY, 0f);

		// When a caption exists, it is raised one order above the smoke's top layer so the smoke
		// does not cover it.
		if (ImageCaption != null) {
			ImageCaption.sortingOrder	=	damageSmoke.GetTopOrder() + 1;
		}
	}
}
