/*
 * Builds voice asset paths and clip names from a character resource id. Ids equal to
 * KonoeheiImgName, ids starting with "mg_", ids starting with "dg_", and all other ids each take
 * their own branch in every public method. "mg_" and "dg_" ids share one voice asset and map each
 * VoiceType onto a smaller set of shared clips, with "mg_" having a second set chosen by mrg,
 * while other ids get their own folder and clip names. GetVoiceAssetName chains
 * GetVoiceAssetBaseName, ConvertAssetBaseName and GetVoiceRootPath, and GetVoiceClipName names the
 * clip separately.
 */
using System.Collections.Generic;

public static class VoiceDef
{
    const string VoicePath = "/voices/";

    /// <summary>
    /// Folder suffix for per-character ids, so id "abc" gets the root "/voices/abc_voices/".
    /// </summary>
    const string VoiceSuffixPath = "_voices/";

    /// <summary>
    /// Members after None count up from 0 in declaration order; GetVoiceClipName uses the member
    /// names themselves, leading underscore included, as clip suffixes, so _attack1 gives
    /// "abc_attack1" for id "abc".
    /// </summary>
    public enum VoiceType {
        None = -1,
        _belong,
        _detail1,
        _detail2,
        _join,
        _marriage,
        _remodeling,
        _repair_fast,
        _repair1,
        _repair2,
        _victory,
        _defeat,
        _dispatch,
        _exercises,
        _home_come,
        _home_marriage,
        _home_touch,
        _home_waiting,
        _return,
        _sortie1,
        _sortie2,
        _start,
        _attack1,
        _attack2,
        _capture,
        _combat_start,
        _counterattack1,
        _counterattack2,
        _damage,
        _lost,
        _major_damage,
        _minor_damage,
        _recovery,
        _release,
        _introduction,
        _title,
        _loading,
        _home_touch_ev,
        _home_waiting_ev,
        _Dispatch_success,
        _Dispatch_fail,
    }

    /// <summary>
    /// GetVoiceAssetName appends the member name to the asset base name, so _combat_voice adds
    /// "_combat_voice".
    /// </summary>
    public enum VoiceClass
    {
        _usualy_voice,
        _leader_voice,
        _combat_voice,
        _title_voice,
        _unused_voice,
        _introduction,
    }

    /// <summary>
    /// Every method tests this id before the "mg_" prefix, so it never takes the shared "mg_"
    /// branch; three methods compare by equality, and ConvertAssetBaseName compares by prefix.
    /// </summary>
    public const string KonoeheiImgName = @"mg_50022";
    static Dictionary<string, int> voiceTableA;
    static Dictionary<string, int> voiceTableB;
    static Dictionary<string, int> voiceTableC;

    /// <summary>
　　/// 指定されたキャラクター、ボイスタイプにあうボイスを探し、ファイル名を返す
　　/// Get the file name of the voice.
　　/// </summary>
　　/// <param name="charaVoiceName">キャラクター名</param>
　　/// <param name="voiceType">ボイスタイプ</param>
　　/// <param name="mrg">
　　/// 0 通常設定
　　/// 1 MarginEffectに変更された設定
　　/// </param>
　　/// <returns>なければnullを返す</returns>
　　public static string GetVoiceAssetName(string charaVoiceName, VoiceClass voiceClass, int mrg)
　　{
　　　　string assetBaseName = GetVoiceAssetBaseName(charaVoiceName);
// Enum ToString gives the member name, so _combat_voice turns the base "abc" into
// "abc_combat_voice".
　　　　assetBaseName += voiceClass;

// For "mg_" and "dg_" ids this replaces the whole name, so the appended class does not reach the
// result: an "mg_" id gives "mg_voices", or "mg_mrg_voices" when mrg is 1, and a "dg_" id gives
// "dg_voices".
　　　　assetBaseName = ConvertAssetBaseName(assetBaseName, mrg);

　　　　string rootPath = GetVoiceRootPath(charaVoiceName);
// Worked results: "abc" with _combat_voice gives "/voices/abc_voices/abc_combat_voice", an "mg_"
// id with mrg 0 gives "/voices/mg_voices", and KonoeheiImgName keeps its appended class inside its
// own "_voices/" folder.
　　　　return rootPath + assetBaseName;
　　}

　　/// <summary>
　　/// ファイルの場所などを見て、ファイルにつける名前の基礎部分を返す
　　/// </summary>
　　/// <returns>
　　/// 声優特有の場合："<resID>_voice"の"<resID>_"を返す
　　/// 汎用ボイスの場合：呼び出し先(GetMagmaVoiceName)にて汎用ボイス名が取得できるのでその基礎部分を返す
　　/// </returns>
　　public static string GetVoiceAssetBaseName(string resID)
　　{
// Checked before the "mg_" prefix, so this id keeps its own name instead of the shared
// "mg_voices".
　　　　if(resID == KonoeheiImgName) {
　　　　　　return resID;
　　　　}

// "mg_" and "dg_" are tested as prefixes, so every id that begins with one of them maps to one
// shared base name.
　　　　if(resID.StartsWith("mg_")) { //Magma
　　　　　　return "mg_voices";
　　　　}
　　　　if(resID.StartsWith("dg_")) { //Akuochi
　　　　　　return "dg_voices";
　　　　}
　　　　
// An id with neither prefix is returned unchanged; a null id throws at the first StartsWith.
　　　　return resID;
　　}

　　/// <summary>
　　/// マージン演出用の名前が必要かによってボイス名を変化させる処理
　　/// </summary>
　　/// <param name="resID"></param>
　　/// <param name="mrg"></param>
　　/// <returns></returns>
　　public static string ConvertAssetBaseName(string resID, int mrg)
　　{
// The input may be a bare id or an id with the voice class appended, as it comes from
// GetVoiceAssetName; the prefix checks work on both.
　　　　if(resID.StartsWith("mg_")) {//Magma
// Prefix test because the value from GetVoiceAssetName already carries the voice class after
// KonoeheiImgName; such a name passes through unchanged.
　　　　　　if(resID.StartsWith(KonoeheiImgName)) {
　　　　　　　　return resID;
　　　　　　}
// Only exactly 1 selects the margin name; 0 and any other value keep "mg_voices".
　　　　　　if(mrg == 1) {
　　　　　　　　return "mg_mrg_voices";
　　　　　　}
　　　　　　return "mg_voices";
　　　　}

// "dg_" ids have a single asset, so mrg is not consulted.
　　　　if(resID.StartsWith("dg_")) {//Akuochi
　　　　　　return "dg_voices";
　　　　}

　　　　return resID;
　　}
    
