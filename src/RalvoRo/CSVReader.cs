/*
 * Loads a comma-separated file into a CsvData, one Row per line and one column per comma-split
 * field with surrounding whitespace trimmed. ReadDataFromCsv gets its lines from ReadLines, which
 * logs and yields null when the file is missing or cannot be read. That null, or a file with no
 * lines, makes the whole result null rather than an empty CsvData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace RalvoRo
{
	internal static class CSVReader
	{
		public static CsvData ReadDataFromCsv (string filePath)
		{
			string[] data = ReadLines (filePath);

			if (data == null || data.Length == 0) {
				return null;
			}
			CsvData csvData = new CsvData ();
			for (int i = 0; i < data.Length; ++i) {
				string[] row = data [i].Split (',');
				if (row.Length == 0) {
                    continue;
                }

				Row newRow = new Row ();

				foreach (string t in row) {
					// The line is split on ',' before each '*' becomes ',', so a field written as
					// a*b is stored as "a,b" and does not start a new column.
					newRow.AddColumn (t.Replace('*',',').Trim());
				}

				csvData.AddRow (newRow);
			}
			return csvData;

		}

		/// <summary>
		/// 按行读入CSV数据信息
		/// </summary>
		/// <returns>The CSV lines.</returns>
		/// <param name="filePath">CSV文件全路径</param>
		public static string[] ReadLines (String filePath)
		{
			string[] lines;
			if (File.Exists (filePath)) {
				try {
					// Encoding.Default is the platform's default encoding, so non-ASCII text can
					// decode differently from one machine to another.
					lines = File.ReadAllLines (filePath, Encoding.Default);
				}
				catch (Exception ex) {
					U3DUtil.LogAppDebug (string.Format ("读取文件时发生错误:{0}, 文件:{1}\n", ex.Message, filePath));
					lines = null;
				}
			} else {
				U3DUtil.LogAppDebug ("文件不存在:" + filePath);//CSV文件不存在
				return null;
			}
			return lines;
		}
	}


	/// <summary>
	/// CSV数据封装
	/// 主要封装CSV文件的每一行数据
	/// </summary>
	internal class Row
	{
		private List<string> columns = new List<string> ();
		public string[] Columns {
			// ToArray builds a new array on every get, so changes made to it never reach the row;
			// SetColumn is the way to change a stored value.
			get{ return columns.ToArray (); }
		}

		/// <summary>
		/// 添加一列的内容
		/// </summary>
		/// <param name="column">Column.</param>
		public void AddColumn (String column)
		{
			columns.Add (column);

		}

		public void SetColumn (int index, string value)
		{
			// The index must be below Length; the list indexer throws for any other index instead
			// of growing the row.
			columns [index] = value;
		}

		public bool ContainValue (string s)
		{
			return columns.Contains (s);
		}

		public int Length {
			get{ return columns.Count; }
		}

	}


}
