// Stand-in for the X# runtime functions that src/ calls: XSharp.Core.Functions (strings) and
// XSharp.RT.Functions (usuals, late binding). Late binding finds members by name,
// case-insensitively, as X# does.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace XSharp.Core
{
	public static class Functions
	{
		// 1-based position of c in s, 0 when it is not there.
		public static int At(string c, string s) => (s ?? "").IndexOf(c ?? "", StringComparison.Ordinal) + 1;
		public static string Lower(string s) => (s ?? "").ToLower();
		public static string Upper(string s) => (s ?? "").ToUpper();
		public static string Left(string s, int n) => (s ?? "").Substring(0, Math.Min(Math.Max(n, 0), (s ?? "").Length));
		/// <summary>
		/// A start below 1 gives an empty string in this stub, unlike X#, where a negative start
		/// counts back from the end of the string.
		/// </summary>
		public static string SubStr(string s, int start) => start < 1 || start > (s ?? "").Length ? "" : s.Substring(start - 1);
		public static string AllTrim(string s) => (s ?? "").Trim(' ');
	}
}

namespace XSharp.RT
{
	public static class Functions
	{
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

		public static string StrTran(string s, string find, string repl) => (s ?? "").Replace(find, repl);

		// Numbers as X# prints them by default: ten digits, floats with two decimals.
		public static string Str(__Usual n) => n.Type == __UsualType.Float
			? ((double) n).ToString("F2", CultureInfo.InvariantCulture).PadLeft(13)
			: ((int) n).ToString(CultureInfo.InvariantCulture).PadLeft(10);

		public static string AsString(__Usual u)
		{
			switch (u.Type)
			{
				case __UsualType.Void: return "NIL";
				case __UsualType.Long: case __UsualType.Float: return Str(u).Trim();
				case __UsualType.Logic: return (bool) u ? ".T." : ".F.";
				default: return __Usual.ToObject(u).ToString();
			}
		}

		/// <summary>
		/// A date holding no value and an array with no elements both give false in this stub,
		/// unlike X#, where Empty gives true for both.
		/// </summary>
		public static bool Empty(__Usual u)
		{
			switch (u.Type)
			{
				case __UsualType.Void: return true;
				case __UsualType.String: return ((string) u).Trim().Length == 0;
				case __UsualType.Long: case __UsualType.Float: return (double) u == 0;
				case __UsualType.Logic: return !(bool) u;
				default: return false;
			}
		}

		public static int Len(__Array a) => a?.Count ?? 0;
		public static uint UsualType(__Usual u) => (uint) u.Type;
		public static string ValType(__Usual u) => "UNDNUAOCL".Substring((int) u.Type, 1);
		public static string DToC(__Date d) => d.ToString();
		public static bool IsNil(__Usual u) => u.IsNil;

		public static bool IsInstanceOf(object o, string className)
		{
			for (Type t = o?.GetType(); t != null; t = t.BaseType)
				if (string.Equals(t.Name, className, StringComparison.OrdinalIgnoreCase)) return true;
			return false;
		}

		private static object Unwrap(object o) => o is __Usual u ? __Usual.ToObject(u) : o;

		public static __Usual Send(object o, string method, params __Usual[] args)
		{
			o = Unwrap(o);
			MethodInfo m = o.GetType().GetMethods(Any).First(x => string.Equals(x.Name, method, StringComparison.OrdinalIgnoreCase)
				&& (x.GetParameters().Length == args.Length || x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(__Usual[])));
			ParameterInfo[] ps = m.GetParameters();
			object[] call = ps.Length == 1 && ps[0].ParameterType == typeof(__Usual[]) ? new object[] { args }
				: args.Select((a, i) => ps[i].ParameterType == typeof(__Usual) ? a : __Usual.ToObject(a)).ToArray();
			return new __Usual(m.Invoke(o, call));
		}

		public static __Usual IVarGet(object o, string name)
		{
			o = Unwrap(o);
			PropertyInfo p = o.GetType().GetProperty(name, Any);
			return new __Usual(p != null ? p.GetValue(o) : o.GetType().GetField(name, Any)?.GetValue(o));
		}

		public static void IVarPut(object o, string name, object value)
		{
			o = Unwrap(o);
			value = Unwrap(value);
			PropertyInfo p = o.GetType().GetProperty(name, Any);
			if (p != null) p.SetValue(o, value);
			else o.GetType().GetField(name, Any).SetValue(o, value);
		}
	}
}
