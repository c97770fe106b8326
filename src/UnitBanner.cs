/*
 * Drives one combat unit's banner in the UI. SetBanner binds a unit and fills in everything shown
 * for it: name, durability text and gauge, state icon, portrait, equipment icons and pooled damage
 * particles. Child images and labels are looked up by name on first use through lazy properties
 * and cached in fields. Update runs two timed effects each frame: an alpha blink on the turn-order
 * icon while selected, and a curve-driven z-rotation shake started by SetDamage. Most public
 * methods read the linked unit, the particle array or the target marker, so SetBanner has to run
 * before them.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Foundation;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class UnitBanner : MonoBehaviour
{
	// 無視する耐久値（以下）
	private const float IgnoredLifeGap = 1.0f;
	// 耐久ゲージの大きさ
	[SerializeField]private float lifeGaugeFillAmoutMin = 0f;
	/// <summary>
	/// UpdateLifeGauge maps the ratio of current to max durability linearly into this fillAmount
	/// range.
	/// </summary>
	[SerializeField]private float lifeGaugeFillAmoutMAX = 1.0f;
	// 点滅周期
	[SerializeField]private float activeBlinkLoopTime = 3.0f;
	// アニメーションに使用するカーブのデータ
	[SerializeField]private CombatAnimCurves animCurvesParam;
	// ダメージ時のシェイク角
	[SerializeField]private float shakeMaxAngle = 10.0f;

	/// <summary>
	/// Template slot image: CreateSlot clones it once per equipment entry, and SetEquipSlot then
	/// hides the template itself.
	/// </summary>
	[Space (10)][SerializeField]private CustomImage imgEquipSlot;
	/// <summary>
	/// Clones made by the last CreateSlot call; they are destroyed and the list cleared before a
	/// new row is built.
	/// </summary>
	private List<CustomImage> equipSlotObjs = new List<CustomImage>();

	/// <summary>
	/// Only x is used: each slot clone sits gapPos.x further right than the previous one, starting
	/// at the template's local position.
	/// </summary>
	[SerializeField]private Vector2 gapPos = Vector2.zero;

	// 紐付けて表示しているユニット
	private CombatUnitObj linkUnit = null;
	// Imageの参照群
	private Image bannerBack = null;
	private Image charaIcon = null;		// キャラアイコン
	private Image lifeGauge = null;		// 耐久ゲージ
	private Image stateIcon = null;		// ステータスアイコン
	private Image imgActiveBack = null;// 行動順アイコン背景
	private Image imgActiveFront = null;// 行動順アイコン
	private Text lblUnitName =null;		// 名前表示
	private Text lblUnitLife =null;		// 耐久表示
	private Image imgOverlayDisable = null;// 行動不能時の障害オブジェクト
	private Transform refSmokeEffectRoot = null; // スモークエフェクトのルート
	private Image imgLeaderStar = null; // リーダー表示の星
	// 点滅色（アルファ値の値に依存）
	private float blinkTimeCount=0;	// 点滅用計測器
	// ユニット選択時か否か
	private bool isSelected = false; // 点滅時はTrueになる。

	// ユニット選択自体にエフェクトたたせたいときに使うため
	private Color activeBlinkColor;
	/// <summary>
	/// Alpha captured when the turn-order icon is first looked up; the blink scales from zero up to
	/// this value, so the icon never gets more opaque than its authored color.
	/// </summary>
	private float activeBlinkAlphe;
	//ステート変化用のパーティクル
	private ParticleSystem currentSmokeParticle = null;
	//ダメージパーティクル
	private DamageParticle[] damageParticles = null;
	private bool isShake = false;
	/// <summary>
	/// Level time when the current shake began; Update measures elapsed time from it and resets it
	/// when the shake ends.
	/// </summary>
	private float shakeStartTime = 0;
	private GameObject tutorialFocusArrow = null;
	private GameObject enemySelectFocus = null;
	private BannerTargetMarker targetMarker = null;

	/// <summary>
	/// Like the properties below, finds the named child once and caches the component, so later
	/// reads skip the hierarchy search.
	/// </summary>
	private Image BannerBack {
		get {
			if (bannerBack == null) {
				bannerBack = this.transform.FindChild ("imgBack").GetComponent<Image> ();
			}
			return bannerBack; 
		}
	}
	private Image CharaIcon {
		get {
			if (charaIcon == null) {
				charaIcon = this.transform.FindChild ("imgCharaIcon").GetComponent<Image> ();
			}
			return charaIcon;
		}
	}

	private Image LifeGauge {
		get {
			if (lifeGauge == null) {
				lifeGauge = this.transform.FindChild ("imgLifeGauge").GetComponent<Image> ();
			}
			return lifeGauge; 
		}
	}

	private Image StateIcon {
		get {
			if (stateIcon == null) {
				stateIcon = this.transform.FindChild ("imgStateIcon").GetComponent<Image> ();
			}
			return stateIcon; 
		}
	}

	private Image ImageActiveBack {
		get {
			if (imgActiveBack == null) {
				imgActiveBack = this.transform.FindChild ("imgActiveBack").GetComponent<Image> ();
			}
			return imgActiveBack; 
		}
	}

	private Image ImageActiveFront {
		get {
			if (imgActiveFront == null) {
				imgActiveFront = this.transform.FindChild ("imgActiveFront").GetComponent<Image> ();
				// Captured on first lookup so the blink keeps the authored RGB; Update only
				// rewrites the alpha channel.
				activeBlinkColor = imgActiveFront.color;
				activeBlinkAlphe = activeBlinkColor.a;
			}
			return imgActiveFront; 
		}
	}

	private Text UnitName {
		get {
			if (lblUnitName == null) {
				lblUnitName = this.transform.FindChild ("lblUnitName").GetComponent<Text> ();
			}
			return lblUnitName; 
		}
	}

	private Text LabelUnitLife {
		get {
			if (lblUnitLife == null) {
				lblUnitLife = this.transform.FindChild ("lblUnitLife").GetComponent<Text> ();
			}
			return lblUnitLife; 
		}
	}

	private Image ImageOverlayDisable {
		get {
			if (imgOverlayDisable == null) {
				imgOverlayDisable = this.transform.FindChild ("imgOverlayDisable").GetComponent<Image> ();
			}
			return imgOverlayDisable; 
		}
	}

	private Transform SmokeEffectRoot {
		get {
			if (refSmokeEffectRoot == null) {
				refSmokeEffectRoot = this.transform.FindChild ("SmokeEffect");
			}
			return refSmokeEffectRoot; 
		}
	}

	public Image ImageLeaderStar {
		get {
			if (imgLeaderStar == null) {
				imgLeaderStar = this.transform.FindChild ("imgLeaderStar").GetComponent<Image> ();
			}
			return imgLeaderStar; 
		}
	}

	public CombatUnitObj LinkUnit {
		get {
			return linkUnit;
		}
	}

	/// <summary>
	/// Toggling each label off and on again marks it for a fresh graphic rebuild before SetBanner
	/// writes new text.
	/// </summary>
	private void RedrawTxt()
	{
		this.UnitName.enabled = false;
		this.UnitName.enabled = true;
		this.LabelUnitLife.enabled = false;
		this.LabelUnitLife.enabled = true;
	}

	// 把持ユニットデータの設定
	public void SetBanner(CombatUnitObj unit)
	{
		// A reused banner starts unselected; only SetSelect(true) starts the blink again.
		blinkTimeCount = 0f;
		isSelected = false;

		RedrawTxt ();
		
		this.linkUnit = unit;

		// リーダー限定ユニットならflagをon
		this.ImageLeaderStar.enabled = this.linkUnit.LeaderFlag;

		// ステータス変化
		SetStateChange (unit.Data.state);
		// Crushed or evacuated units also get the disable overlay on top of their state icon.
		if(unit.Data.state == UnitDef.UnitState.Crushed
			|| unit.Data.state == UnitDef.UnitState.Evacuated) {
			SetDisable ();
		}
		// Must follow the assignment of linkUnit, since the gauge divides by the linked unit's
		// maxHp.
		UpdateLifeGauge(unit.Data.currentHp);		

			this.CharaIcon.sprite = CombatResourceManager.Instance.GetBannerSprite(unit);

		// 名前の設定
		this.UnitName.text = unit.Data.nickName;

		this.LabelUnitLife.text = "耐久" + unit.Data.currentHp.ToString();

		//行動順アイコンのデフォルト
		this.ImageActiveBack.enabled = false;
		this.ImageActiveFront.enabled = false;

		//ダメージエフェクトイニシャライズ
		damageParticles = new DamageParticle[System.Enum.GetNames(typeof(CombatWeaponData.EffectType)).Length];
		for(int i = 0; i < damageParticles.Length; i++){
			damageParticles[i] = (DamageParticle)Instantiate(Resources.Load<DamageParticle>(CombatDef.BannerDamageParticlePaths[i]));
			damageParticles[i].transform.SetParent(this.transform);
			damageParticles[i].transform.localScale = Vector3.one;
			damageParticles[i].transform.position = CharaIcon.transform.position;
			damageParticles[i].transform.localEulerAngles = Vector3.zero;
			// Stopped right after creation so nothing plays until SetDamage.
			damageParticles[i].Stop();
		}

		// 敵の場合は選択時のフォーカスを付ける
        if(this.linkUnit.position == CombatUnitObj.Position.Enemy) {
            // Only enemy banners get this focus object; while it is null, SetSelectFocus and
            // RemoveSelectFocus do nothing.
            enemySelectFocus = Instantiate(Resources.Load <GameObject>("Prefabs/CombatView/Focus/EnemyBannerFocus")) as GameObject;
            enemySelectFocus.transform.SetParent(this.transform);
            enemySelectFocus.transform.localPosition = CharaIcon.transform.localPosition;
            enemySelectFocus.transform.localScale = Vector3.one;
            enemySelectFocus.gameObject.SetActive(false);
        }
        SetEquipSlot();
		
		// The marker methods at the end use this reference without a null check, so they need
		// SetBanner to have run.
		targetMarker = transform.FindChild("UnitBannerTargetCircle").GetComponent<BannerTargetMarker>();
	}
	
	//-----バナーの部位リスト
	private class EquipSlot{
		public int kind{get;set;}
		public int type{get;set;}
	}
	//-----バナーの部位処理
	private void SetEquipSlot(){
		// Slots are listed weapons, then vehicles, then armors, then items; kind marks the
		// group, and every armor uses type 1.
		List<EquipSlot> listSlot = new List<EquipSlot>();
		EquipSlot slot = new EquipSlot();

		// Sorts the unit's own weapon list in place by ascending effect type, so weapon icons come
		// out grouped by effect, and the list stays reordered afterwards.
		LinkUnit.Data.weapons.Sort((CombatWeaponData a, CombatWeaponData b)=>{
			return ((int)a.effType - (int)b.effType);
		});

		// Example: 2 weapons, 1 vehicle, 1 armor and no items give four entries in that order, so
		// four icons left to right.
		for(int i = 0; i < LinkUnit.Data.weapons.Count; i++){
			slot = new EquipSlot();
			slot.kind = (int)WeaponDef.EquipKind.Firearms;
			slot.type = LinkUnit.Data.weapons[i].kind;
			listSlot.Add(slot);
		}
		for(int i = 0; i < LinkUnit.Data.vehicles.Count; i++){
			slot = new EquipSlot();
			slot.kind = (int)WeaponDef.EquipKind.Vehicle;
			slot.type = LinkUnit.Data.vehicles[i].kindType;
			listSlot.Add(slot);
		}
		for(int i = 0; i < LinkUnit.Data.armors.Count; i++){
			slot = new EquipSlot();
			slot.kind = (int)WeaponDef.EquipKind.Armord;
			slot.type = 1;
			listSlot.Add(slot);
		}
		for(int i = 0; i < LinkUnit.Data.items.Count; i++){
			slot = new EquipSlot();
			slot.kind = (int)WeaponDef.EquipKind.CarringItem;
			slot.type = (int)LinkUnit.Data.items[i].kindType;
			listSlot.Add(slot);
		}

		CreateSlot(listSlot);
		// The template can be hidden after cloning because every clone is activated explicitly.
		imgEquipSlot.CashGameObject.SetActive(false);
	}
	
	//----スロットの作成
	private void CreateSlot(List<EquipSlot> listSlot){
		// Clearing the previous row lets SetBanner run again on the same banner without stacking
		// icons.
		for(int i = 0; i < equipSlotObjs.Count; i++){
			if(equipSlotObjs[i] != null){
				Destroy(equipSlotObjs[i].CashGameObject);
			}
		}
		equipSlotObjs.Clear();
		Vector3 pos = imgEquipSlot.CashTransform.localPosition;
		for(int i = 0; i < listSlot.Count; i++){
			CustomImage obj = Instantiate(imgEquipSlot) as CustomImage;
			obj.CashGameObject.SetActive(true);
			equipSlotObjs.Add(obj);
			// Clones share the template's parent, so the positions set below are in the template's
			// local space.
			obj.SetTransform(imgEquipSlot.CashTransform.parent);			
			obj.SetImage(Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(listSlot[i].kind, listSlot[i].type)));
			obj.CashTransform.localPosition = pos;
			pos.x += gapPos.x;
		}
	}
	
	private void Update () {
		if(isSelected) {
			blinkTimeCount += Time.deltaTime;

			// 周期的に色変化
			if(blinkTimeCount >= activeBlinkLoopTime) {
				blinkTimeCount = 0f;
			}

			float ratio = 0.0f;
			ratio = blinkTimeCount / activeBlinkLoopTime;
			// The angle spans 360 degrees per period, so the absolute sine peaks twice: with a 3
			// second period and peak alpha 1, at 0.75 s the ratio 0.25 gives sin 90° = 1 (full
			// alpha), and at 1.5 s it is back to 0.
			float alpe = Mathf.Abs(Mathf.Sin (Mathf.Deg2Rad * (360f * ratio))) * activeBlinkAlphe;
			activeBlinkColor.a = alpe;
			this.ImageActiveFront.color = activeBlinkColor;
		}

		if(isShake) {
			float timeCount = Time.timeSinceLevelLoad - shakeStartTime;
			Vector3 baseAngle = transform.localEulerAngles;
			// The tilt follows the curve over normalized time, scaled by shakeMaxAngle: a curve
			// value of 0.5 with the default 10 gives 5 degrees.
			baseAngle.z = shakeMaxAngle * animCurvesParam.Curve.Evaluate(timeCount / animCurvesParam.AnimTime);
			// Enemy banners tilt the opposite way.
			if (LinkUnit.position == CombatUnitObj.Position.Enemy) {
				baseAngle.z *= -1;
			}
			// Once the animation time has passed, the angle is forced to 0 so the banner ends
			// upright whatever the curve's last value is.
			if (timeCount > animCurvesParam.AnimTime) {
				isShake = false;
				shakeStartTime = 0;
				baseAngle.z = 0.0f;
			}
			transform.localEulerAngles = baseAngle;
		}
	}

	/// <summary>
	/// 1ターン目の前準備
	/// </summary>
	public void PrepareForTurn() {
		ImageOverlayDisable.enabled = false;
	}

	/// <summary>
	/// バナークリックによるアクションがあったかどうか
	/// </summary>
	/// <returns><c>true</c>, クリックされていれば, <c>false</c>, no.</returns>
	public bool ClickAction(){
		// True only when the touch at index 0 is released while over this banner's back image.
		return (this.IsPointerIn(0) && CustomInputManager.Instance.GetTouchUp(0));
	}
	public bool IsPointerOn(){
		return (this.IsPointerIn(0));
	}
	/// <summary>
	/// 選択状態の切り替え
	/// </summary>
	public void SetSelect(bool isSelect) {
		this.isSelected = isSelect;
		this.ImageActiveBack.enabled = this.isSelected;
		this.ImageActiveFront.enabled = this.isSelected;
		// Restarting the timer makes each new selection start the blink at alpha zero, since sin 0
		// is 0.
		this.blinkTimeCount = 0f;
	}

    public void SetDisable() {
		this.ImageOverlayDisable.enabled = true;
	}
	
	public void SetDamage(int damage, CombatUnitObj attackedUnit){
		// Missile stays the particle type when damage is zero or less, or when no attacker is
		// passed.
		CombatWeaponData.EffectType effectType = CombatWeaponData.EffectType.Missile;
		if (damage > 0)
		{
			// effectType
			if (attackedUnit != null)
			{
				effectType = attackedUnit.LastUseWeapon.Data.effType;
			}

			// シェイク（アニメの種類は相手次第）
			if (attackedUnit != null)
			{
				// The shake curve depends on the attacker's last weapon effect type; with no
				// attacker the Cannon curve is used.
				animCurvesParam.SetDamagedAnimWithWeaponKind(attackedUnit.LastUseWeapon.Data.effType);
			}
			else
			{
				animCurvesParam.SetDamagedAnimWithWeaponKind(CombatWeaponData.EffectType.Cannon);
			}
			
			this.isShake = true;
			// A new hit during a shake restarts the timing from now.
			shakeStartTime = Time.timeSinceLevelLoad;
		}
		// A particle plays on every call, including zero damage, which gets no shake.
		damageParticles[(int)effectType].Play();
	}
	//ステータスが変化した際の処理
	public void SetStateChange (UnitDef.UnitState state) {
		// Only one smoke effect exists at a time; the old one is destroyed before the new state is
		// applied.
		if (currentSmokeParticle != null) {
			GameObject.Destroy(currentSmokeParticle.gameObject);
		}
		string resourcePath = "Prefabs/CombatView/Effect/UnitBanner/";
		switch (state) {
			case UnitDef.UnitState.None:
				this.StateIcon.enabled = false;
				// None hides the icon and returns early, so the portrait refresh and smoke
				// creation below are skipped.
				resourcePath = string.Empty;
				return;
			case UnitDef.UnitState.SlightDamaged:
				this.StateIcon.sprite = Resources.Load <Sprite> ("Images/CombatView/UnitBanner/StateIcon/SlightDamaged");
				resourcePath = resourcePath + "SmokeEffect_SlightDamaged";
				break;
			case UnitDef.UnitState.HalfDamaged:
				this.StateIcon.sprite = Resources.Load <Sprite> ("Images/CombatView/UnitBanner/StateIcon/HalfDamaged");
				resourcePath = resourcePath + "SmokeEffect_HalfDamaged";
				break;
			case UnitDef.UnitState.BadlyDamaged:
				this.StateIcon.sprite = Resources.Load <Sprite> ("Images/CombatView/UnitBanner/StateIcon/BadlyDamaged");
				resourcePath = resourcePath + "SmokeEffect_BadlyDamaged";
				break;
			case UnitDef.UnitState.Crushed:
				this.StateIcon.sprite = Resources.Load <Sprite> ("Images/CombatView/UnitBanner/StateIcon/Crushed");
				// An empty path means this state shows an icon but no smoke.
				resourcePath = string.Empty;
				break;
			case UnitDef.UnitState.Captured:
				this.StateIcon.sprite = Resources.Load <Sprite> ("Images/CombatView/UnitBanner/StateIcon/Captured");
				resourcePath = string.Empty;
				break;
			case UnitDef.UnitState.Lashed:
				this.StateIcon.sprite = Resources.Load <Sprite> ("Images/CombatView/UnitBanner/StateIcon/Auspeitschung");
				resourcePath = string.Empty;
				break;
			case UnitDef.UnitState.Evacuated:
				this.StateIcon.sprite = Resources.Load <Sprite> ("Images/CombatView/UnitBanner/StateIcon/Evacuated");
				resourcePath = string.Empty;
				break;
		}
		if (!this.StateIcon.enabled) {
			this.StateIcon.enabled = true;
		}

		// Reloads the portrait from linkUnit, so a unit must already be bound when this runs.
		this.CharaIcon.sprite = CombatResourceManager.Instance.GetBannerSprite(linkUnit);

		//パーティクル設定
		if (resourcePath.Length > 0) {
			currentSmokeParticle = (ParticleSystem) Instantiate(Resources.Load <ParticleSystem> (resourcePath));
			currentSmokeParticle.transform.SetParent(SmokeEffectRoot);
			currentSmokeParticle.transform.localScale = Vector3.one;
			currentSmokeParticle.transform.localEulerAngles = Vector3.zero;
			currentSmokeParticle.transform.localPosition = Vector3.zero;
		}
	}

	public void UpdateLifeGauge(int _refCurrentLife) {
		this.LabelUnitLife.text = "耐久" + _refCurrentLife.ToString();
		
        // 現在のHPにより、耐久ゲージの評価をlifeGaugeFillAmoutMIN, lifeGaugeFillAmoutMAX　に変換する。
        float resultFillAmount = _refCurrentLife / (float)linkUnit.Data.maxHp * (lifeGaugeFillAmoutMAX - lifeGaugeFillAmoutMin) + lifeGaugeFillAmoutMin;
        LifeGauge.fillAmount = resultFillAmount;
	}

	public void SetLifeGaugeColor(Color nextColor) {
		this.LifeGauge.color = nextColor;
	}

	// 自身がPointerにあるかどうかをとる
	private bool IsPointerIn(int toucheIndex = 0) {
		// Converts the touch-0 screen position to world space and takes the 2D collider at that
		// point; only a hit on the back image's own object counts, so colliders on other children
		// are ignored.
		Vector2 p = Camera.main.ScreenToWorldPoint(CustomInputManager.Instance.GetTouchPos (0));
		// Collider情報から当たり判定をしてみる
		Collider2D c = Physics2D.OverlapPoint (p);
		if(c != null && c.gameObject == this.BannerBack.gameObject) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// ユニット破壊時のパーティクル再生処理
	/// </summary>
	public void StartDestoryParticle() {
		// The spawned effect is parented to the banner at the portrait's position and no reference
		// to it is kept.
		GameObject particle = Instantiate(Resources.Load <GameObject>("Prefabs/CombatView/Effect/UnitBanner/UnitDestroy")) as GameObject;
		particle.transform.SetParent(this.transform);
		particle.transform.localScale = Vector3.one;
		particle.transform.localPosition = CharaIcon.transform.localPosition;
		particle.transform.localEulerAngles = Vector3.zero;
		
		// The disable overlay is shown together with the effect.
		ImageOverlayDisable.enabled = true;
	}
	/// <summary>
	/// チュートリアル中のユニットフォーカス
	/// </summary>
	public void SetTutorialFocusArrow(){
		// Only player banners get the arrow; it is placed half the portrait's height above the
		// portrait's local position.
		if(LinkUnit.position != CombatUnitObj.Position.Player) { return; }
		tutorialFocusArrow = Instantiate(Resources.Load <GameObject>("Prefabs/CombatView/Tutorial/TutorialBannerFocus")) as GameObject;
		tutorialFocusArrow.transform.SetParent(this.transform);
		tutorialFocusArrow.transform.localScale = Vector3.one;
		Vector3 pos = CharaIcon.transform.localPosition;
		pos.y += CharaIcon.rectTransform.sizeDelta.y / 2f;
		tutorialFocusArrow.transform.localPosition = pos;
		tutorialFocusArrow.transform.localEulerAngles = Vector3.zero;
	}
	public void RemoveTutorialFocusArrow(){
		// Does nothing when no arrow exists, and clears the field so a later call does nothing as
		// well.
		if(null != tutorialFocusArrow){
			Destroy(tutorialFocusArrow.gameObject);
			tutorialFocusArrow = null;
		}
	}
	/// <summary>
	/// Shows or hides the enemy focus created in SetBanner without recreating it.
	/// </summary>
	public void SetSelectFocus(){
		if(null != enemySelectFocus){
			enemySelectFocus.gameObject.SetActive(true);
		}
	}
	public void RemoveSelectFocus(){
		if(null != enemySelectFocus){
			enemySelectFocus.gameObject.SetActive(false);
		}
	}

	public void ShowTargetMarker(bool isHalf)
	{
		targetMarker.Show(isHalf);
	}

	public void HideTargetMarker()
	{
		targetMarker.Hide();
	}

	public void ShowReleaseMarker(bool isHalf)
	{
		// Release markers reuse the target marker with ChangeColor(false); HideReleaseMarker
		// switches back with ChangeColor(true) before hiding, so a later ShowTargetMarker uses the
		// normal color.
		targetMarker.ChangeColor(false);
		ShowTargetMarker(isHalf);
	}

	public void HideReleaseMarker()
	{
		targetMarker.ChangeColor(true);
		HideTargetMarker();
	}

	public void TargetMarkerAlphaSwitch(bool isHalf)
	{
		// Re-shows the marker only if it is already visible, so changing the half setting never
		// brings back a hidden marker.
		if (targetMarker.IsVisible)
		{
			targetMarker.Show(isHalf);
		}
	}
}
