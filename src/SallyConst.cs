/*
 * Plain data holders for equipment entries, a result message and a restriction flag, plus a voice
 * manager that loads AudioClips from an asset bundle into a dictionary keyed by voice type.
 * CreateVoiceDict picks a contiguous range of VoiceType values for a voice class and loads one
 * clip per value, choosing asset names from the prefix of the resource ID. GetVoiceClip reads that
 * dictionary, and UnloadAllVoices releases the clips the SoundManager singleton reports as not
 * playing. CreateVoiceDict must run before GetVoiceClip can return anything.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonDefine;

#region Sallyアイテム
/// <summary>
/// Property bags with no logic; nothing in these classes checks values, so the idx ranges noted
/// below are not enforced by this code.
/// </summary>
public class SallyUnitEquipArms {
    public int wid { get; set; }
    public string name { get; set; }
    public string nickname { get; set; }
    public string img { get; set; }
    public int kind { get; set; }
    public int range_short { get; set; }
    public int range_long { get; set; }
    public int hit { get; set; }
    public int bullet { get; set; }
    public int reload { get; set; }
    public int add_cost_amn { get; set; }
    public int add_exh_amn { get; set; }
    public string range_atk_sol { get; set; }
    public string range_atk_amr { get; set; }
    public string range_atk_fly { get; set; }
    public int atk_sol_max { get; set; }
    public int atk_amr_max { get; set; }
    public int atk_fly_max { get; set; }
    public int se { get; set; }
    public int uid { get; set; }	//	自社固有の番号
    public int idx { get; set; }	//	unitidとしての番号(0-201)
    public int area { get; set; }
}
public class SallyUnitEquipVhc {
    public int vid { get; set; }
    public string name { get; set; }
    public string img { get; set; }
    public int kind { get; set; }
    public int cls { get; set; }
    public int cost_fuel { get; set; }
    public int move { get; set; }
    public int add_def { get; set; }
    public int add_avo { get; set; }
    public int add_exh_amn { get; set; }
    public int add_slot { get; set; }
    public int se { get; set; }
    public int uid { get; set; } //	自社固有の番号
    public int idx { get; set; } //	unitidとしての番号(0-51)
}
public class SallyUnitEquipAmr {
    public int aid { get; set; }
    public string name { get; set; }
    public string img { get; set; }
    public int cost_fuel { get; set; }
    public int add_def { get; set; }
    public int add_avo { get; set; }
    public int eff_kind { get; set; }
    public int eff_val1 { get; set; }
    public int eff_val2 { get; set; }
    public int eff_val3 { get; set; }
    public int vanish { get; set; }
    public int rpa_stl { get; set; }
    public int uid { get; set; } //	自社固有の番号
    public int idx { get; set; } //	unitidとしての番号(0-51)
}
public class SallyUnitEquipItm {
    public int iid { get; set; }
    public string name { get; set; }
    public string img { get; set; }
    public int kind { get; set; }
    public int eff_val1 { get; set; }
    public int eff_val2 { get; set; }
    public int eff_val3 { get; set; }
    public int uid { get; set; } //	自社固有の番号
    public int idx { get; set; } //	unitidとしての番号(0-51)
}
#endregion // Sallyアイテム

/// <summary>
/// Sally結果判定.
/// </summary>
public class SallyCheck
{
	/// <summary> 結果判定. </summary>
	public string msg { get; set; }
	/// <summary> 結果判定色. </summary>
	public int ng_num { get; set; }
}
/// <summary>
/// Sally制限.
/// </summary>
public class SallyLimit
{
	/// <summary> 制限フラグ(0..制限なし、1..制限あり). </summary>
	public int flg { get; set; }
    /// <summary> 制限情報. </summary>
	public string info { get; set; }
}




/// <summary>
/// ユニット台詞マネージャー.
/// </summary>
public class UnitVoiceManager
{
	#region 変数
	//=============================
	//	変数
	//=============================
	/// <summary> ボイスのDictionaryリスト. </summary>
	private Dictionary<VoiceDef.VoiceType, AudioClip> voiceDict = new Dictionary<VoiceDef.VoiceType, AudioClip>();	
	#endregion

	#region アンロードメソッド
	//=============================
	//	Publicメソッド(アンロード)
	//=============================
	/// <summary>
	/// ボイスをアンロード(再生中のボイス以外をアンロード).
	/// </summary>
	public void UnloadAllVoices()
	{
		// Every entry is visited, including null clips stored by CreateVoiceDict; entries stay in
		// the dictionary after their assets are unloaded.
		foreach (var voiceNode in voiceDict)
		{
			// 再生中のボイスはArgumentExceptionが発생するため除く.
			bool isPlayVoice = Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Audio.SoundManager>.Instance.IsPlayingVoice(voiceDict[voiceNode.Key]);

			// A clip that is playing now is skipped and not retried, so calling this again after
			// playback ends is what releases it.
			if (isPlayVoice == false)
			{
				Resources.UnloadAsset(voiceDict[voiceNode.Key]);	
			}			
		}
	}
	#endregion
	
	#region ボイスクリップ取得メソッド
	//=============================
	//	Publicメソッド(取得)
	//=============================
	/// <summary>
	/// ボイスクリップを取得.
	/// </summary>
	/// <param name="voiceType">Voice type.</param>
	public AudioClip GetVoiceClip(VoiceDef.VoiceType voiceType)
	{
		// Returns null both when the type was never loaded and when loading stored a null clip, so
		// callers cannot tell these two cases apart.
		if (voiceDict.ContainsKey(voiceType) == true)
		{
			AudioClip voice = voiceDict[voiceType];

			if (voice != null)
			{
				return voice;
			}
		}

		return null;
	}

	//=============================
	//	Publicメソッド(ディクショナリ作成)
	//=============================
	/// <summary>
	/// ボイスのディクショナリを作成.
	/// </summary>
	/// <param name="bundle">Bundle.</param>
	/// <param name="voiceClass">Voice class.</param>
	/// <param name="resID">Res I.</param>
	/// <param name="mrg">Mrg.</param>
	public void CreateVoiceDict(AssetBundle bundle, VoiceDef.VoiceClass voiceClass, string resID, int mrg)
	{
		// Both stay -1 for a class that no case below lists, so the loop then runs once with i =
		// -1 and stores a clip under (VoiceType)(-1).
		int startIndex 	= -1;
		int endIndex	= -1;
		
		// 該当するボイスリストのインデックスを設定(VoiceDefのVoiceTypeがローカライズ順に並んでいる前提の機能です)
		switch(voiceClass)
		{
		case VoiceDef.VoiceClass._title_voice:
			startIndex 	= (int)VoiceDef.VoiceType._title;
			endIndex 	= (int)VoiceDef.VoiceType._loading;
			break;
			
		case VoiceDef.VoiceClass._leader_voice:
			startIndex 	= (int)VoiceDef.VoiceType._marriage;
			endIndex 	= (int)VoiceDef.VoiceType._start;
			break;
			
		case VoiceDef.VoiceClass._combat_voice:
			startIndex 	= (int)VoiceDef.VoiceType._attack1;
			endIndex 	= (int)VoiceDef.VoiceType._release;
			break;
			
		case VoiceDef.VoiceClass._usualy_voice:
			startIndex 	= (int)VoiceDef.VoiceType._belong;
			endIndex 	= (int)VoiceDef.VoiceType._home_marriage;
			break;

		case VoiceDef.VoiceClass._unused_voice:
			startIndex 	= (int)VoiceDef.VoiceType._home_come;
			endIndex 	= (int)VoiceDef.VoiceType._remodeling;
			break;
		}
		
		// createCount
		for(int i = startIndex; i <= endIndex; i++)
		{
			// Both bounds are inclusive, so a class covers endIndex - startIndex + 1 types; for
			// example, bounds 10 and 14 load five clips.
			AudioClip clip = null;

			// IDs starting with "mg_" load shared clip names through GetMagumaVoiceClip, except
			// "mg_50022", which uses its own per-type names as in the last branch; IDs starting
			// with "dg_" load shared names through GetAkuochiVoiceClip.
			if (resID.StartsWith("mg_") == true)
			{
                if (resID != "mg_50022")
                {
                    clip = GetMagumaVoiceClip(bundle, (VoiceDef.VoiceType)i, mrg);
                }
                else
                {
                    string voiceName = resID + (VoiceDef.VoiceType)i;
                    clip = bundle.LoadAsset<AudioClip>(voiceName);
                }
            }
			else if (resID.StartsWith("dg_") == true)
			{
				clip = GetAkuochiVoiceClip(bundle, (VoiceDef.VoiceType)i);
			}
			else
			{
				// The asset name is the resource ID followed by the enum member name; for example,
				// resID "x01" with VoiceType._title looks up "x01_title".
				string voiceName = resID + (VoiceDef.VoiceType)i;
				clip = bundle.LoadAsset<AudioClip>(voiceName);
			}
			
			// Dictionary.Add throws if the type is already present, so each type can be loaded
			// only once per manager and two classes with overlapping ranges cannot both be loaded;
			// a clip not found in the bundle is still stored, as null.
			voiceDict.Add((VoiceDef.VoiceType)i, clip);
		}
	}
	
	/// <summary>
	/// Maps each voice type to one of a small set of shared asset names, so several types play the
	/// same clip; for example, with mrg 0, _sortie1, _sortie2, _dispatch, _victory and _remodeling
	/// all load "mg_sortie".
	/// </summary>
	public AudioClip GetMagumaVoiceClip(AssetBundle bundle, VoiceDef.VoiceType voiceType, int mrg)
	{
		AudioClip clip 	= null;
		string voiceKey = string.Empty;
		
		// mrg 0 selects the plain "mg_" names; any other value, including negatives, selects the
		// "mg_mrg_" names below.
		if (mrg == 0)
		{
			switch(voiceType)
			{
			case VoiceDef.VoiceType._belong:
				voiceKey = "mg_belong";
				break;
			case VoiceDef.VoiceType._detail1:
				voiceKey = "mg_detail";
				break;
			case VoiceDef.VoiceType._detail2:
				voiceKey = "mg_detail";
				break;
			case VoiceDef.VoiceType._join:
				voiceKey = "mg_combat_start";
				break;
			case VoiceDef.VoiceType._remodeling:
				voiceKey = "mg_sortie";
				break;
			case VoiceDef.VoiceType._repair_fast:
				voiceKey = "mg_start";
				break;
			case VoiceDef.VoiceType._repair1:
				voiceKey = "mg_return";
				break;
			case VoiceDef.VoiceType._repair2:
				voiceKey = "mg_return";
				break;
			case VoiceDef.VoiceType._victory:
				voiceKey = "mg_sortie";
				break;
			case VoiceDef.VoiceType._home_marriage:
				voiceKey = "mg_belong";
				break;
			case VoiceDef.VoiceType._marriage:
				voiceKey = "mg_belong";
				break;
			case VoiceDef.VoiceType._defeat:
				voiceKey = "mg_damage";
				break;
			case VoiceDef.VoiceType._dispatch:
				voiceKey = "mg_sortie";
				break;
			case VoiceDef.VoiceType._exercises:
				voiceKey = "mg_return";
				break;
			case VoiceDef.VoiceType._home_come:
				voiceKey = "mg_home_touch";
				break;
			case VoiceDef.VoiceType._home_touch:
				voiceKey = "mg_home_touch";
				break;
			case VoiceDef.VoiceType._home_waiting:
				voiceKey = "mg_home_touch";
				break;
			case VoiceDef.VoiceType._return:
				voiceKey = "mg_return";
				break;
			case VoiceDef.VoiceType._sortie1:
				voiceKey = "mg_sortie";
				break;
			case VoiceDef.VoiceType._sortie2:
				voiceKey = "mg_sortie";
				break;
			case VoiceDef.VoiceType._start:
				voiceKey = "mg_start";
				break;
			case VoiceDef.VoiceType._attack1:
				voiceKey = "mg_attack";
				break;
			case VoiceDef.VoiceType._attack2:
				voiceKey = "mg_attack";
				break;
			case VoiceDef.VoiceType._capture:
				voiceKey = "mg_major_damage";
				break;
			case VoiceDef.VoiceType._combat_start:
				voiceKey = "mg_combat_start";
				break;
			case VoiceDef.VoiceType._counterattack1:
				voiceKey = "mg_attack";
				break;
			case VoiceDef.VoiceType._counterattack2:
				voiceKey = "mg_attack";
				break;
			case VoiceDef.VoiceType._damage:
				voiceKey = "mg_damage";
				break;
			case VoiceDef.VoiceType._lost:
				voiceKey = "mg_lost";
				break;
			case VoiceDef.VoiceType._major_damage:
				voiceKey = "mg_major_damage";
				break;
			case VoiceDef.VoiceType._minor_damage:
				voiceKey = "mg_damage";
				break;
			case VoiceDef.VoiceType._recovery:
				voiceKey = "mg_belong";
				break;
			case VoiceDef.VoiceType._release:
				voiceKey = "mg_return";
				break;
			case VoiceDef.VoiceType._introduction:
				voiceKey = "mg_detail";
				break;
			case VoiceDef.VoiceType._title:
				voiceKey = "mg_start";
				break;
			case VoiceDef.VoiceType._loading:
				voiceKey = "mg_belong";
				break;
			// Types not listed above fall back to "mg_belong".
			default:
				voiceKey = "mg_belong";
				break;
			}
		}
		else
		{
			// This mapping mostly mirrors the one above, but _marriage gets its own
			// "mg_mrg_marriage" here, while with mrg 0 it shares "mg_belong".
			switch(voiceType)
			{
			case VoiceDef.VoiceType._belong:
				voiceKey = "mg_mrg_belong";
				break;
			case VoiceDef.VoiceType._detail1:
				voiceKey = "mg_mrg_detail";
				break;
			case VoiceDef.VoiceType._detail2:
				voiceKey = "mg_mrg_detail";
				break;
			case VoiceDef.VoiceType._join:
				voiceKey = "mg_mrg_combat_start";
				break;
			case VoiceDef.VoiceType._remodeling:
				voiceKey = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._repair_fast:
				voiceKey = "mg_mrg_start";
				break;
			case VoiceDef.VoiceType._repair1:
				voiceKey = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._repair2:
				voiceKey = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._victory:
				voiceKey = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._home_marriage:
				voiceKey = "mg_mrg_belong";
				break;
			case VoiceDef.VoiceType._marriage:
				voiceKey = "mg_mrg_marriage";
				break;
			case VoiceDef.VoiceType._defeat:
				voiceKey = "mg_mrg_damage";
				break;
			case VoiceDef.VoiceType._dispatch:
				voiceKey = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._exercises:
				voiceKey = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._home_come:
				voiceKey = "mg_mrg_home_touch";
				break;
			case VoiceDef.VoiceType._home_touch:
				voiceKey = "mg_mrg_home_touch";
				break;
			case VoiceDef.VoiceType._home_waiting:
				voiceKey = "mg_mrg_home_touch";
				break;
			case VoiceDef.VoiceType._return:
				voiceKey = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._sortie1:
				voiceKey = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._sortie2:
				voiceKey = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._start:
				voiceKey = "mg_mrg_start";
				break;
			case VoiceDef.VoiceType._attack1:
				voiceKey = "mg_mrg_attack";
				break;
			case VoiceDef.VoiceType._attack2:
				voiceKey = "mg_mrg_attack";
				break;
			case VoiceDef.VoiceType._capture:
				voiceKey = "mg_major_damage";
				break;
			case VoiceDef.VoiceType._combat_start:
				voiceKey = "mg_mrg_combat_start";
				break;
			case VoiceDef.VoiceType._counterattack1:
				voiceKey = "mg_mrg_attack";
				break;
			case VoiceDef.VoiceType._counterattack2:
				voiceKey = "mg_mrg_attack";
				break;
			case VoiceDef.VoiceType._damage:
				voiceKey = "mg_mrg_damage";
				break;
			case VoiceDef.VoiceType._lost:
				voiceKey = "mg_mrg_lost";
				break;
			case VoiceDef.VoiceType._major_damage:
				voiceKey = "mg_mrg_major_damage";
				break;
			case VoiceDef.VoiceType._minor_damage:
				voiceKey = "mg_mrg_damage";
				break;
			case VoiceDef.VoiceType._recovery:
				voiceKey = "mg_mrg_belong";
				break;
			case VoiceDef.VoiceType._release:
				voiceKey = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._introduction:
				voiceKey = "mg_mrg_detail";
				break;
			case VoiceDef.VoiceType._title:
				voiceKey = "mg_mrg_start";
				break;
			case VoiceDef.VoiceType._loading:
				voiceKey = "mg_mrg_belong";
				break;
			// Types not listed fall back to "mg_mrg_belong".
			default:
				voiceKey = "mg_mrg_belong";
				break;
			}
		}
		
		// Every branch, including default, assigns a fixed name, so the key is never empty;
		// LoadAsset returns null when the bundle has no asset of that name.
		clip = bundle.LoadAsset<AudioClip>(voiceKey);
		
		
		return clip;
	}
	
	/// <summary>
	/// Uses the same scheme with "dg_" names and no mrg variant; unlike the "mg_" mapping, the
	/// repair types and _remodeling all load "dg_sortie" here instead of start or return names.
	/// </summary>
	public AudioClip GetAkuochiVoiceClip(AssetBundle bundle, VoiceDef.VoiceType voiceType)
	{
		AudioClip clip 	= null;
		string voiceKey = string.Empty;
			
		switch(voiceType)
		{
		case VoiceDef.VoiceType._belong:
			voiceKey = "dg_belong";
			break;
		case VoiceDef.VoiceType._detail1:
			voiceKey = "dg_detail";
			break;
		case VoiceDef.VoiceType._detail2:
			voiceKey = "dg_detail";
			break;
		case VoiceDef.VoiceType._join:
			voiceKey = "dg_combat_start";
			break;
		case VoiceDef.VoiceType._remodeling:
			voiceKey = "dg_sortie";
			break;
		case VoiceDef.VoiceType._repair_fast:
			voiceKey = "dg_sortie";
			break;
		case VoiceDef.VoiceType._repair1:
			voiceKey = "dg_sortie";
			break;
		case VoiceDef.VoiceType._repair2:
			voiceKey = "dg_sortie";
			break;
		case VoiceDef.VoiceType._victory:
			voiceKey = "dg_sortie";
			break;
		case VoiceDef.VoiceType._home_marriage:
			voiceKey = "dg_belong";
			break;
		case VoiceDef.VoiceType._marriage:
			voiceKey = "dg_belong";
			break;
		case VoiceDef.VoiceType._defeat:
			voiceKey = "dg_damage";
			break;
		case VoiceDef.VoiceType._dispatch:
			voiceKey = "dg_sortie";
			break;
		case VoiceDef.VoiceType._exercises:
			voiceKey = "dg_return";
			break;
		case VoiceDef.VoiceType._home_come:
			voiceKey = "dg_home_touch";
			break;
		case VoiceDef.VoiceType._home_touch:
			voiceKey = "dg_home_touch";
			break;
		case VoiceDef.VoiceType._home_waiting:
			voiceKey = "dg_home_touch";
			break;
		case VoiceDef.VoiceType._return:
			voiceKey = "dg_return";
			break;
		case VoiceDef.VoiceType._sortie1:
			voiceKey = "dg_sortie";
			break;
		case VoiceDef.VoiceType._sortie2:
			voiceKey = "dg_sortie";
			break;
		case VoiceDef.VoiceType._start:
			voiceKey = "dg_start";
			break;
		case VoiceDef.VoiceType._attack1:
			voiceKey = "dg_attack";
			break;
		case VoiceDef.VoiceType._attack2:
			voiceKey = "dg_attack";
			break;
		case VoiceDef.VoiceType._capture:
			voiceKey = "dg_major_damage";
			break;
		case VoiceDef.VoiceType._combat_start:
			voiceKey = "dg_combat_start";
			break;
		case VoiceDef.VoiceType._counterattack1:
			voiceKey = "dg_attack";
			break;
		case VoiceDef.VoiceType._counterattack2:
			voiceKey = "dg_attack";
			break;
		case VoiceDef.VoiceType._damage:
			voiceKey = "dg_damage";
			break;
		case VoiceDef.VoiceType._lost:
			voiceKey = "dg_lost";
			break;
		case VoiceDef.VoiceType._major_damage:
			voiceKey = "dg_major_damage";
			break;
		case VoiceDef.VoiceType._minor_damage:
			voiceKey = "dg_damage";
			break;
		case VoiceDef.VoiceType._recovery:
			voiceKey = "dg_belong";
			break;
		case VoiceDef.VoiceType._release:
			voiceKey = "dg_return";
			break;
		case VoiceDef.VoiceType._introduction:
			voiceKey = "dg_detail";
			break;
		case VoiceDef.VoiceType._title:
			voiceKey = "dg_start";
			break;
		case VoiceDef.VoiceType._loading:
			voiceKey = "dg_belong";
			break;
		// Types not listed above fall back to "dg_belong".
		default:
			voiceKey = "dg_belong";
			break;
		}
		
		// Returns null if the bundle has no asset named by voiceKey.
		clip = bundle.LoadAsset<AudioClip>(voiceKey);
		
		return clip;
	}
	#endregion
}
