/*
 * Converts between JSON text and Hashtable, ArrayList, double, string, bool and null. Decoding is
 * a recursive descent in which each helper moves one shared index passed by ref, and encoding
 * walks a value by its runtime type into one StringBuilder. Malformed input can throw rather than
 * return null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Dorbetor{
	// JSON <-> Hashtable / ArrayList / double / string / bool
	public class NewJSON {
		public static object JsonDecode(string json) {
			if(json == null) {
				return null;
			}
			int index = 0;
			object value = ParseValue(json, ref index);
			SkipSpace(json, ref index);
			// The value counts only if nothing but whitespace follows it: for "1 2" parsing stops
			// at index 2 of 3, so null is returned, the same result as for the text null.
			return index == json.Length ? value : null;
		}

		public static string JsonEncode(object json) {
			StringBuilder builder = new StringBuilder();
			EncodeValue(json, builder);
			return builder.ToString();
		}

		private static void SkipSpace(string s, ref int i) {
			while(i < s.Length && char.IsWhiteSpace(s[i])) {
				i++;
			}
		}

		private static object ParseValue(string s, ref int i) {
			SkipSpace(s, ref i);
			if(i >= s.Length) {
				throw new FormatException("JSON: unexpected end");
			}
			char c = s[i];
			if(c == '{') {
				Hashtable table = new Hashtable();
				i++;
				SkipSpace(s, ref i);
				if(s[i] == '}') { i++; return table; }
				while(true) {
					SkipSpace(s, ref i);
					string key = ParseString(s, ref i);
					SkipSpace(s, ref i);
					if(s[i++] != ':') throw new FormatException("JSON: ':' expected");
					// A repeated key keeps its last value.
					table[key] = ParseValue(s, ref i);
					SkipSpace(s, ref i);
					char n = s[i++];
					if(n == '}') return table;
					if(n != ',') throw new FormatException("JSON: ',' expected");
				}
			}
			if(c == '[') {
				ArrayList list = new ArrayList();
				i++;
				SkipSpace(s, ref i);
				if(s[i] == ']') { i++; return list; }
				while(true) {
					list.Add(ParseValue(s, ref i));
					SkipSpace(s, ref i);
					char n = s[i++];
					if(n == ']') return list;
					if(n != ',') throw new FormatException("JSON: ',' expected");
				}
			}
			if(c == '"') {
				return ParseString(s, ref i);
			}
			if(string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
			if(string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
			if(string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
			int start = i;
			// Number characters are gathered loosely and double.Parse judges them, so every number
			// decodes as a double (5 gives 5.0) and text with no such characters throws
			// FormatException.
			while(i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) {
				i++;
			}
			return double.Parse(s.Substring(start, i - start), CultureInfo.InvariantCulture);
		}

		private static string ParseString(string s, ref int i) {
			if(s[i++] != '"') throw new FormatException("JSON: string expected");
			StringBuilder b = new StringBuilder();
			while(s[i] != '"') {
				char c = s[i++];
				if(c != '\\') { b.Append(c); continue; }
				char e = s[i++];
				switch(e) {
				case 'b': b.Append('\b'); break;
				case 'f': b.Append('\f'); break;
				case 'n': b.Append('\n'); break;
				case 'r': b.Append('\r'); break;
				case 't': b.Append('\t'); break;
				case 'u': b.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
				// Any other escaped character, such as a quote, backslash or slash, is kept as it
				// is.
				default: b.Append(e); break;
				}
			}
			// Steps past the closing quote.
			i++;
			return b.ToString();
		}

		private static void EncodeValue(object v, StringBuilder b) {
			if(v == null) {
				b.Append("null");
			} else if(v is string || v is char) {
				EncodeString(v.ToString(), b);
			} else if(v is bool) {
				b.Append((bool)v ? "true" : "false");
			} else if(v is Enum) {
				b.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture));
			} else if(v is IDictionary) {
				b.Append('{');
				bool first = true;
				foreach(DictionaryEntry e in (IDictionary)v) {
					if(!first) b.Append(',');
					first = false;
					EncodeString(e.Key.ToString(), b);
					b.Append(':');
					EncodeValue(e.Value, b);
				}
				b.Append('}');
			} else if(v is IEnumerable) {
				b.Append('[');
				bool first = true;
				foreach(object o in (IEnumerable)v) {
					if(!first) b.Append(',');
					first = false;
					EncodeValue(o, b);
				}
				b.Append(']');
			} else if(v is IConvertible) {
				b.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
			} else {
				EncodeString(v.ToString(), b);
			}
		}

		private static void EncodeString(string s, StringBuilder b) {
			b.Append('"');
			foreach(char c in s) {
				switch(c) {
				case '"': b.Append("\\\""); break;
				case '\\': b.Append("\\\\"); break;
				case '\n': b.Append("\\n"); break;
				case '\r': b.Append("\\r"); break;
				case '\t': b.Append("\\t"); break;
				default:
					if(c < ' ') b.AppendFormat("\\u{0:x4}", (int)c); else b.Append(c);
					break;
				}
			}
			b.Append('"');
		}
	}
}
