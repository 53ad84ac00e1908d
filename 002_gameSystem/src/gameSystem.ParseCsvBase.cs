/*
 * Turns CSV text, or rows already keyed by column name, into objects by setting public fields
 * through reflection. ParseCsv splits the text into rows of cells. LoadManualStr reads the first
 * row as field paths and feeds each later row to SetPath, and SetRow does the same for a
 * dictionary row, renaming columns through aConv. Both go through setSeg, which walks each dotted
 * segment, creates missing children and grows arrays, then ConvValue, which turns the trimmed text
 * into the field's type. A counters dictionary, one per object, tracks which slot the next "[]"
 * column fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using EasyJSONU;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	パラメータ表の読み込み
	//	CSV: the first row names the field paths, each later row is one object.
	//	A path is "name", "name[]" (next array slot), "a.b" (field of a field) or "arr[].b"
	//	(field of the next array slot); a column whose name starts with '#' is a comment.
	//	A static field is set on the class (a settings sheet).
	//-------------------------------------------------------------------------
	public class ParseCsvBase
	{
		public static void LoadManualStr<T>(string aText, Action<T> aAct) where T : new()
		{
			List<List<string>> rows = ParseCsv(aText);
			if (rows.Count == 0)
			{
				return;
			}
			List<string> head = rows[0];
			for (int r = 1; r < rows.Count; ++r)
			{
				T obj = new T();
				// Every field is set on this one box, so a struct T keeps its values; setting them
				// on the unboxed local would only change boxed copies.
				object box = obj;
				// Fresh for each row, so each row's "[]" columns start again at slot 0.
				var counters = new Dictionary<string, int>();
				for (int c = 0; c < head.Count && c < rows[r].Count; ++c)
				{
					string name = head[c].Trim();
					// An empty cell leaves the field at its default, and a row shorter than the
					// header leaves its trailing fields unset.
					if (name.Length == 0 || name[0] == '#' || rows[r][c].Length == 0)
					{
						continue;
					}
					// Strict mode: a header that names no field throws FormatException.
					SetPath(box, name, rows[r][c], counters, false, true);
				}
				aAct((T)box);
			}
		}

		// aDir null: the sheet is a TextAsset under Resources/<aPath>; otherwise a file <aDir>/<aPath>.csv.
		public static void LoadManual<T>(string aDir, string aPath, Action<T> aAct) where T : new()
		{
			string text;
			if (aDir == null)
			{
				TextAsset asset = Resources.Load<TextAsset>(aPath);
				if (asset == null)
				{
					// A missing asset throws instead of loading zero rows.
					throw new FileNotFoundException("Resources/" + aPath);
				}
				text = asset.text;
			}
			else
			{
				text = File.ReadAllText(Path.Combine(aDir, aPath + ".csv"));
			}
			LoadManualStr<T>(text, aAct);
		}

		// Each object becomes one row: a Hashtable of its public field names to their values.
		public static ArrayList Field2ArrayList(IEnumerable aList)
		{
			var ret = new ArrayList();
			if (aList == null)
			{
				return ret;
			}
			foreach (object obj in aList)
			{
				if (obj == null)
				{
					continue;
				}
				var row = new Hashtable();
				// Only public instance fields are read; static fields and properties are left out.
				foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					row[f.Name] = f.GetValue(obj);
				}
				ret.Add(row);
			}
			return ret;
		}

		// Applies one row (column name -> value) to aObj; aConv renames columns to field paths.
		// Columns in aConv go first, in its order (so "magic_id_1".."magic_id_10" fill the array
		// in turn); columns that name no field of aObj are skipped.
		public static object SetRow(object aObj, IDictionary aRow, Dictionary<string, ParamConvData> aConv)
		{
			var counters = new Dictionary<string, int>();
			var keys = new List<string>();
			if (aConv != null)
			{
				foreach (var pair in aConv)
				{
					if (aRow.Contains(pair.Key))
					{
						keys.Add(pair.Key);
						// Clearing happens before any value is written, so the array ends up
						// holding only this row's values even if aObj was filled before.
						if (pair.Value.isClear)
						{
							SetPath(aObj, pair.Value.name, null, counters, true, false);
						}
					}
				}
			}
			foreach (object key in aRow.Keys)
			{
				// Columns that aConv does not rename follow in the row's own order.
				if (aConv == null || !aConv.ContainsKey(key.ToString()))
				{
					keys.Add(key.ToString());
				}
			}
			foreach (string key in keys)
			{
				object raw = aRow[key];
				// A null cell becomes an empty string, and other values are written with the
				// invariant culture, so 1.5 stays "1.5".
				string val = (raw == null) ? "" : Convert.ToString(raw, CultureInfo.InvariantCulture);
				string path = key;
				ParamConvData conv;
				if (aConv != null && aConv.TryGetValue(key, out conv))
				{
					if (conv.ignore != null && conv.ignore(val))
					{
						continue;
					}
					path = conv.name;
				}
				// Not strict: a column that names no field of aObj is skipped silently.
				SetPath(aObj, path, val, counters, false, false);
			}
			return aObj;
		}

		static void SetPath(object aObj, string aPath, string aVal, Dictionary<string, int> aCounters, bool aClear, bool aStrict)
		{
			string[] segs = aPath.Split('.');
			setSeg(aObj, segs, 0, aPath, aVal, aCounters, aClear, aStrict);
		}

		static void setSeg(object aObj, string[] aSegs, int aIdx, string aPath, string aVal, Dictionary<string, int> aCounters, bool aClear, bool aStrict)
		{
			string seg = aSegs[aIdx];
			bool isArr = seg.EndsWith("[]");
			string name = isArr ? seg.Substring(0, seg.Length - 2) : seg;
			// Static is included so a settings sheet can set class fields; SetValue on a static
			// field ignores aObj.
			FieldInfo f = aObj.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
			if (f == null)
			{
				if (aStrict)
				{
					throw new FormatException(aObj.GetType().Name + " has no field " + name);
				}
				return;
			}
			bool last = (aIdx == aSegs.Length - 1);
			if (!isArr)
			{
				if (last)
				{
					f.SetValue(aObj, ConvValue(aVal, f.FieldType));
					return;
				}
				// The child is written back after filling, because GetValue returns a copy when
				// the field is a struct.
				object child = f.GetValue(aObj) ?? Activator.CreateInstance(f.FieldType);
				setSeg(child, aSegs, aIdx + 1, aPath, aVal, aCounters, aClear, aStrict);
				f.SetValue(aObj, child);
				return;
			}
			// Arrays give their element type, and lists give their first generic argument.
			Type elem = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			IList list = f.GetValue(aObj) as IList;
			if (list == null || aClear)
			{
				list = f.FieldType.IsArray ? (IList)Array.CreateInstance(elem, 0) : (IList)Activator.CreateInstance(f.FieldType);
				aCounters.Remove(aPath);
			}
			if (aVal == null)
			{
				f.SetValue(aObj, list);
				return;
			}
			int no;
			// The counter is keyed by the whole path, so "items[].a" and "items[].b" count
			// separately: the first of each goes to slot 0 and the next of each to slot 1.
			aCounters.TryGetValue(aPath, out no);
			aCounters[aPath] = no + 1;
			if (list.Count <= no)
			{
				if (f.FieldType.IsArray)
				{
					// An array cannot grow, so a longer one is built and copied, then stored by
					// the SetValue at the end.
					Array grown = Array.CreateInstance(elem, no + 1);
					((Array)list).CopyTo(grown, 0);
					for (int i = list.Count; i <= no; ++i)
					{
						grown.SetValue(newElem(elem), i);
					}
					list = grown;
				}
				else
				{
					while (list.Count <= no)
					{
						list.Add(newElem(elem));
					}
				}
			}
			if (last)
			{
				list[no] = ConvValue(aVal, elem);
			}
			else
			{
				object child = list[no] ?? Activator.CreateInstance(elem);
				setSeg(child, aSegs, aIdx + 1, aPath, aVal, aCounters, false, aStrict);
				list[no] = child;
			}
			f.SetValue(aObj, list);
		}

		static object newElem(Type aType)
		{
			if (aType == typeof(string))
			{
				// Activator cannot build a string, which has no parameterless constructor, so new
				// string slots get "".
				return "";
			}
			return Activator.CreateInstance(aType);
		}

		public static object ConvValue(string aVal, Type aType)
		{
			aVal = aVal.Trim();
			if (aType == typeof(string))
			{
				return aVal;
			}
			if (aType.IsEnum)
			{
				// Enum.Parse takes a member name or a number, and throws for anything else.
				return Enum.Parse(aType, aVal);
			}
			if (aType == typeof(bool))
			{
				// Any other text is false, including "yes".
				return (aVal == "1" || string.Equals(aVal, "true", StringComparison.OrdinalIgnoreCase));
			}
			if (aType == typeof(DateTime))
			{
				return DateTime.Parse(aVal, CultureInfo.InvariantCulture);
			}
			// "12" fills an int this way, but "1.5" for an int throws FormatException.
			return Convert.ChangeType(aVal, aType, CultureInfo.InvariantCulture);
		}

		// RFC 4180 style: commas separate, double quotes enclose, "" is a quote; blank lines are skipped.
		public static List<List<string>> ParseCsv(string aText)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var cell = new System.Text.StringBuilder();
			bool quoted = false;
			// The loop runs one step past the end with a made-up '\n', so a last line with no
			// newline is still flushed.
			for (int i = 0; i <= aText.Length; ++i)
			{
				char ch = (i < aText.Length) ? aText[i] : '\n';
				if (quoted)
				{
					// Inside quotes, "" adds one quote character; a closing quote at the very end
					// of the text simply ends quoting.
					if (ch == '"' && i + 1 < aText.Length && aText[i + 1] == '"') { cell.Append('"'); ++i; }
					else if (ch == '"') { quoted = false; }
					else { cell.Append(ch); }
					continue;
				}
				// A quote anywhere outside quoting opens it, so a"b,c"d reads as the single cell
				// ab,cd.
				if (ch == '"') { quoted = true; }
				else if (ch == ',') { row.Add(cell.ToString()); cell.Length = 0; }
				else if (ch == '\n')
				{
					row.Add(cell.ToString());
					cell.Length = 0;
					// Only a line with one blank cell is dropped, so a line made only of commas is
					// kept as a row of empty cells.
					if (row.Count > 1 || row[0].Trim().Length > 0)
					{
						rows.Add(row);
					}
					row = new List<string>();
				}
				else if (ch != '\r' && ch != '\uFEFF') { cell.Append(ch); }
			}
			return rows;
		}
	}
}
