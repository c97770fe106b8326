// Stand-in for the game server: the state handlers of the character dictionary, repair, room
// rearranging and shop APIs. They keep per instance only what a request sets and the client reads
// back: the repair lines and their units (RepairInfo's tuto 1 during the repair tutorial), the owned
// furniture, the room set and its coin balance, the virtual money balance and the owned shop goods.
// Starting values come from the data files.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>purchase_res.stat of a done step; anything else is refused by the client.</summary>
		private const int PurchaseOK = 200;
		/// <summary>purchase_res.stat when the balance is short.</summary>
		private const int PurchaseShort = 400;

		private JsonObject repair;
		private JsonObject rearrange;
		private JsonObject shop;
		private int vmNow = -1;
		private readonly Dictionary<string, JsonObject> vmTokens = new Dictionary<string, JsonObject>();

		/// <summary>HomeInfo's running repairs, makes and room set, as the repair, make and rearrange handlers keep them.</summary>
		private void AddHomeMisc(JsonObject home)
		{
			if (home == null)
			{
				return;
			}
			AddInvMakes(home);
			if (repair != null)
			{
				UpdateRepairs();
				var list = new JsonArray();
				foreach (JsonObject line in RepairLines())
				{
					if (Int(line, "state") >= 2)
					{
						list.Add(new JsonObject
						{
							["idx"] = Int(line, "idx"),
							["remain"] = Remain(line),
							["uid"] = Int((JsonObject)line["repair_mem"], "uid"),
							["res"] = ((JsonObject)line["repair_mem"])["img"]?.DeepClone(),
						});
					}
				}
				home["repair"] = list;
			}
			if (rearrange != null)
			{
				home["furnitures"] = rearrange["furnitures"].DeepClone();
			}
		}

		#region dictionary
		/// <summary>The entry of data "details" whose chid is param.chid.</summary>
		private JsonObject CharaDictionaryDetail(JsonObject env, JsonObject data)
		{
			int chid = Int(Param(env), "chid");
			foreach (JsonNode d in (JsonArray)data["details"])
			{
				if (Int((JsonObject)d, "chid") == chid)
				{
					return new JsonObject { ["detail"] = d.DeepClone() };
				}
			}
			return Error(InvalidParameters, "no such character");
		}
		#endregion

		#region repair
		private JsonObject RepairInfo(JsonObject env, JsonObject data)
		{
			repair ??= data;
			UpdateRepairs();
			JsonObject res = (JsonObject)repair.DeepClone();
			if (TutorialStage(Str(env, "pid")) == TutorialRepair)
			{
				res["tuto"] = 1;
			}
			return res;
		}

		/// <summary>Puts each unit of param.uids on a free line for its need_fel/need_amn/need_stl; with param.fast it is repaired at once for one item.
		/// A refused request changes nothing.</summary>
		private JsonObject RepairDo(JsonObject env, JsonObject data)
		{
			repair ??= LoadData("RepairInfo");
			UpdateRepairs();
			JsonObject keptRepair = (JsonObject)repair.DeepClone(), keptMat = (JsonObject)Mat().DeepClone();
			JsonObject Refuse(string why)
			{
				repair = keptRepair;
				mat = keptMat;
				return Error(InvalidParameters, why);
			}
			JsonObject info = (JsonObject)repair["repair_info"];
			JsonObject param = Param(env);
			string listName = Int(param, "revive") == 1 ? "lost" : "injured";
			bool fast = Int(param, "fast") == 1;
			foreach (JsonNode uidNode in param["uids"] as JsonArray ?? new JsonArray())
			{
				JsonObject unit = TakeUnit((JsonArray)info[listName], (int)uidNode);
				if (unit == null || !Spend(Int(unit, "need_fel"), Int(unit, "need_amn"), Int(unit, "need_stl")))
				{
					return Refuse("no such unit or not enough materials");
				}
				if (fast)
				{
					if (!UseRapidItem(info))
					{
						return Refuse("no rapid repair item");
					}
					continue;
				}
				JsonObject line = FreeLine();
				if (line == null)
				{
					return Refuse("no free line");
				}
				line["state"] = listName == "lost" ? 3 : 2;
				line["start"] = Now();
				line["time"] = Int(unit, "need_tim");
				line["rate"] = Int(unit, "rate");
				line["repair_mem"] = unit;
			}
			NextTutorialStage(Str(env, "pid"), TutorialRepair, TutorialFinish);
			return (JsonObject)repair.DeepClone();
		}

		/// <summary>Ends the repair on line param.idx at once for one rapid repair item.</summary>
		private JsonObject RepairRapid(JsonObject env, JsonObject data)
		{
			repair ??= LoadData("RepairInfo");
			int idx = Int(Param(env), "idx");
			foreach (JsonObject line in RepairLines())
			{
				if (Int(line, "idx") == idx && Int(line, "state") >= 2)
				{
					if (!UseRapidItem((JsonObject)repair["repair_info"]))
					{
						return Error(InvalidParameters, "no rapid repair item");
					}
					FreeUp(line);
					return (JsonObject)repair.DeepClone();
				}
			}
			return Error(InvalidParameters, "no repair on that line");
		}

		/// <summary>Frees the lines whose time is over and sets now.</summary>
		private void UpdateRepairs()
		{
			((JsonObject)repair["repair_info"])["now"] = Now();
			foreach (JsonObject line in RepairLines())
			{
				if (Int(line, "state") >= 2 && Remain(line) <= 0)
				{
					FreeUp(line);
				}
			}
		}

		private List<JsonObject> RepairLines()
		{
			var lines = new List<JsonObject>();
			foreach (JsonNode n in (JsonArray)((JsonObject)repair["repair_info"])["lines"])
			{
				lines.Add((JsonObject)n);
			}
			return lines;
		}

		private JsonObject FreeLine()
		{
			foreach (JsonObject line in RepairLines())
			{
				if (Int(line, "state") == 1)
				{
					return line;
				}
			}
			return null;
		}

		private static void FreeUp(JsonObject line)
		{
			line["state"] = 1;
			line["start"] = string.Empty;
			line["time"] = 0;
			line["rate"] = 0;
			line["repair_mem"] = null;
		}

		private int Remain(JsonObject line)
		{
			DateTime start;
			if (!DateTime.TryParse(Str(line, "start"), out start))
			{
				return 0;
			}
			return Math.Max(0, Int(line, "time") - (int)(Clock() - start).TotalSeconds);
		}

		private static JsonObject TakeUnit(JsonArray list, int uid)
		{
			foreach (JsonNode n in list)
			{
				if (Int((JsonObject)n, "uid") == uid)
				{
					list.Remove(n);
					return (JsonObject)n;
				}
			}
			return null;
		}

		private static bool UseRapidItem(JsonObject info)
		{
			JsonObject items = (JsonObject)info["items"];
			int have = Int(items, "rapidrepair");
			if (have <= 0)
			{
				return false;
			}
			items["rapidrepair"] = have - 1;
			return true;
		}

		private string Now()
		{
			return Clock().ToString("yyyy-MM-dd HH:mm:ss");
		}
		#endregion

		#region rearrange
		private JsonObject RearrangeList(JsonObject env, JsonObject data)
		{
			rearrange ??= data;
			return (JsonObject)rearrange.DeepClone();
		}

		/// <summary>Buys furniture param.fid for its price from the coin balance.</summary>
		private JsonObject RearrangeBuying(JsonObject env, JsonObject data)
		{
			rearrange ??= LoadData("RearrangeListInfo");
			JsonObject f = Furniture(Int(Param(env), "fid"));
			int coin = Int(rearrange, "coin");
			if (f == null || Int(f, "own") == 1 || Int(f, "price") > coin)
			{
				return Error(InvalidParameters, "cannot buy");
			}
			rearrange["coin"] = coin - Int(f, "price");
			f["own"] = 1;
			return (JsonObject)rearrange.DeepClone();
		}

		/// <summary>Places owned furniture param.fid in its part of the room.</summary>
		private JsonObject RearrangeExecute(JsonObject env, JsonObject data)
		{
			rearrange ??= LoadData("RearrangeListInfo");
			JsonObject f = Furniture(Int(Param(env), "fid"));
			string[] parts = { "wall_img", "floor_img", "desk_img", "window_img", "deco_img", "chest_img" };
			int kind = f == null ? 0 : Int(f, "kind");
			if (f == null || Int(f, "own") != 1 || kind < 1 || kind > parts.Length)
			{
				return Error(InvalidParameters, "cannot place");
			}
			((JsonObject)rearrange["furnitures"])[parts[kind - 1]] = Str(f, "img");
			return (JsonObject)rearrange.DeepClone();
		}

		private JsonObject Furniture(int fid)
		{
			foreach (JsonNode n in (JsonArray)rearrange["list"])
			{
				if (Int((JsonObject)n, "fid") == fid)
				{
					return (JsonObject)n;
				}
			}
			return null;
		}
		#endregion

		#region shop
		/// <summary>The virtual money balance, starting from data/VMInfo.json.</summary>
		private int VMNow
		{
			get
			{
				if (vmNow < 0)
				{
					JsonObject info = LoadData("VMInfo");
					vmNow = info == null ? 0 : Int(info, "vm_now");
				}
				return vmNow;
			}
		}

		private JsonObject ShopList(JsonObject env, JsonObject data)
		{
			shop ??= data;
			shop["vm_now"] = VMNow;
			return (JsonObject)shop.DeepClone();
		}

		private JsonObject VMInfo(JsonObject env, JsonObject data)
		{
			JsonObject res = data ?? new JsonObject();
			res["vm_now"] = VMNow;
			return res;
		}

		/// <summary>A token for the goods (or the repair line) whose sku is param.sku.</summary>
		private JsonObject VMPurchaseStart(JsonObject env, JsonObject data)
		{
			shop ??= LoadData("ShopList");
			string sku = Str(Param(env), "sku");
			foreach (JsonNode n in (JsonArray)shop["goods"])
			{
				if (Str((JsonObject)n, "sku") == sku)
				{
					string tkn = "VM" + (vmTokens.Count + 1);
					vmTokens[tkn] = (JsonObject)n;
					return PurchaseRes(PurchaseOK, tkn);
				}
			}
			// 製造画面の製造材
			JsonObject material = InvMaterialGoods(sku);
			if (material != null)
			{
				string tkn = "VM" + (vmTokens.Count + 1);
				vmTokens[tkn] = material;
				return PurchaseRes(PurchaseOK, tkn);
			}
			// 修理ラインの追加
			repair ??= LoadData("RepairInfo");
			JsonObject line = repair["purchase"] as JsonObject;
			if (line != null && Str(line, "sku") == sku)
			{
				string tkn = "VM" + (vmTokens.Count + 1);
				vmTokens[tkn] = line;
				return PurchaseRes(PurchaseOK, tkn);
			}
			return PurchaseRes(PurchaseShort, null);
		}

		/// <summary>Spends the goods' price from the balance, or refuses when it is short.</summary>
		private JsonObject VMPurchaseUpdate(JsonObject env, JsonObject data)
		{
			JsonObject goods;
			if (!vmTokens.TryGetValue(Str(Param(env), "tkn") ?? string.Empty, out goods) || Int(goods, "price") > VMNow)
			{
				return PurchaseRes(PurchaseShort, null);
			}
			vmNow = VMNow - Int(goods, "price");
			goods["now"] = Int(goods, "now") + 1;
			return PurchaseRes(PurchaseOK, null);
		}

		/// <summary>Gives the goods of the token: each detail's count is added to the owned goods, or to the materials (a repair line opens the next line).</summary>
		private JsonObject VMPurchaseFinish(JsonObject env, JsonObject data)
		{
			JsonObject goods;
			string tkn = Str(Param(env), "tkn") ?? string.Empty;
			if (!vmTokens.TryGetValue(tkn, out goods))
			{
				return PurchaseRes(PurchaseShort, null);
			}
			vmTokens.Remove(tkn);
			if (InvMaterialBought(goods))
			{
				return PurchaseRes(PurchaseOK, null);
			}
			if (goods == repair?["purchase"])
			{
				foreach (JsonObject line in RepairLines())
				{
					if (Int(line, "state") == 0)
					{
						line["state"] = 1;
						break;
					}
				}
				return PurchaseRes(PurchaseOK, null);
			}
			JsonArray owned = (JsonArray)shop["pl_goods"];
			foreach (JsonNode d in goods["detail"] as JsonArray ?? new JsonArray())
			{
				int kind = Int((JsonObject)d, "kind"), num = Math.Max(1, Int((JsonObject)d, "num"));
				if (kind >= 1 && kind <= 3)
				{
					// SHPUtil.DetailKindFuel, DetailKindSteel, DetailKindAmmunition
					Spend(kind == 1 ? -num : 0, kind == 3 ? -num : 0, kind == 2 ? -num : 0);
					continue;
				}
				JsonObject own = null;
				foreach (JsonNode o in owned)
				{
					if (Int((JsonObject)o, "id") == Int((JsonObject)d, "no"))
					{
						own = (JsonObject)o;
					}
				}
				if (own == null)
				{
					own = new JsonObject { ["idx"] = owned.Count + 1, ["id"] = Int((JsonObject)d, "no"), ["name"] = Str((JsonObject)d, "name"), ["img"] = Str((JsonObject)d, "img"), ["kind"] = Int((JsonObject)d, "kind"), ["own_num"] = 0 };
					owned.Add(own);
				}
				own["own_num"] = Int(own, "own_num") + Math.Max(1, Int((JsonObject)d, "num"));
			}
			return PurchaseRes(PurchaseOK, null);
		}

		private static JsonObject PurchaseRes(int stat, string tkn)
		{
			var res = new JsonObject { ["purchase_res"] = new JsonObject { ["stat"] = stat } };
			if (tkn != null)
			{
				res["tkn"] = tkn;
			}
			return res;
		}
		#endregion
	}
}
