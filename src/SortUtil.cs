/*
 * Orders any sequence by several keys, reading each key as a public property named by a string
 * through reflection. CreateCharaSortList turns a sort menu choice and direction into such a key
 * list. It uses ConvertSortMenuToStatus for the property names and appends cid and uid as
 * tie-breakers. MultipleSort then applies the list to the data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class SortUtil
{
    public enum OrderMenuList
    {
        Ascending = 0,
        Descending = 1
    }

    /// <summary>
    /// One sort key: sortStatus is the property name and sortOrder its direction.
    /// </summary>
    public class MultiSortInfo
    {
        public string sortStatus { get; set; }
        public OrderMenuList sortOrder { get; set; }
    }

    /// <summary>
    /// Returns the input unchanged when no keys are given. The first key uses OrderBy or
    /// OrderByDescending and each later key ThenBy or ThenByDescending, so earlier keys take
    /// priority. For example, [lv Descending, cid Ascending] sorts by level from high to low, then
    /// by cid. Sorting is deferred until the result is enumerated.
    /// </summary>
    public static IEnumerable<T> MultipleSort<T>(this IEnumerable<T> data, List<MultiSortInfo> sortExpressions)
    {
        if (sortExpressions == null || sortExpressions.Count == 0)
        {
            return data;
        }
        IEnumerable<T> sorted = data.Select(item => item);
        IOrderedEnumerable<T> tmp = null;
        for (int i = 0; i < sortExpressions.Count; i++)
        {
            // The lambdas run only at enumeration, after the loop has ended. Capturing i directly
            // would make every lambda read its final value, which is past the end of the list.
            int index = i;
            // Looks up the property on each item's runtime type. A name that is not a public
            // property makes GetProperty return null, so enumeration throws. Values are compared
            // as boxed objects by the default comparer.
            Func<T, object> expression = item => item.GetType().GetProperty(sortExpressions[index].sortStatus).GetValue(item, null);
            if (sortExpressions[index].sortOrder == OrderMenuList.Ascending)
            {
                tmp = index == 0 ? sorted.OrderBy(expression) : tmp.ThenBy(expression);
            }
            else
            {
                tmp = index == 0 ? sorted.OrderByDescending(expression) : tmp.ThenByDescending(expression);
            }
        }
        sorted = tmp;
        return sorted;
    }

    /// <summary>
    /// Each branch adds three keys, and uid ascending is always last. GarrisonGirl sorts by kind
    /// ascending and WeaponGirl by kind descending; both ignore odrMenu for that key and apply it
    /// to cid instead. Other menus apply odrMenu to their own key, then sort by cid ascending.
    /// </summary>
    public static List<MultiSortInfo> CreateCharaSortList(UODef.SortMenuList sortMenu, OrderMenuList odrMenu)
    {
        List<MultiSortInfo> ls = new List<MultiSortInfo>();
        MultiSortInfo sortInfo = new MultiSortInfo ();
        switch (sortMenu)
        {
            case UODef.SortMenuList.GarrisonGirl:
                sortInfo.sortStatus = ConvertSortMenuToStatus (sortMenu);
                sortInfo.sortOrder = OrderMenuList.Ascending;
                ls.Add (sortInfo);

                // Each key needs a new instance because the list holds references; reusing one
                // would leave every entry with the last values.
                sortInfo = new MultiSortInfo ();
                sortInfo.sortStatus = ConvertSortMenuToStatus (UODef.SortMenuList.MembersNo);
                sortInfo.sortOrder = odrMenu;
                ls.Add (sortInfo);

                sortInfo = new MultiSortInfo ();
                sortInfo.sortStatus = ConvertSortMenuToStatus (UODef.SortMenuList.Get);
                sortInfo.sortOrder = OrderMenuList.Ascending;
                ls.Add (sortInfo);
                break;
            case UODef.SortMenuList.WeaponGirl:
                sortInfo.sortStatus = ConvertSortMenuToStatus (sortMenu);
                sortInfo.sortOrder = OrderMenuList.Descending;
                ls.Add (sortInfo);

                sortInfo = new MultiSortInfo ();
                sortInfo.sortStatus = ConvertSortMenuToStatus (UODef.SortMenuList.MembersNo);
                sortInfo.sortOrder = odrMenu;
                ls.Add (sortInfo);

                sortInfo = new MultiSortInfo ();
                sortInfo.sortStatus = ConvertSortMenuToStatus (UODef.SortMenuList.Get);
                sortInfo.sortOrder = OrderMenuList.Ascending;
                ls.Add (sortInfo);
                break;
            default :
                sortInfo.sortStatus = ConvertSortMenuToStatus (sortMenu);
                sortInfo.sortOrder = odrMenu;
                ls.Add (sortInfo);

                sortInfo = new MultiSortInfo ();
                sortInfo.sortStatus = ConvertSortMenuToStatus (UODef.SortMenuList.MembersNo);
                sortInfo.sortOrder = OrderMenuList.Ascending;
                ls.Add (sortInfo);

                sortInfo = new MultiSortInfo ();
                sortInfo.sortStatus = ConvertSortMenuToStatus (UODef.SortMenuList.Get);
                sortInfo.sortOrder = OrderMenuList.Ascending;
                ls.Add (sortInfo);
                break;
        }
        return ls;
    }

    /// <summary>
    /// Maps a menu entry to the property name that MultipleSort reads. WeaponGirl and GarrisonGirl
    /// both map to "kind", and unlisted entries fall back to "lv".
    /// </summary>
    public static string ConvertSortMenuToStatus(UODef.SortMenuList sortType)
    {
        switch(sortType)
        {
            case UODef.SortMenuList.MembersNo:
                return "cid";
            case UODef.SortMenuList.Get:
                return "uid";
            case UODef.SortMenuList.Level:
                return "lv";
            case UODef.SortMenuList.Power:
                return "total";
            case UODef.SortMenuList.Hp:
                return "hp_max";
            case UODef.SortMenuList.Armor:
                return "def";
            case UODef.SortMenuList.VsInfantry:
                return "atk_sol";
            case UODef.SortMenuList.VsArmor:
                return "atk_amr";
            case UODef.SortMenuList.VsAviation:
                return "atk_fly";
            case UODef.SortMenuList.Search:
                return "search";
            case UODef.SortMenuList.Juniper:
                return "move";
            case UODef.SortMenuList.WeaponGirl:
                return "kind";
            case UODef.SortMenuList.GarrisonGirl:
                return "kind";
            default:
                return "lv";
        }
    }
}
