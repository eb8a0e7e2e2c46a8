// Stand-in for the DocsPin spreadsheet data plug-in. Not DocsPin: DocsRoot.findData reads the
// TextAsset "DocsPin/<name>", a tab-separated table whose first line names the columns and whose
// first column is each row's key.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DocsPin
{
	public static class DocsRoot
	{
		/// <summary>The table, or null where there is none.</summary>
		public static DocsData findData(string name)
		{
			TextAsset asset = Resources.Load("DocsPin/" + name) as TextAsset;
			return asset == null ? null : new DocsData(asset.text);
		}
	}

	public class DocsData
	{
		readonly Dictionary<string, Dictionary<string, string>> mRows = new Dictionary<string, Dictionary<string, string>>();

		public DocsData(string table)
		{
			string[] lines = table.Replace("\r", "").Split('\n');
			string[] columns = lines[0].Split('\t');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split('\t');
				if (cells[0].Length == 0) continue;
				Dictionary<string, string> row = new Dictionary<string, string>();
				for (int c = 1; c < columns.Length && c < cells.Length; c++) row[columns[c]] = cells[c];
				mRows[cells[0]] = row;
			}
		}

		/// <summary>The cell converted to T; default where the row or column is missing.</summary>
		public T get<T>(string row, string column)
		{
			Dictionary<string, string> cells;
			string value;
			if (!mRows.TryGetValue(row, out cells) || !cells.TryGetValue(column, out value)) return default(T);
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}
}