    /// <summary>
    /// ファイルの場所などを見て、ファイルのパスを返す処理
    /// 結果は先頭に"/"ついた値になる
    /// </summary>
    public static string GetVoiceRootPath(string resID)
    {
        // This id and ids without either prefix get a per-character folder, so "abc" gives
        // "/voices/abc_voices/"; "mg_" and "dg_" ids share the bare "/voices/" root.
        if(resID == KonoeheiImgName) {
            return VoicePath + resID + VoiceSuffixPath;
        }

        if(resID.StartsWith("mg_")) { //Magma
            return VoicePath;
        }
        if(resID.StartsWith("dg_")) { //Akuochi
            return VoicePath;
        }

        //声優特有のボイス保存先は不整合があったのでここで対応
　　　　return VoicePath + resID + VoiceSuffixPath;
　　}

/// <summary>
/// Returns the clip name for an id and voice type; mrg matters only for "mg_" ids other than
/// KonoeheiImgName.
/// </summary>
　　public static string GetVoiceClipName(string resID, VoiceType voiceType, int mrg)
　　{
// The clip name is the id plus the enum member name, so KonoeheiImgName with _attack1 ends in
// "_attack1"; None would append "None".
　　　　if(resID == KonoeheiImgName) {
　　　　　　return resID + voiceType.ToString();
　　　　}

　　　　//Magma
　　　　if(resID.StartsWith("mg_")) {
// The id itself is dropped: every "mg_" character gets the same shared clip for a given type and
// mrg.
　　　　　　return GetMagmaVoiceName(voiceType, mrg);
　　　　}

　　　　//Akuochi
　　　　if(resID.StartsWith("dg_")) {
// As with "mg_", the id is dropped and only the voice type decides the shared "dg_" clip.
　　　　　　return GetAkuochiVoiceName(voiceType);
　　　　}

　　　　//声優特有のボイスならここを通る
　　　　return resID + voiceType.ToString();
　　}

