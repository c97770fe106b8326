/*
 * Serializable master record for one shop product, covering its price, display window, purchase
 * limit as now and max, icon CSV and detail entries. Clone builds a separate copy, so a caller can
 * change one object without touching the other.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ショップの商品マスタ用クラス
/// </summary>
[Serializable]
public class SHPItem {

    public int idx;
    public int no;
    public string sku;
    public string name;
    public int kind;
    public string icons;
    public int disp_type;
    public int dtl_kind;
    public string img;
    public int num;
    public int price;
    public string disp_start;
    public string disp_end;
    public string info;
    public int flg;
    public int max;
    public int now;
    public SHPItemDetail[] detail;

    /// <summary>
    /// クローンの作成
    /// </summary>
    public SHPItem Clone()
    {
        SHPItem item = new SHPItem();    
        item.idx = this.idx;
        item.no = this.no;
        item.sku = this.sku;
        item.name = this.name;
        item.kind = this.kind;
        item.icons = this.icons;
        item.disp_type = this.disp_type;
        item.dtl_kind = this.dtl_kind;
        item.img = this.img;
        item.num = this.num;
        item.price = this.price;
        item.disp_start = this.disp_start;
        item.disp_end = this.disp_end;
        item.info = this.info;
        item.flg = this.flg;
        item.max = this.max;
        item.now = this.now;

        SHPItemDetail[] items = null;
        // A null detail array stays null in the copy rather than becoming an empty array.
        if( this.detail != null ) {
            items = new SHPItemDetail[ this.detail.Length ];

            // Each detail is cloned, not shared, so editing the copy's details leaves the
            // original's untouched.
            for ( int i = 0; i < this.detail.Length; i++ )
            {
                items[ i ] = new SHPItemDetail();
                items[ i ] = this.detail[i].Clone();
            }

            item.detail = items;
        }
        return item;
    }

    /// <summary>
    /// icons情報のデシリアライズ
    /// </summary>
    public List<int> DeserializeIcons()
    {
        // icons holds comma-separated numbers, as in the dummy value "1,1,1", which come back as a
        // list of ints.
        return ConvertUtil.CsvToListInt( this.icons );
    }
}
