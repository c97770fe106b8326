/*
 * Extension helpers for Unity types and lists. They change only the alpha of sprite, image and
 * text colors, add to a list without duplicates, sort a list on two keys, and wrap a string in a
 * rich-text color tag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public static class AnyExtensions
{

	public static void SetAlpha(this SpriteRenderer self, float alpha)
	{
		// Color is a struct, so it is copied out, changed and assigned back; writing self.color.a
		// directly does not compile.
		var c = self.color;
		c.a = alpha;
		self.color = c;
	}

    public static void SetAlpha(this Image self, float alpha)
    {
        var c = self.color;
        c.a = alpha;
        self.color = c;
    }

    public static void SetAlpha(this Text self, float alpha)
    {
        var c = self.color;
        c.a = alpha;
        self.color = c;
    }

    /// <summary>
    /// 重複無しで追加.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="item"></param>
    public static void AddWithoutOverlap<T>(this List<T> list, T item)
    {
        if (!list.Contains(item))
            list.Add(item);
    }

    /// <summary>
    /// 配列がnullか空.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this T[] array)
    {
        return CommonDef.IsNullOrEmpty(array);
    }

    public static void Sort<T,TResult>(this List<T> list, System.Func<T, TResult> selector1, System.Func<T, TResult> selector2) where TResult : System.IComparable
    {
        list.Sort(
            (T x, T y) =>
            {
                // Ties on the first key fall through to the second key. Ties on both keys have no
                // guaranteed order, because List.Sort is not stable.
                var r = selector1(x).CompareTo(selector1(y));
                if (r != 0) {
                    return r;
                }
                return selector2(x).CompareTo(selector2(y));
            }
        );
    }

    public static string Color(this string s, Color c)
    {
        // ToHtmlStringRGBA returns eight hex digits without '#', e.g. red gives "FF0000FF", so the
        // result is "<color=#FF0000FF>text</color>".
        var color = ColorUtility.ToHtmlStringRGBA(c);
        return "<color=#" + color + ">" + s + "</color>";
    }
}
