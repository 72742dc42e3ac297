// Stand-in for the X# runtime types that src/ uses (XSharp.Core / XSharp.RT are served by no
// registry): __Usual, __UsualType, __Date, __Psz, __Array, ClipperCallingConvention and the
// psz helpers of CompilerServices. Only the members that src/ calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace XSharp
{
	public enum __UsualType : uint { Void = 0, Long = 1, Date = 2, Float = 3, Array = 5, Object = 6, String = 7, Logic = 8 }

	public struct __Usual
	{
		private readonly object _v;
		public static readonly __Usual _NIL = default;
		public __Usual(object v) { _v = v is __Usual u ? u._v : v; }

		public static object ToObject(__Usual u) => u._v;
		public bool IsNil => _v == null;

		public __UsualType Type
		{
			get
			{
				switch (_v)
				{
					case null: return __UsualType.Void;
					case int _: case long _: case short _: return __UsualType.Long;
					case double _: case decimal _: case float _: return __UsualType.Float;
					case __Date _: return __UsualType.Date;
					case string _: return __UsualType.String;
					case bool _: return __UsualType.Logic;
					case __Array _: return __UsualType.Array;
					default: return __UsualType.Object;
				}
			}
		}

		public bool IsNumeric => Type == __UsualType.Long || Type == __UsualType.Float;

		public static implicit operator __Usual(string v) => new __Usual(v);
		public static implicit operator __Usual(bool v) => new __Usual(v);
		public static implicit operator __Usual(int v) => new __Usual(v);
		public static implicit operator __Usual(double v) => new __Usual(v);
		public static implicit operator __Usual(__Date v) => new __Usual(v);
		public static implicit operator __Usual(__Array v) => new __Usual(v);

		public static implicit operator string(__Usual u) => u._v == null ? "" : u._v as string ?? XSharp.RT.Functions.AsString(u);
		public static explicit operator bool(__Usual u) => u._v is bool b && b;
		public static explicit operator int(__Usual u) => u._v == null ? 0 : Convert.ToInt32(u._v, CultureInfo.InvariantCulture);
		public static explicit operator double(__Usual u) => u._v == null ? 0 : Convert.ToDouble(u._v, CultureInfo.InvariantCulture);
		public static explicit operator __Date(__Usual u) => u._v is __Date d ? d : default;

		// Numbers add up; anything else joins as text.
		public static __Usual operator +(__Usual a, __Usual b)
		{
			if (a.Type == __UsualType.Long && b.Type == __UsualType.Long) return (int) a + (int) b;
			if (a.IsNumeric && b.IsNumeric) return (double) a + (double) b;
			// A number mixed with text joins as text in this stub, unlike X#, which raises an
			// argument error for such an addition.
			return (string) a + (string) b;
		}

		public static bool operator ==(__Usual a, __Usual b) => a.IsNumeric && b.IsNumeric ? (double) a == (double) b : Equals(a._v, b._v);
		public static bool operator !=(__Usual a, __Usual b) => !(a == b);
		public static bool operator ==(__Usual a, object b) => a == new __Usual(b);
		public static bool operator !=(__Usual a, object b) => !(a == new __Usual(b));
		public override bool Equals(object o) => this == new __Usual(o);
		public override int GetHashCode() => _v?.GetHashCode() ?? 0;
	}

	public struct __Date
	{
		public readonly DateTime Value;
		public __Date(DateTime d) { Value = d.Date; }
		/// <summary>
		/// A date holding no value prints as 01/01/0001 in this stub, unlike X#, where an empty
		/// date gives blanks around the slashes.
		/// </summary>
		public override string ToString() => Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
	}

	public struct __Psz
	{
		private readonly IntPtr _p;
		public __Psz(IntPtr p) { _p = p; }
		public override string ToString() => _p == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(_p);
	}

	public class __Array : List<__Usual> { }
}

namespace XSharp.Internal
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ClipperCallingConventionAttribute : Attribute
	{
		public ClipperCallingConventionAttribute(string[] parameterNames) { }
	}

	public static class CompilerServices
	{
		public static IntPtr String2Psz(string s, List<IntPtr> pszList)
		{
			IntPtr p = Marshal.StringToHGlobalAnsi(s ?? "");
			pszList.Add(p);
			return p;
		}

		public static void String2PszRelease(List<IntPtr> pszList)
		{
			pszList.ForEach(Marshal.FreeHGlobal);
			pszList.Clear();
		}
	}
}
