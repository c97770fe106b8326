using UnityEngine;

/// <summary>
/// Marks the combat field's root for the gauges under it (RossRatioGauge looks it up in its
/// parents).
/// </summary>
public class CombatManager : MonoBehaviour
{
}
