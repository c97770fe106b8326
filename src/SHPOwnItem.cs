/*
 * Serializable data for one owned item. SHPRowButton shows its name, content and kind icon, and
 * uses own_num as the count.
 */
using UnityEngine;
using System;

/// <summary>
/// 保有アイテムクラス
/// </summary>
[Serializable]
public class SHPOwnItem {

    public int idx;
    public int own_num;
    public int buy_num;
    public int get_num;
    public int use_num;
    public int id;
    public string name;
    public string content;
    public string img;
    public int effect;
    public int kind;
    public string unit;
}
