/*
 * Holds the shop base-info response: goods for sale, owned goods, materials and flags. Tags and
 * banners are kept as CSV text that the Deserialize methods turn into a list and a name-to-number
 * map.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ショップのレスポンス[getbaseinfo]用クラス
/// </summary>
public class SHPResponseBaseInfo {

    public int state;
    public SHPItem[] goods;
    public SHPOwnItem[] pl_goods;
	public Materials mat;
    public int tuto;
    public int vm_now;
    public string tags;     // string csv
    public string banners;  // string csv


    /// <summary>
    /// ダミーパラメータの追加
    /// </summary>
    public void AddDummyParam()
    {
        foreach( SHPItem good in goods ) {
            // Random.Range with int arguments excludes the upper bound, so each kind is 0 to 6.
            good.kind = Random.Range( 0, 7 );
            good.icons = "1,1,1";
        }
        tags = "1,2,3,4,5,6";
        // Shows the banner form the dictionary step reads: name:number pairs separated by commas.
        banners = "sh_170315:1,sh_170316:1";
    }

    /// <summary>
    /// tagsのデシリアライズ
    /// </summary>
    public List<int> DeserializeTags()
    {
        return ConvertUtil.CsvToListInt( tags );
    }
    /// <summary>
    /// banner情報のデシリアライズ
    /// </summary>
    public Dictionary<string, int> DeserializeBanners()
    {
        List<string> bannerList = ConvertUtil.CsvToListString( banners );
        Dictionary<string, int> dict = ConvertUtil.CsvToDictionary( bannerList );
        return dict;
    }
}
