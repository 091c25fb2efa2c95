/*
 * Turns a server reply into usable values. Decode decrypts the text with Security.decrypt and
 * parses the JSON into a Hashtable; on any exception it logs and returns null. The non-generic Rpc
 * keeps data as parsed and reads err as a double, while Rpc<TData,TError> sends both through
 * ToType. ToType maps parsed JSON onto a target type recursively, and SetMember fills one named
 * field or property. When decoding fails, the constructors leave every field at its default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Dorbetor;

namespace Ralnezo{
	// サーバーレスポンス {"data":..., "err":...} の復号
	public class Rpc {
		public enum err_code {
			ERROR_NONE,
			ERROR_RUNTIME_EXCEPTION,
			ERROR_SERVER
		}

		public object data;
		public double? err;

		public Rpc(Security.Mode mode, string recv, Security.RSAKey key = null) {
			Hashtable h = Decode(mode, recv, key);
			if(h == null) {
				return;
			}
			data = h["data"];
			if(h["err"] != null) {
				// The invariant culture keeps a string such as "1.5" parsing the same way on any
				// device locale.
				err = Convert.ToDouble(h["err"], CultureInfo.InvariantCulture);
			}
		}

		public Rpc(Security.Mode mode, byte[] recv, Security.RSAKey key = null)
			: this(mode, System.Text.Encoding.UTF8.GetString(recv), key) {}

		public static Hashtable Decode(Security.Mode mode, string recv, Security.RSAKey key) {
			try {
				return NewJSON.JsonDecode(Security.decrypt(mode, recv, key)) as Hashtable;
			} catch(Exception e) {
				Log.e("Rpc decode error : " + e.Message);
				return null;
			}
		}

		// JSONの値を型に合わせて変換する（フィールド・プロパティは名前で対応）
		public static object ToType(object json, Type t) {
			if(json == null) {
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			// A Hashtable is returned unchanged only when object, Hashtable or IDictionary is
			// asked for, so a generic dictionary or class target is built below from its entries.
			if(t == typeof(object) || t.IsInstanceOfType(json) && !(json is Hashtable && t != typeof(Hashtable) && t != typeof(IDictionary))) {
				return json;
			}
			Type under = Nullable.GetUnderlyingType(t);
			if(under != null) {
				return ToType(json, under);
			}
			if(t == typeof(string)) {
				return Convert.ToString(json, CultureInfo.InvariantCulture);
			}
			if(t.IsEnum) {
				return json is string ? Enum.Parse(t, (string)json, true) : Enum.ToObject(t, Convert.ToInt64(json, CultureInfo.InvariantCulture));
			}
			if(t == typeof(bool) && json is string) {
				// "1" or "true" in any letter case gives true, and any other string gives false.
				return (string)json == "1" || ((string)json).ToLower() == "true";
			}
			if(t.IsPrimitive || t == typeof(decimal)) {
				// JSON booleans become 1 or 0 first, so true converted to int gives 1.
				return Convert.ChangeType(json is bool ? ((bool)json ? 1 : 0) : json, t, CultureInfo.InvariantCulture);
			}
			if(t == typeof(DateTime)) {
				return DateTime.Parse(json.ToString(), CultureInfo.InvariantCulture);
			}
			IList list = json as IList;
			if(t.IsArray && list != null) {
				Array arr = Array.CreateInstance(t.GetElementType(), list.Count);
				for(int i = 0; i < list.Count; i++) {
					arr.SetValue(ToType(list[i], t.GetElementType()), i);
				}
				return arr;
			}
			IDictionary dic = json as IDictionary;
			// Passing true allows a non-public parameterless constructor. If json is neither a
			// list nor a dictionary, the new instance comes back empty.
			object obj = Activator.CreateInstance(t, true);
			if(list != null && obj is IList) {
				// A non-generic list gets its elements converted to object, so they stay as
				// parsed.
				Type et = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
				foreach(object v in list) {
					((IList)obj).Add(ToType(v, et));
				}
			} else if(dic != null && obj is IDictionary) {
				Type[] kv = t.IsGenericType ? t.GetGenericArguments() : new Type[] { typeof(object), typeof(object) };
				foreach(DictionaryEntry e in dic) {
					((IDictionary)obj)[ToType(e.Key, kv[0])] = ToType(e.Value, kv[1]);
				}
			} else if(dic != null) {
				foreach(DictionaryEntry e in dic) {
					SetMember(obj, t, (string)e.Key, e.Value);
				}
			}
			return obj;
		}

		private static void SetMember(object obj, Type t, string name, object value) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			// The derived type is searched before its bases, and at each level a field is tried
			// before a property. The first match wins, and a key with no writable member is
			// skipped.
			for(Type c = t; c != null && c != typeof(object); c = c.BaseType) {
				FieldInfo f = c.GetField(name, flags);
				if(f != null && !f.IsInitOnly) {
					f.SetValue(obj, ToType(value, f.FieldType));
					return;
				}
				PropertyInfo p = c.GetProperty(name, flags);
				if(p != null && p.CanWrite && p.GetIndexParameters().Length == 0) {
					p.SetValue(obj, ToType(value, p.PropertyType));
					return;
				}
			}
		}
	}

	public class Rpc<TData, TError> {
		public TData data;
		public TError err;

		public Rpc(Security.Mode mode, string recv, Security.RSAKey key = null) {
			Hashtable h = Rpc.Decode(mode, recv, key);
			if(h == null) {
				return;
			}
			data = (TData)Rpc.ToType(h["data"], typeof(TData));
			err = (TError)Rpc.ToType(h["err"], typeof(TError));
		}

		public Rpc(Security.Mode mode, byte[] recv, Security.RSAKey key = null)
			: this(mode, System.Text.Encoding.UTF8.GetString(recv), key) {}
	}
}
