/*
 * Data shapes for posting a combat result. PostCombatResult carries scalar fields, lists of
 * captured units, per-unit results and boost items, and an item record with scout and support
 * counts. CombatRaidResultUnit adds hp_max to the per-unit result and can stand wherever a
 * CombatResultUnit is expected.
 */
using System.Collections.Generic;

namespace Quarotor.Common.Network
{
	public class PostCombatResult
	{
		public int tkn { get; set; }
		public int res { get; set; }
		public int dtl { get; set; }
		public int sortieid { get; set; }
		public int trg { get; set; }
		public List<CapturedUnit> cap { get; set; }
		public List<CombatResultUnit> unit { get; set; }
		public CombatItem item { get; set; }
		public List<BoostItem> boost { get; set; }
	}

	public class CombatItem
	{
		public int scout { get; set; }
		public int support { get; set; }
	}

	public class BoostItem
	{
		public int type { get; set; }
		public int id { get; set; }
		public int num { get; set; }
	}

	public class CapturedUnit
	{
		public int idx { get; set; }
		public int eid { get; set; }
		public int hp { get; set; }
	}

	public class CombatResultUnit
	{
		public int idx { get; set; }
		public int uid { get; set; }
		public int hp { get; set; }
		public int state { get; set; }
		public int dmg { get; set; }
		public int act { get; set; }
		public int used { get; set; }
	}

	public class CombatRaidResultUnit:CombatResultUnit
	{
		public int hp_max { get; set; }
	}
}
