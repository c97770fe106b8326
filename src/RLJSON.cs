/*
 * Plain data classes that the repair screen's JSON response is deserialized into. RLJSON is the
 * root: it holds the repair info (lines, injured and lost units, item counts and materials) along
 * with purchase and revival data. RLCheckBoxBtn reads repair_info.items.rapidrepair and rev.need
 * from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RLJSON
{
		/// <summary>
		/// Unset properties keep C# defaults (null for objects, lists and strings, 0 for ints), and
		/// RLCheckBoxBtn.Start dereferences repair_info.items and rev without null checks.
		/// </summary>
		public RLJSONData repair_info { get; set; }
		public ParchaseLineData purchase { get; set; }
		public int tuto { get; set; }
		public int c_num { get; set; }//battle count
		public int c_max { get; set; }
		public ReviveData rev { get; set; }
}

//｜リクエスト｜ JSON　データ
public class RLJSONData{
	/// <summary>
	/// Times are kept as strings, not parsed dates.
	/// </summary>
	public string now { get; set;} 
	public List<Lines> lines { get; set; }
	public List<Injured> injured { get; set; }//レスポンスで受けとったINJUREDを入れる
	public List<Lost> lost { get; set; }//LOSTを入れる
	public Items items { get; set; }
	public HoldMaterials mat { get; set; }
}

//｜レスポンス｜　lines
public class Lines
{
		public int idx { get; set; }
		public int state { get; set; }
		public string start { get; set; }
		public int time { get; set; }
		public int rate { get; set; }
	public RepairMem repair_mem { get; set; }
	
}

//━━repair_mem━━
public class RepairMem
{
		public int uid { get; set; }
		public int cid { get; set; }
		public string name { get; set; }
		public string nickname { get; set; }
		public string img { get; set; }
		public int kind { get; set; }
		public int unit_no { get; set; }
		public int hp_max { get; set; }
		public int hp { get; set; }
}
//━━injured━━
public class Injured
{
		public int uid { get; set; }
		public int cid { get; set; }
		public string nickname { get; set; }
		public string img { get; set; }
		public string voice { get; set; }
		public int kind { get; set; } //兵種App定義による
		public int lv { get; set; }
		public int state { get; set; } 
		public int unit_no { get; set; } //部隊番号
		public int hp_max { get; set; } 
		public int hp { get; set; } 
		public int rate { get; set; } 
		public int need_tim { get; set; } 
		public int need_amn { get; set; }
		public int need_fel { get; set; } 
		public int need_stl { get; set; }
		public int selected { get; set; } 
		public int striker { get; set; } 
		public int mrg { get; set; }
}
//━━lost━━
public class Lost
{

		/// <summary>
		/// Carries the same fields as Injured, except rate and selected.
		/// </summary>
		public int uid { get; set; }
		public int cid { get; set; }
		public string nickname { get; set; }
		public string img { get; set; }
		public string voice { get; set; }
		public int kind { get; set; } 
		public int lv { get; set; } 
		public int state { get; set; } 
		public int unit_no { get; set; }
		public int hp_max { get; set; } 
		public int hp { get; set; } 
		public int need_tim { get; set; } 
		public int need_amn { get; set; }
		public int need_fel { get; set; } 
		public int need_stl { get; set; }
		public int striker { get; set; } 
		public int mrg { get; set; }
}
public class Items
{
		public int makeitem { get; set; }
		public int rapidmake { get; set; }
		/// <summary>
		/// RLCheckBoxBtn compares this count with 0, and with ReviveData.need on the revival tab,
		/// to decide whether its checkbox stays usable.
		/// </summary>
		public int rapidrepair { get; set; }
		public int revive{ get; set; }
}
public class HoldMaterials
{
		public int amm { get; set; }
		public int fuel { get; set; }
		public int steel { get; set; }
}

public class ReviveData
{
	public int cnt { get; set; }
	public int max { get; set; }
	/// <summary>
	/// On the revival tab, the checkbox is disabled when Items.rapidrepair is below this value.
	/// </summary>
	public int need { get; set; }
}
public class ParchaseLineData
{
	public int gno { get; set; }
	public string sku { get; set; }
	public string name { get; set; }
	public int price { get; set; }
	public int num { get; set; }
}