    /// <summary>
    /// 指定したキャラクターのマージン演出用ボイス名を返す
    /// </summary>
    private static string GetMagmaVoiceName(VoiceType voiceType, int mrg)
    {　
// Every case, default included, assigns resID, so this initial value is never what is returned.
　　　　string resID = string.Empty;
// Only 0 selects the normal set; any other mrg value, not only 1, selects the "mg_mrg_" set below.
　　　　if(mrg == 0)
　　　　{
// Several types share one clip: _attack1, _attack2 and both counterattacks all give "mg_attack",
// and _join plays the combat-start clip.
　　　　　　switch(voiceType)
　　　　　　{
            case VoiceType._belong:
            resID = "mg_belong";
            break;
            case VoiceType._detail1:
            resID = "mg_detail";
            break;
            case VoiceType._detail2:
            resID = "mg_detail";
            break;
            case VoiceType._join:
            resID = "mg_combat_start";
            break;
            case VoiceType._remodeling:
            resID = "mg_sortie";
            break;
            case VoiceType._repair_fast:
            resID = "mg_start";
            break;
            case VoiceType._repair1:
            resID = "mg_return";
            break;
            case VoiceType._repair2:
            resID = "mg_return";
            break;
            case VoiceType._victory:
            resID = "mg_sortie";
            break;
            case VoiceType._home_marriage:
            resID = "mg_belong";
            break;
            case VoiceType._marriage:
            resID = "mg_belong";
            break;
            case VoiceType._defeat:
            resID = "mg_damage";
            break;
            case VoiceType._dispatch:
            resID = "mg_sortie";
            break;
            case VoiceType._exercises:
            resID = "mg_return";
            break;
            case VoiceType._home_come:
            resID = "mg_home_touch";
            break;
            case VoiceType._home_touch:
            resID = "mg_home_touch";
            break;
            case VoiceType._home_waiting:
            resID = "mg_home_touch";
            break;
            case VoiceType._return:
            resID = "mg_return";
            break;
            case VoiceType._sortie1:
            resID = "mg_sortie";
            break;
            case VoiceType._sortie2:
            resID = "mg_sortie";
            break;
            case VoiceType._start:
            resID = "mg_start";
            break;
            case VoiceType._attack1:
            resID = "mg_attack";
            break;
            case VoiceType._attack2:
            resID = "mg_attack";
            break;
            case VoiceType._capture:
            resID = "mg_major_damage";
            break;
            case VoiceType._combat_start:
            resID = "mg_combat_start";
            break;
            case VoiceType._counterattack1:
            resID = "mg_attack";
            break;
            case VoiceType._counterattack2:
            resID = "mg_attack";
            break;
            case VoiceType._damage:
            resID = "mg_damage";
            break;
            case VoiceType._lost:
            resID = "mg_lost";
            break;
            case VoiceType._major_damage:
            resID = "mg_major_damage";
            break;
            case VoiceType._minor_damage:
            resID = "mg_damage";
            break;
            case VoiceType._recovery:
            resID = "mg_belong";
            break;
            case VoiceType._release:
            resID = "mg_return";
            break;
            case VoiceType._introduction:
            resID = "mg_detail";
            break;
            case VoiceType._title:
            resID = "mg_start";
            break;
            case VoiceType._loading:
            resID = "mg_belong";
            break;
            // _home_touch_ev, _home_waiting_ev, _Dispatch_success, _Dispatch_fail and None have no
            // case and land here, giving "mg_belong".
            default:
            resID = "mg_belong";
            break;
	        }
　　　　}
　　　　else
　　　　{
// Mirrors the normal set with an "mg_mrg_" prefix, except _marriage, which has its own
// "mg_mrg_marriage" clip where the normal set uses "mg_belong".
　　　　　　switch(voiceType)
            {
            case VoiceType._belong:
            resID = "mg_mrg_belong";
            break;
            case VoiceType._detail1:
            resID = "mg_mrg_detail";
            break;
            case VoiceType._detail2:
            resID = "mg_mrg_detail";
            break;
            case VoiceType._join:
            resID = "mg_mrg_combat_start";
            break;
            case VoiceType._remodeling:
            resID = "mg_mrg_sortie";
            break;
            case VoiceType._repair_fast:
            resID = "mg_mrg_start";
            break;
            case VoiceType._repair1:
            resID = "mg_mrg_return";
            break;
            case VoiceType._repair2:
            resID = "mg_mrg_return";
            break;
            case VoiceType._victory:
            resID = "mg_mrg_sortie";
            break;
            case VoiceType._home_marriage:
            resID = "mg_mrg_belong";
            break;
            case VoiceType._marriage:
            resID = "mg_mrg_marriage";
            break;
            case VoiceType._defeat:
            resID = "mg_mrg_damage";
            break;
            case VoiceType._dispatch:
            resID = "mg_mrg_sortie";
            break;
            case VoiceType._exercises:
            resID = "mg_mrg_return";
            break;
            case VoiceType._home_come:
            resID = "mg_mrg_home_touch";
            break;
            case VoiceType._home_touch:
            resID = "mg_mrg_home_touch";
            break;
            case VoiceType._home_waiting:
            resID = "mg_mrg_home_touch";
            break;
            case VoiceType._return:
            resID = "mg_mrg_return";
            break;
            case VoiceType._sortie1:
            resID = "mg_mrg_sortie";
            break;
            case VoiceType._sortie2:
            resID = "mg_mrg_sortie";
            break;
            case VoiceType._start:
            resID = "mg_mrg_start";
            break;
            case VoiceType._attack1:
            resID = "mg_mrg_attack";
            break;
            case VoiceType._attack2:
            resID = "mg_mrg_attack";
            break;
            case VoiceType._capture:
            // As in the normal set, capture plays the major-damage clip of this set.
            resID = "mg_mrg_major_damage";
            break;
            case VoiceType._combat_start:
            resID = "mg_mrg_combat_start";
            break;
            case VoiceType._counterattack1:
            resID = "mg_mrg_attack";
            break;
            case VoiceType._counterattack2:
            resID = "mg_mrg_attack";
            break;
            case VoiceType._damage:
            resID = "mg_mrg_damage";
            break;
            case VoiceType._lost:
            resID = "mg_mrg_lost";
            break;
            case VoiceType._major_damage:
            resID = "mg_mrg_major_damage";
            break;
            case VoiceType._minor_damage:
            resID = "mg_mrg_damage";
            break;
            case VoiceType._recovery:
            resID = "mg_mrg_belong";
            break;
            case VoiceType._release:
            resID = "mg_mrg_return";
            break;
            case VoiceType._introduction:
            resID = "mg_mrg_detail";
            break;
            case VoiceType._title:
            resID = "mg_mrg_start";
            break;
            case VoiceType._loading:
            resID = "mg_mrg_belong";
            break;
            // The same unlisted types as in the normal set end here, giving "mg_mrg_belong".
            default:
            resID = "mg_mrg_belong";
            break;
	        }
　　　　}

　　　　return resID;
　　}

　　/// <summary>
　　/// 指定したキャラクターのボイス名を返す(Magma以外)
　　/// </summary>
　　private static string GetAkuochiVoiceName(VoiceType voiceType)
　　{
　　　　string resID = string.Empty;

// Here _repair_fast, _repair1 and _repair2 map to "dg_sortie", where the "mg_" table uses its
// start and return clips; there is no second set.
　　　　switch(voiceType)
            {
            case VoiceType._belong:
            resID = "dg_belong";
            break;
            case VoiceType._detail1:
            resID = "dg_detail";
            break;
            case VoiceType._detail2:
            resID = "dg_detail";
            break;
            case VoiceType._join:
            resID = "dg_combat_start";
            break;
            case VoiceType._remodeling:
            resID = "dg_sortie";
            break;
            case VoiceType._repair_fast:
            resID = "dg_sortie";
            break;
            case VoiceType._repair1:
            resID = "dg_sortie";
            break;
            case VoiceType._repair2:
            resID = "dg_sortie";
            break;
            case VoiceType._victory:
            resID = "dg_sortie";
            break;
            case VoiceType._home_marriage:
            resID = "dg_belong";
            break;
            case VoiceType._marriage:
            resID = "dg_belong";
            break;
            case VoiceType._defeat:
            resID = "dg_damage";
            break;
            case VoiceType._dispatch:
            resID = "dg_sortie";
            break;
            case VoiceType._exercises:
            resID = "dg_return";
            break;
            case VoiceType._home_come:
            resID = "dg_home_touch";
            break;
            case VoiceType._home_touch:
            resID = "dg_home_touch";
            break;
            case VoiceType._home_waiting:
            resID = "dg_home_touch";
            break;
            case VoiceType._return:
            resID = "dg_return";
            break;
            case VoiceType._sortie1:
            resID = "dg_sortie";
            break;
            case VoiceType._sortie2:
            resID = "dg_sortie";
            break;
            case VoiceType._start:
            resID = "dg_start";
            break;
            case VoiceType._attack1:
            resID = "dg_attack";
            break;
            case VoiceType._attack2:
            resID = "dg_attack";
            break;
            case VoiceType._capture:
            resID = "dg_major_damage";
            break;
            case VoiceType._combat_start:
            resID = "dg_combat_start";
            break;
            case VoiceType._counterattack1:
            resID = "dg_attack";
            break;
            case VoiceType._counterattack2:
            resID = "dg_attack";
            break;
            case VoiceType._damage:
            resID = "dg_damage";
            break;
            case VoiceType._lost:
            resID = "dg_lost";
            break;
            case VoiceType._major_damage:
            resID = "dg_major_damage";
            break;
            case VoiceType._minor_damage:
            resID = "dg_damage";
            break;
            case VoiceType._recovery:
            resID = "dg_belong";
            break;
            case VoiceType._release:
            resID = "dg_return";
            break;
            case VoiceType._introduction:
            resID = "dg_detail";
            break;
            case VoiceType._title:
            resID = "dg_start";
            break;
            case VoiceType._loading:
            resID = "dg_belong";
            break;
            // The unlisted types, None included, fall back to "dg_belong".
            default:
            resID = "dg_belong";
            break;
	        }

　　　　return resID;
　　}

}
