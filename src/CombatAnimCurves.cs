/*
 * Holds two hit-shake curves with their lengths and hands out the pair chosen by
 * SetDamagedAnimWithWeaponKind. Until a kind is set, Curve and AnimTime fall back to the cannon
 * pair. A missile picks the missile pair, and every other effect type picks the cannon pair.
 */
using UnityEngine;

/// <summary>
/// 被弾時のバナー揺れのアニメカーブ（武器の種類で切り替える）
/// </summary>
public class CombatAnimCurves : MonoBehaviour
{
	#region Field
	/// <summary>
	/// 砲撃の被弾カーブ
	/// </summary>
	[SerializeField]
	AnimationCurve cannonCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.5f, -1f), new Keyframe(1f, 0f));

	/// <summary>
	/// ミサイルの被弾カーブ
	/// </summary>
	[SerializeField]
	AnimationCurve missileCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.1f, 1f), new Keyframe(0.3f, -1f), new Keyframe(0.6f, 0.5f), new Keyframe(1f, 0f));

	[SerializeField]
	float cannonAnimTime = 0.3f;

	[SerializeField]
	float missileAnimTime = 0.5f;

	/// <summary>
	/// Null until a kind is chosen; Curve and AnimTime test it to return the cannon defaults.
	/// </summary>
	private AnimationCurve curve;
	private float animTime;
	#endregion

	#region Property
	/// <summary>
	/// 使用中のカーブ（時間0〜1）
	/// </summary>
	public AnimationCurve Curve
	{
		get { return curve ?? cannonCurve; }
	}

	/// <summary>
	/// 揺れの時間（秒）
	/// </summary>
	public float AnimTime
	{
		get { return curve == null ? cannonAnimTime : animTime; }
	}
	#endregion

	/// <summary>
	/// 武器の種類に合わせた被弾アニメを選ぶ
	/// </summary>
	public void SetDamagedAnimWithWeaponKind(CombatWeaponData.EffectType effType)
	{
		switch (effType) {
		case CombatWeaponData.EffectType.Missile:
			curve = missileCurve;
			animTime = missileAnimTime;
			break;
		default:
			curve = cannonCurve;
			animTime = cannonAnimTime;
			break;
		}
	}
}
