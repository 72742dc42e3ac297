/*
 * Drives the payments window through InfoBrowserUhrInit against inserted rows of popl2020.uhrady.
 * It reads the title, the grid rows and the shared Functions.oInfoBrowserUhr to check the
 * filtering by VS, year, KS and KONSYM, the reuse of an open window, closing, and that no window
 * is left when a VS has no payments.
 */
using System;
using System.Linq;
using KontrUhrady;
using XSharp;
using Xunit;
using static Pomocnik;

public class InfoBrowserUhrTests
{
	/// <summary>
	/// The payment is dated day den of January 2020.
	/// </summary>
	private static void Uhrada(string vs, int rok, string ks, string konsym, int den, double suma, string doklad) =>
		Sql("insert into popl2020.uhrady (vs, rok, ks, konsym, datum, suma, doklad) values (?, ?, ?, ?, ?, ?, ?)",
			vs, rok, ks, konsym, new DateTime(2020, 1, den), suma, doklad);

	private static void Otvor(string vs, __Usual ks, __Usual konsym) =>
		Functions.InfoBrowserUhrInit(Functions.spojenie1, 2020, vs, "popl2020", "Novák", ks, konsym, __Usual._NIL);

	private static string[] Doklady() => Functions.oInfoBrowserUhr.oDCbBrowser1.Rows.Cast<System.Windows.Forms.DataGridViewRow>()
		.Select(r => (string) r.Cells[3].Value).ToArray();

	[Fact]
	public void InfoBrowserUhr_OknoPlatieb()
	{
		// Closes any window left open by earlier tests, so the global starts empty.
		Functions.InfoBrowserUhrEndwindow();
		Sql("delete from popl2020.uhrady");
		// Only D3 and D1 match VS 1234, year 2020, KONSYM K1 and the default code list; every
		// other row differs in one field.
		Uhrada("1234", 2020, "02", "K1", 3, 10.5, "D3");
		Uhrada("1234", 2020, "31", "K1", 1, 20, "D1");
		Uhrada("1234", 2020, "99", "K1", 2, 30, "INYKS");
		Uhrada("1234", 2020, "02", "K2", 2, 30, "INYKONSYM");
		Uhrada("1234", 2019, "02", "K1", 2, 30, "INYROK");
		Uhrada("5555", 2020, "02", "K1", 2, 30, "INYVS");
		for (int i = 1; i <= 7; i++) Uhrada("7777", 2020, "23", "", i, i, "V" + i);

		Otvor("1234", __Usual._NIL, "K1");
		InfoBrowserUhr okno = Functions.oInfoBrowserUhr;
		Assert.Equal("VS:1234  Daňovník:Novák  KONSYM:K1 Verzia:2020.0930", okno.Text);
		Assert.True(okno.Visible);
		// The rows are ordered by date, so D1 on 1 January comes before D3 on 3 January.
		Assert.Equal(new[] { "D1", "D3" }, Doklady());
		// The grid holds text: the date as MM/dd/yyyy and 10.5 as "10.50".
		Assert.Equal(new[] { "01/03/2020", "10.50", "02", "D3" }, okno.oDCbBrowser1.Rows[1].Cells.Cast<System.Windows.Forms.DataGridViewCell>().Select(c => c.Value));
		// Opening the same VS again keeps the same window object.
		Otvor("1234", __Usual._NIL, "K1");
		Assert.Same(okno, Functions.oInfoBrowserUhr);

		Functions.InfoBrowserUhrEndwindow();
		Assert.Null(Functions.oInfoBrowserUhr);
		Assert.True(okno.IsDisposed);

		// An explicit KS of "99" replaces the default code list.
		Otvor("1234", "99", __Usual._NIL);
		Assert.Equal(new[] { "INYKS" }, Doklady());
		Functions.InfoBrowserUhrEndwindow();

		Otvor("7777", __Usual._NIL, __Usual._NIL);
		Assert.Equal("VS:7777  Daňovník:Novák Verzia:2020.0930", Functions.oInfoBrowserUhr.Text);
		Assert.Equal(7, Doklady().Length);
		// Seven rows make this window taller than the earlier two-row one.
		Assert.True(Functions.oInfoBrowserUhr.Height > okno.Height);
		Functions.InfoBrowserUhrEndwindow();

		// A VS with no payments leaves no window open.
		Otvor("99999", __Usual._NIL, __Usual._NIL);
		Assert.Null(Functions.oInfoBrowserUhr);
	}
}
