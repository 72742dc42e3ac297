/*
 * Lists the payments of one variable symbol in a read-only grid with the columns date, amount, KS
 * and document. The constructor keeps the connection and sizes the window for five rows.
 * InfoDokladyListview queries the uhrady table of the fee database and fills both the shared
 * Functions.auDataUhr and the grid, after which AlterSize fits the height to the rows read.
 * Closing the window clears Functions.oInfoBrowserUhr while it still points here.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using XSharp;
using static XSharp.Core.Functions;
using static XSharp.RT.Functions;

namespace KontrUhrady
{
	// The window listing the payments of one variable symbol; uExtra is the SQL connection.
	public class InfoBrowserUhr : VO.DialogWindow
	{
		public bBrowser oDCbBrowser1;
		private readonly __Usual oSpojenie;

		public InfoBrowserUhr(__Usual oOwner, __Usual uExtra) : base(oOwner)
		{
			oSpojenie = uExtra;
			oDCbBrowser1 = new bBrowser(this, ControlIds.INFOBROWSERUHR_BBROWSER1);
			foreach (string cStlpec in new[] { "Dátum", "Suma", "KS", "Doklad" })
			{
				oDCbBrowser1.Columns.Add(cStlpec, cStlpec);
			}
			ClientSize = new System.Drawing.Size(460, 0);
			NastavVysku(5);
		}

		public __Usual InfoDokladyListview(__Usual pVS, __Usual pRok, __Usual DBPOPL, __Usual pRezerva, __Usual pKS, __Usual pKONSYM)
		{
			String cSQL = "select datum,suma,ks,doklad from " + DBPOPL + ".dbo.uhrady where vs=? and rok=?";
			cSQL += Empty(pKS) ? " and ks in " + Functions.PaymentCodes2013 : " and ks=?";
			if (!Empty(pKONSYM))
			{
				cSQL += " and konsym=?";
			}
			cSQL += " order by datum";
			// VS and year are always kept, while KS and KONSYM are kept only when not empty, by
			// the same Empty test that added their ? marks; with KS NIL and KONSYM "K1" this gives
			// {vs, rok, "K1"} for three marks.
			__Usual[] aParam = new __Usual[] { AllTrim(pVS), (int) pRok, pKS, pKONSYM }.Where((x, i) => i < 2 || !Empty(x)).ToArray();

			Functions.auDataUhr = new __Array();
			oDCbBrowser1.Rows.Clear();
			VO.SQLSelect oSQL = new VO.SQLSelect(Functions.SQLO(cSQL), oSpojenie);
			oSQL.Execute(aParam);
			// A non-NIL Status means the query failed: the error is shown and the grid stays
			// empty.
			if (!IsNil(oSQL.Status))
			{
				Send(oSQL.ErrInfo, "ShowErrorMsg");
				oSQL.Close();
				return __Usual._NIL;
			}
			while (!oSQL.EoF)
			{
				__Array aRiadok = new __Array { oSQL.FIELDGET("datum"), oSQL.FIELDGET("suma"), oSQL.FIELDGET("ks"), oSQL.FIELDGET("doklad") };
				Functions.auDataUhr.Add(aRiadok);
				oDCbBrowser1.Rows.Add(aRiadok.Select(x => AsString(x)).ToArray());
				oSQL.Skip();
			}
			oSQL.Close();
			return __Usual._NIL;
		}

		// Tall enough for every row of auDataUhr.
		public void AlterSize() => NastavVysku(Len(Functions.auDataUhr));

		/// <summary>
		/// For example, seven rows give the header height plus eight row heights.
		/// </summary>
		private void NastavVysku(int nRiadkov) => ClientSize = new System.Drawing.Size(ClientSize.Width, oDCbBrowser1.ColumnHeadersHeight + (nRiadkov + 1) * oDCbBrowser1.RowTemplate.Height);

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			if (Functions.oInfoBrowserUhr == this)
			{
				Functions.oInfoBrowserUhr = null;
			}
		}
	}
}
