/*
 * Helpers for a payment browser: they build arrears descriptions, show message and yes/no boxes,
 * and run SQL text on the shared connection spojenie1. ExecuteSelect is the common query path for
 * SelectPocet1 and SelectValueStringUhr. FindValueBySql and ZistiMenoPoplatkovejDatabazy build
 * their own SQLSelect objects. Query failures are shown in message boxes and signalled by return
 * values. InfoBrowserUhrInit stores the year, database name and code list in shared fields,
 * creates the oInfoBrowserUhr window on its first call and reuses that window on later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XSharp;
using XSharp.Internal;
using VO;
using static XSharp.Core.Functions;
using static XSharp.RT.Functions;

namespace KontrUhrady
{
	public static partial class Functions
	{

		[ClipperCallingConvention(new string[] { "pnedpopis", "prok", "pformat", "pdzn" })]
		public static __Usual NaplnPopisNedopl(params __Usual[] args)
		{
			// Each wrapper reads its named parameters from args this way, so any argument the
			// caller leaves out becomes NIL.
			var pnedpopis = args.Length >= 1 ? args[0] : __Usual._NIL;
			var prok = args.Length >= 2 ? args[1] : __Usual._NIL;
			var pformat = args.Length >= 3 ? args[2] : __Usual._NIL;
			var pdzn = args.Length >= 4 ? args[3] : __Usual._NIL;

			String lcPopis;

			lcPopis = "";
			// The tests run in order and the first match wins. For example, "Úrok z pokuty"
			// contains "pokut" and gets the fine wording, not the interest wording. At returns a
			// 1-based position and returns 0 when the text is absent, so "> 0" and "!= 0" test the
			// same thing.
			if (At("pokut", Lower(pnedpopis)) != 0)
			{
				lcPopis = "Nedoplatok pokuty za rok " + prok;
			}
			else if ((At("úrok", Lower(pnedpopis)) > 0) || (At("penál", Lower(pnedpopis)) != 0))
			{
				lcPopis = "Nedoplatok úroku za rok " + prok;
			}
			else if ((At("dov", Lower(pnedpopis)) > 0) && (At("predpis", Lower(pnedpopis)) != 0))
			{
				lcPopis = "Nedoplatok dov." + "predpisu" + " za rok " + prok;
			}
			else
			{
				// When no keyword matches, pdzn picks the fixed tax text; otherwise pformat is
				// inserted. For example, pformat "poplatku" with prok 2020 gives "Nedoplatok
				// poplatku za rok 2020".
				if ((bool) pdzn)
				{
					lcPopis = "Nedoplatok dane za rok " + prok;
				}
				else
				{
					lcPopis = "Nedoplatok " + pformat + " za rok " + prok;
				}
			}
			return lcPopis;
		}


		[ClipperCallingConvention(new string[] { })]
		public static __Usual Nastav_G_KSUHRADYDZN2013(params __Usual[] args)
		{
			// Returns a parenthesized list of quoted codes shaped for an SQL IN clause;
			// InfoBrowserUhrInit stores it in PaymentCodes2013.
			return "('02','31','23','24')";
		}


		[ClipperCallingConvention(new string[] { "txt1", "txt2" })]
		public static __Usual ShowQuestion(params __Usual[] args)
		{
			var txt1 = args.Length >= 1 ? args[0] : __Usual._NIL;
			var txt2 = args.Length >= 2 ? args[1] : __Usual._NIL;

			try
			{
				// Missing texts fall back to a default caption and a default question.
				if (txt1 == __Usual._NIL)
				{
					txt1 = @"Upozornenie";
				}
				if (txt2 == __Usual._NIL)
				{
					txt2 = "Chceš pokračovať ?";
				}

				VO.TextBox textBox1 = new TextBox(__Usual._NIL, txt1, txt2) { Type = 36 };

				// Only a Show result of 6 returns true; every other result returns false.
				if (textBox1.Show() == 6)
				{
					return true;
				}
				return false;
			}
			finally
			{
				// Copies the possibly defaulted values back into args, so a caller holding the
				// array sees them. A slot is written only if the caller passed that argument.
				if (!(args.Length < 1))
				{
					args[0] = txt1;
					if (!(args.Length < 2))
						args[1] = txt2;
				}
			}
		}


		[ClipperCallingConvention(new string[] { "txt1", "txt2" })]
		public static void ShowValuesMessage(params __Usual[] args)
		{
			var txt1 = args.Length >= 1 ? args[0] : __Usual._NIL;
			var txt2 = args.Length >= 2 ? args[1] : __Usual._NIL;

			try
			{
				if (txt1 == __Usual._NIL)
				{
					txt1 = "NIL";
				}
				if (txt2 == __Usual._NIL)
				{
					txt2 = "NIL";
				}
				// Values that are not strings are turned into tagged text: numbers become "[N]"
				// plus Str, dates become "[D]" plus DToC, and anything else becomes "[?]" joined
				// to the value.
				if (UsualType(txt1) != (uint) __UsualType.String)
				{
					if (UsualType(txt1) == (uint) __UsualType.Float || UsualType(txt1) == (uint) __UsualType.Long)
					{
						txt1 = "[N]" + Str(txt1);
					}
					else if (UsualType(txt1) == (uint) __UsualType.Date)
					{
						txt1 = "[D]" + DToC((__Date) txt1);
					}
					else
					{
						txt1 = @"[?]" + txt1;
					}
				}
				if (UsualType(txt2) != (uint) __UsualType.String)
				{
					if (UsualType(txt2) == (uint) __UsualType.Float || UsualType(txt2) == (uint) __UsualType.Long)
					{
						txt2 = "[N]" + Str(txt2);
					}
					else if (UsualType(txt2) == (uint) __UsualType.Date)
					{
						txt2 = "[D]" + DToC((__Date) txt2);
					}
					else
					{
						txt2 = @"[?]" + txt2;
					}
				}

				VO.TextBox textBox1 = new TextBox(__Usual._NIL, txt1, txt2) { Type = 32 };
				textBox1.Show();
			}
			finally
			{
				if (!(args.Length < 1))
				{
					args[0] = txt1;
					if (!(args.Length < 2))
						args[1] = txt2;
				}
			}
		}


		[ClipperCallingConvention(new string[] { "txt1", "txt2" })]
		public static void ShowValuesMessageAlt(params __Usual[] args)
		{
			var txt1 = args.Length >= 1 ? args[0] : __Usual._NIL;
			var txt2 = args.Length >= 2 ? args[1] : __Usual._NIL;

			try
			{
				if (txt1 == __Usual._NIL)
				{
					txt1 = "NIL";
				}
				if (txt2 == __Usual._NIL)
				{
					txt2 = "NIL";
				}
				if (UsualType(txt1) != (uint) __UsualType.String)
				{
					if (UsualType(txt1) == (uint) __UsualType.Float || UsualType(txt1) == (uint) __UsualType.Long)
					{
						txt1 = "[N]" + Str(txt1);
					}
					else if (UsualType(txt1) == (uint) __UsualType.Date)
					{
						txt1 = "[D]" + DToC((__Date) txt1);
					}
					else
					{
						txt1 = @"[?]" + txt1;
					}
				}
				if (UsualType(txt2) != (uint) __UsualType.String)
				{
					if (UsualType(txt2) == (uint) __UsualType.Float || UsualType(txt2) == (uint) __UsualType.Long)
					{
						txt2 = "[N]" + Str(txt2);
					}
					else if (UsualType(txt2) == (uint) __UsualType.Date)
					{
						txt2 = "[D]" + DToC((__Date) txt2);
					}
					else
					{
						txt2 = @"[?]" + txt2;
					}
				}

				// The body matches ShowValuesMessage step for step, including the write-back into
				// args.
				VO.TextBox textBox1 = new TextBox(__Usual._NIL, txt1, txt2) { Type = 32 };
				textBox1.Show();
			}
			finally
			{
				if (!(args.Length < 1))
				{
					args[0] = txt1;
					if (!(args.Length < 2))
						args[1] = txt2;
				}
			}
		}


		[ClipperCallingConvention(new string[] { "pTabulka", "pPodmienka" })]
		public static __Usual SelectPocet1(params __Usual[] args)
		{
			var pTabulka = args.Length >= 1 ? args[0] : __Usual._NIL;
			var pPodmienka = args.Length >= 2 ? args[1] : __Usual._NIL;

			VO.SQLSelect oSQLSelect1;
			String lcSqlString;
			int lnPocet;

			// Fetches every matching row only to read RecCount. An empty pPodmienka leaves out the
			// where clause.
			lcSqlString = "select * from " + pTabulka;
			if (!Empty(pPodmienka))
			{
				lcSqlString = lcSqlString + " where " + pPodmienka;
			}
			// ExecuteSelect returns NIL after a failed query, so the null branch is the failure
			// path. It returns 0, the same result as a query with no rows.
			oSQLSelect1 = (VO.SQLSelect) __Usual.ToObject(ExecuteSelect(lcSqlString));
			if (oSQLSelect1 == null)
			{
				return 0;
			}
			else if (oSQLSelect1.EoF)
			{
				oSQLSelect1.Close();
				return 0;
			}
			lnPocet = oSQLSelect1.RecCount;
			// The select returned by ExecuteSelect is still open, so every path that got one
			// closes it here.
			oSQLSelect1.Close();
			oSQLSelect1 = null;
			return lnPocet;
		}


		[ClipperCallingConvention(new string[] { "pTabulka", "pValue", "pPodmienka", "pOrder" })]
		public static __Usual SelectValueStringUhr(params __Usual[] args)
		{
			var pTabulka = args.Length >= 1 ? args[0] : __Usual._NIL;
			var pValue = args.Length >= 2 ? args[1] : __Usual._NIL;
			var pPodmienka = args.Length >= 3 ? args[2] : __Usual._NIL;
			var pOrder = args.Length >= 4 ? args[3] : __Usual._NIL;

			VO.SQLSelect oSQLSelect1;
			String lcSqlString = "";
			String lcAlias = "";
			String lcHodnota = "";
			// Results: -1 when the query fails, "" when there are no rows or the aliased field is
			// NIL, and otherwise the first row's field value.
			if (Empty(pPodmienka))
			{
				lcSqlString = "select " + pValue + " from " + pTabulka;
			}
			else
			{
				lcSqlString = "select " + pValue + " from " + pTabulka + " where " + pPodmienka;
			}
			if (pOrder != __Usual._NIL)
			{
				lcSqlString = lcSqlString + " order by " + pOrder;
			}
			oSQLSelect1 = (VO.SQLSelect) __Usual.ToObject(ExecuteSelect(lcSqlString));
			if (oSQLSelect1 == null)
			{
				return -1;
			}
			else if (oSQLSelect1.EoF)
			{
				oSQLSelect1.Close();
				return "";
			}
			// Reads the field by its alias when pValue contains " as ". For example, in "sum(suma)
			// as spolu", At finds the space at position 10, and 10 + 4 = 14 starts SubStr at
			// "spolu". The alias keeps the case used in pValue.
			if (At(" as ", Lower(pValue)) != 0)
			{
				lcAlias = SubStr(pValue, At(" as ", Lower(pValue)) + 4);
				if (oSQLSelect1.FIELDGET(lcAlias) == __Usual._NIL)
				{
					oSQLSelect1.Close();
					return "";
				}
				lcHodnota = oSQLSelect1.FIELDGET(lcAlias);
			}
			else
			{
				lcHodnota = oSQLSelect1.FIELDGET(pValue);
			}
			oSQLSelect1.Close();
			return lcHodnota;
		}


		[ClipperCallingConvention(new string[] { "oSQLErrorInfo" })]
		public static __Usual ShowError(params __Usual[] args)
		{
			var oSQLErrorInfo = args.Length >= 1 ? args[0] : __Usual._NIL;
			List<IntPtr> pszList = new List<IntPtr>();

			try
			{
				String lcDesc = "";
				// A NIL argument shows nothing. An SQLErrorInfo shows ErrorMessage with SQLState
				// as the caption. Any other object shows its Subsystem, MethodSelf, FuncSym and
				// CallFuncSym, with Description as the caption.
				if (oSQLErrorInfo != __Usual._NIL)
				{
					if (IsInstanceOf(__Usual.ToObject(oSQLErrorInfo), Symbols._sqlerrorinfo))
					{
						VOWin32APILibrary.Functions.MessageBox(IntPtr.Zero, new __Psz(CompilerServices.String2Psz(IVarGet(__Usual.ToObject(oSQLErrorInfo), "ErrorMessage"), pszList)), new __Psz(CompilerServices.String2Psz(IVarGet(__Usual.ToObject(oSQLErrorInfo), "SQLState"), pszList)), 64);
					}
					else
					{
						lcDesc = "Subsys: " + AsString(IVarGet(__Usual.ToObject(oSQLErrorInfo), "Subsystem")) + " MethodSelf: " + AsString(IVarGet(__Usual.ToObject(oSQLErrorInfo), "MethodSelf")) + @" FuncSym: " + AsString(IVarGet(__Usual.ToObject(oSQLErrorInfo), "FuncSym")) + " CallFuncSym: " + AsString(IVarGet(__Usual.ToObject(oSQLErrorInfo), "CallFuncSym"));
						VOWin32APILibrary.Functions.MessageBox(IntPtr.Zero, new __Psz(CompilerServices.String2Psz(lcDesc, pszList)), new __Psz(CompilerServices.String2Psz(IVarGet(__Usual.ToObject(oSQLErrorInfo), "Description"), pszList)), 64);
					}
				}
				return __Usual._NIL;
			}
			finally
			{
				// String2Psz registers each native string in pszList, and they are released here
				// after the message boxes close.
				CompilerServices.String2PszRelease(pszList);
			}
		}


		[ClipperCallingConvention(new string[] { "tab", "stlpec", "podmienka" })]
		public static __Usual FindValueBySql(params __Usual[] args)
		{
			var tab = args.Length >= 1 ? args[0] : __Usual._NIL;
			var stlpec = args.Length >= 2 ? args[1] : __Usual._NIL;
			var podmienka = args.Length >= 3 ? args[2] : __Usual._NIL;

			VO.SQLSelect oQry1;

			String lcStmt;
			String lcRetVal = "";

			// The column is aliased as hodn so FIELDGET(#hodn) can read it whatever expression
			// stlpec holds.
			lcStmt = "Select hodn=" + stlpec + " from " + tab;

			if (podmienka != __Usual._NIL && !Empty(podmienka))
			{
				lcStmt = lcStmt + " where " + podmienka;
			}
			oQry1 = new VO.SQLSelect(SQLO(lcStmt), spojenie1);

			oQry1.Execute();
			// After showing the error and the statement, the method still goes on to read the
			// result.
			if (oQry1.Status != (object) null)
			{
				ShowError(oQry1.ErrInfo);
				ShowValuesMessage("Upozornenie", lcStmt);
			}
			if (oQry1.BoF == false)
			{
				// Character values ("C") are returned as they are, and other types go through Str.
				// A query with no rows returns a single space, not an empty string.
				if (String.Equals(ValType(oQry1.FIELDGET(Symbols._hodn)), "C"))
				{
					lcRetVal = oQry1.FIELDGET(Symbols._hodn);
				}
				else
				{
					lcRetVal = Str(oQry1.FIELDGET(Symbols._hodn));
				}
			}
			else
			{
				lcRetVal = " ";
			}
			oQry1.Close();
			return lcRetVal;
		}


		[ClipperCallingConvention(new string[] { "stmt" })]
		public static __Usual SQLO(params __Usual[] args)
		{
			var stmt = args.Length >= 1 ? args[0] : __Usual._NIL;
			// Returns the statement unchanged.
			return stmt;
		}


		[ClipperCallingConvention(new string[] { "pStmtSelect" })]
		public static __Usual ExecuteSelect(params __Usual[] args)
		{
			var pStmtSelect = args.Length >= 1 ? args[0] : __Usual._NIL;

			// On an error status, this shows the description and the SQL text, closes the select
			// and returns NIL. On success, the caller receives the open select and must Close it.
			VO.SQLSelect oSQLSelect1 = new VO.SQLSelect(pStmtSelect, spojenie1);
			oSQLSelect1.Execute();
			if (oSQLSelect1.Status != (object) null)
			{
				ShowValuesMessage("Chyba SQLSelect", IVarGet(__Usual.ToObject(oSQLSelect1.Status), "description") + "\n" + "\n" + oSQLSelect1.SQLString);
				oSQLSelect1.Close();
				return __Usual._NIL;
			}
			return oSQLSelect1;
		}


		[ClipperCallingConvention(new string[] { "prok", "psql_uct" })]
		public static __Usual ZistiMenoPoplatkovejDatabazy(params __Usual[] args)
		{
			var prok = args.Length >= 1 ? args[0] : __Usual._NIL;
			var psql_uct = args.Length >= 2 ? args[1] : __Usual._NIL;

			String lcSqlString;

			String lcMenoPopl;
			// The key is "DBPOPL" followed by the year, with single quotes doubled; for example,
			// prok 2020 gives kod='DBPOPL2020'. psql_uct names the database that holds paramsam.
			lcSqlString = "select hodnota from " + psql_uct + ".dbo.paramsam where kod='DBPOPL" + AsString(prok).Replace("'", "''") + "'";
			VO.SQLSelect oSQLSelect1 = new VO.SQLSelect(SQLO(lcSqlString), spojenie1);
			oSQLSelect1.Execute();
			if (oSQLSelect1.Status != (object) null)
			{
				Send(oSQLSelect1.ErrInfo, "ShowErrorMsg");
				oSQLSelect1.Close();
				oSQLSelect1 = null;
				return "";
			}
			else if (oSQLSelect1.BoF && oSQLSelect1.EoF)
			{
				oSQLSelect1.Close();
				return "";
			}
			lcMenoPopl = AllTrim(oSQLSelect1.FIELDGET(Symbols._hodnota));
			// Ak je nastaveny ciselnik, tak prazdnu hodnotu.
			if (String.Equals(Upper(Left(lcMenoPopl, 6)), "NASTAV"))
			{
				lcMenoPopl = "";
			}
			oSQLSelect1.Close();
			return lcMenoPopl;
		}



		[ClipperCallingConvention(new string[] { })]
		public static __Usual InfoBrowserUhrEndwindow(params __Usual[] args)
		{
			// EndDialog is sent only when the window exists; the shared reference is left as it
			// is.
			if (oInfoBrowserUhr != null)
			{
				Send(oInfoBrowserUhr, "EndDialog");
			}
			return __Usual._NIL;
		}


		[ClipperCallingConvention(new string[] { "pSpojenie", "pRok", "pVS", "DBPOPL", "pPriezvisko", "pKS", "pKONSYM", "pUhrady" })]
		public static __Usual InfoBrowserUhrInit(params __Usual[] args)
		{
			var pSpojenie = args.Length >= 1 ? args[0] : __Usual._NIL;
			var pRok = args.Length >= 2 ? args[1] : __Usual._NIL;
			var pVS = args.Length >= 3 ? args[2] : __Usual._NIL;
			var DBPOPL = args.Length >= 4 ? args[3] : __Usual._NIL;
			var pPriezvisko = args.Length >= 5 ? args[4] : __Usual._NIL;
			var pKS = args.Length >= 6 ? args[5] : __Usual._NIL;
			var pKONSYM = args.Length >= 7 ? args[6] : __Usual._NIL;
			var pUhrady = args.Length >= 8 ? args[7] : __Usual._NIL;

			String cVerzia = "";

			cVerzia = "2020.0930";

			// DBPOPL1 and DbYear are set even for the "99999" symbol, before that case skips the
			// rest.
			DBPOPL1 = DBPOPL;
			DbYear = pRok;

			if (String.Equals(AllTrim(pVS), "99999"))
			{
				// neznámy predpis
			}
			else
			{
				PaymentCodes2013 = Nastav_G_KSUHRADYDZN2013();
				// Only the first call builds the window, loads it through InfoDokladyListview,
				// resizes it when auDataUhr has more than 5 entries, and places it at (1,1). Later
				// calls only show and focus it, so the caption is the only thing that takes up new
				// arguments.
				if (oInfoBrowserUhr == null)
				{
					oInfoBrowserUhr = new InfoBrowserUhr(pUhrady, pSpojenie);
					Send(oInfoBrowserUhr, "InfoDokladyListview", pVS, pRok, DBPOPL, __Usual._NIL, pKS, pKONSYM);
					if (Len(auDataUhr) > 5)
					{
						Send(oInfoBrowserUhr, "AlterSize");
					}
					IVarPut(oInfoBrowserUhr, "origin", new VO.Point(1, 1));
					Send(oInfoBrowserUhr, "show");
				}
				else
				{
					Send(oInfoBrowserUhr, "show");
					Send(oInfoBrowserUhr, "SetFocus");
				}
				// The KONSYM part is added only when pKONSYM is not empty. The fixed version
				// string cVerzia ends the caption.
				IVarPut(oInfoBrowserUhr, "CAPTION", "VS:" + pVS + "  Daňovník:" + pPriezvisko + (Empty(pKONSYM) ? (__Usual) "" : "  KONSYM:" + pKONSYM) + " Verzia:" + cVerzia);
			}
			return __Usual._NIL;
		}

	}
}
