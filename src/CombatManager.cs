using UnityEngine;

/// <summary>
/// 戦闘管理クラス（RossRatioGauge が親から探す）
/// </summary>
public class CombatManager : MonoBehaviour
{
}
