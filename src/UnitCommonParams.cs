using UnityEngine;

/// <summary>
/// Parameters shared by every unit category: the HP colours by damage state.
/// </summary>
public class UnitCommonParams : ScriptableObject
{
	public Color colorFine = new Color(0.2f, 0.9f, 0.3f, 1f);
	public Color colorSlightDamaged = new Color(0.95f, 0.9f, 0.2f, 1f);
	public Color colorHalfDamaged = new Color(1f, 0.55f, 0.1f, 1f);
	public Color colorBadlyDamaged = new Color(0.95f, 0.15f, 0.15f, 1f);
}
