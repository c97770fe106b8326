/*
 * Static helpers that turn a count of seconds into zero-padded clock text, and that parse
 * comma-separated text into int or string collections and colon-separated pairs into a dictionary.
 * Each method stands alone, and none of them keeps state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 日付 or 文字列 -> 文字列 の型変換とかできたらいいな.
/// </summary>
public static class ConvertUtil
{
	/// <summary>
	/// 秒を分に変換する
	/// </summary>
	/// <param name="time"></param>
	/// <returns></returns>
	public static string SecondsToMinutes(int time)
	{
		// Example: 125 seconds gives minute 2 and second 5, shown as "02:05"; minutes above 99
		// print in full, so 6000 becomes "100:00".
		int minute = time / 60;
		int second = time - minute * 60;

		string str_minute = minute.ToString();
		string str_second = second.ToString();

		if (minute <= 9)
			str_minute = "0" + str_minute;
		if (second <= 9)
			str_second = "0" + str_second;

		return str_minute + ":" + str_second;
	}

	/// <summary>
	/// 秒を時間に変換する
	/// </summary>
	/// <param name="time"></param>
	/// <returns></returns>
	public static string SecondsToHours(int time)
	{
		int hour 	= time / 3600;
		// Example: 3725 gives hour 1, minute (3725 - 3600) / 60 = 2 and second 3725 - 3720 = 5, so
		// the result is "01:02:05".
		int minute 	= (time - hour * 60 *60) / 60;
		int second 	= time - (hour * 60 *60 + minute *60);

		string str_hour		= hour.ToString();
		string str_minute	= minute.ToString();
		string str_second	= second.ToString();

		if (hour <= 9)
			str_hour = "0" + str_hour;
		if (minute <= 9)
			str_minute = "0" + str_minute;
		if (second <= 9)
			str_second = "0" + str_second;

		return str_hour + ":" + str_minute + ":" + str_second;
	}
	
	public static List<int> CsvToListInt(string csv)
	{
		// RemoveEmptyEntries drops blanks, so "1,,2" yields [1, 2] and an empty string returns
		// null; an entry that is not a number makes int.Parse throw.
		string [] strs = csv.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries); 
		if (strs == null || strs.Length <= 0)
			return null; 
		
		List<int> list = new List<int>();
		foreach(string str in strs)
		{
			int result = int.Parse(str);
			list.Add(result);
		}
		return list;
	}
	
	public static int[] CsvToArrayInt(string csv)
	{
		// Empty entries are kept here, so "1,,2" or an empty string makes int.Parse throw instead
		// of returning null.
		string [] strs = csv.Split(',');
		if (strs == null || strs.Length <= 0)
			return null; 
		
		int[] list = new int[strs.Length];
		for (int i = 0; i < strs.Length; i++)
		{
			int result = int.Parse(strs[i]);
			list[i] = result;
		}
		
		return list;
	}
	
	public static List<string> CsvToListString(string csvStrs)
	{
		// Entries are added exactly as split, including empty ones and any surrounding spaces.
		string [] strs = csvStrs.Split(',');
		
		if (CommonDef.IsNullOrEmpty(strs))  
			return null; 
		
		List<string> list = new List<string>();
		foreach(string str in strs)
		{
			list.Add(str);
		}
		return list;
	}
	
	public static Dictionary<string, int> CsvToDictionary(List<string> strDicts)
	{
		Dictionary<string, int> dic = new Dictionary<string, int>(); 
		// Each entry is split on ':'; entries without ':' are skipped, only the first two parts
		// are used, a repeated key makes Add throw and a non-numeric value makes int.Parse throw.
		// Example: "atk:5" adds atk with 5.
		foreach(string tmp in strDicts)
		{
			string[] strs = tmp.Split(':');
			if (strs == null || strs.Length > 1) {
					dic.Add(strs[0], int.Parse (strs[1]));
			}
		}
		return dic;
		
	}	
}
