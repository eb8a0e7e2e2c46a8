/*
 * Formats a duration in seconds as unpadded minutes, then two-digit seconds and three-digit
 * milliseconds. It reuses one static StringBuilder, emptied at the start of every call.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 文字列拡張クラス
/// </summary>
public class StringUtil
{
	private static StringBuilder mStringBuilder = new StringBuilder();

	/// <summary>
	/// 　時間（　秒）を　（分、秒、ミリ秒）の文字列に変換
	/// </summary>
	/// <param name="_time"></param>
	/// <returns></returns>
	public static string FloatToTime(float _time)
	{
		mStringBuilder.Remove(0, mStringBuilder.Length);
		int min = (int)(_time / 60.0f);
		int sec = (int)(_time - (min * 60));
		// For 75.25 s, min is 1, sec is 15 and millisec is 250, giving "1:15:250"; fractions are
		// truncated, not rounded.
		int millisec = (int)((_time - (min * 60) - sec) * 1000);
		//00:00:000
		mStringBuilder.Append(min + ":");
		mStringBuilder.AppendFormat("{0:00}:", sec);
		mStringBuilder.AppendFormat("{0:000}", millisec);
		return mStringBuilder.ToString();
	}

}
