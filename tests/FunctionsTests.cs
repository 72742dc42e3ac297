/*
 * Tests the Functions helpers against the live database through Pomocnik's shared connection.
 * Calls that open a message box run inside Box, which presses the given button and hands back the
 * box's caption and text for the asserts. The database tests first delete the rows they own and
 * then insert fresh ones, so the tests can run again on the same database.
 */
using System;
using System.Windows.Forms;
using KontrUhrady;
using XSharp;
using Xunit;
using static Pomocnik;

public class FunctionsTests
{
	/// <summary>
	/// The description picks the word of the text: both "Úroky" and "Penále" give "úroku", and "Daň
	/// z nehnuteľností" gives "dane" only with the flag set, otherwise the passed word "poplatku".
	/// </summary>
	[Theory]
	[InlineData("Pokuta za oneskorenie", false, "Nedoplatok pokuty za rok 2020")]
	[InlineData("Úroky z omeškania", false, "Nedoplatok úroku za rok 2020")]
	[InlineData("Penále", false, "Nedoplatok úroku za rok 2020")]
	[InlineData("Dov. predpis", false, "Nedoplatok dov.predpisu za rok 2020")]
	[InlineData("Daň z nehnuteľností", true, "Nedoplatok dane za rok 2020")]
	[InlineData("Daň z nehnuteľností", false, "Nedoplatok poplatku za rok 2020")]
	public void NaplnPopisNedopl_PodlaPopisu(string popis, bool dzn, string ocakavany)
	{
		Assert.Equal(ocakavany, (string) Functions.NaplnPopisNedopl(popis, 2020, "poplatku", dzn));
	}

	[Fact]
	public void Nastav_G_KSUHRADYDZN2013_ZoznamKS()
	{
		// The list comes as a quoted SQL IN list, ready to follow "ks in".
		Assert.Equal("('02','31','23','24')", (string) Functions.Nastav_G_KSUHRADYDZN2013());
	}

	[Fact]
	public void ShowQuestion_AnoNieAPredvolby()
	{
		__Usual odpoved = __Usual._NIL;
		// Two arguments become the caption and the text; Yes gives true, and with no arguments the
		// defaults "Upozornenie" and "Chceš pokračovať ?" are used, with No giving false.
		Assert.Equal(new[] { "Otázka", "Zmazať?" }, Box(DialogResult.Yes, () => odpoved = Functions.ShowQuestion("Otázka", "Zmazať?")));
		Assert.True((bool) odpoved);
		Assert.Equal(new[] { "Upozornenie", "Chceš pokračovať ?" }, Box(DialogResult.No, () => odpoved = Functions.ShowQuestion()));
		Assert.False((bool) odpoved);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ShowValuesMessage_ZnackujeTypy(bool alt)
	{
		Action<__Usual, __Usual> ukaz = (a, b) => { if (alt) Functions.ShowValuesMessageAlt(a, b); else Functions.ShowValuesMessage(a, b); };
		// Numbers get [N] and are padded as Str pads them: 12 to width 10, and 1.5 to width 13
		// with two decimals. A date gets [D], a logic gets [?], and a string or NIL has no marker;
		// both variants must show the same box.
		Assert.Equal(new[] { "[N]        12", "[D]12/24/2026" }, Box(DialogResult.OK, () => ukaz(12, new __Date(new DateTime(2026, 12, 24)))));
		Assert.Equal(new[] { "[N]         1.50", "[?].T." }, Box(DialogResult.OK, () => ukaz(1.5, true)));
		Assert.Equal(new[] { "text", "NIL" }, Box(DialogResult.OK, () => ukaz("text", __Usual._NIL)));
	}

	[Fact]
	public void ShowError_SQLChybaAInyObjekt()
	{
		// SQLSelect rewrites nic.dbo.nic to nic.nic, so PostgreSQL's missing-table state 42P01
		// becomes the caption and the message names nic.nic.
		VO.SQLSelect zly = new VO.SQLSelect("select * from nic.dbo.nic", Functions.spojenie1);
		zly.Execute();
		string[] box = Box(DialogResult.OK, () => Functions.ShowError(zly.ErrInfo));
		Assert.Equal("42P01", box[0]);
		Assert.Contains("nic.nic", box[1]);
		// An object that is not an SQL error is read member by member: Description becomes the
		// caption, the other members form the text, and the null MethodSelf prints as NIL.
		var chyba = new { Subsystem = "DBFCDX", MethodSelf = (object) null, FuncSym = "OPEN", CallFuncSym = "START", Description = "Súbor chýba" };
		Assert.Equal(new[] { "Súbor chýba", "Subsys: DBFCDX MethodSelf: NIL FuncSym: OPEN CallFuncSym: START" },
			Box(DialogResult.OK, () => Functions.ShowError(new __Usual(chyba))));
	}

	[Fact]
	public void ExecuteSelect_DobryAZly()
	{
		Assert.IsType<VO.SQLSelect>(__Usual.ToObject(Functions.ExecuteSelect("select kod from uct.dbo.paramsam")));
		__Usual vysledok = 1;
		// A failed select shows a box captioned "Chyba SQLSelect" whose text ends with a blank
		// line and the rewritten SQL, and it returns NIL.
		string[] box = Box(DialogResult.OK, () => vysledok = Functions.ExecuteSelect("select * from uct.dbo.nic"));
		Assert.Equal("Chyba SQLSelect", box[0]);
		Assert.EndsWith("\n\nselect * from uct.nic", box[1]);
		Assert.True(vysledok.IsNil);
	}

	[Fact]
	public void SelectPocet1_SPodmienkouABez()
	{
		// Three rows are inserted, so the count is 3 with no condition, 2 for kiri > 1 and 0 when
		// nothing matches.
		Sql("delete from uct.kirt");
		foreach (int kiri in new[] { 1, 2, 3 }) Sql("insert into uct.kirt (kiri, ubc) values (?, ?)", kiri, "Ulica");
		Assert.Equal(3, (int) Functions.SelectPocet1("uct.dbo.kirt"));
		Assert.Equal(2, (int) Functions.SelectPocet1("uct.dbo.kirt", "kiri > 1"));
		Assert.Equal(0, (int) Functions.SelectPocet1("uct.dbo.kirt", "kiri > 9"));
	}

	[Fact]
	public void SelectValueStringUhr_HodnotaAliasPoradie()
	{
		Sql("delete from uct.paramsam where kod like 'T8%'");
		Sql("insert into uct.paramsam (kod, hodnota) values (?, ?), (?, ?)", "T8A", "alfa", "T8B", "beta");
		// The second argument may carry an alias.
		Assert.Equal("alfa", (string) Functions.SelectValueStringUhr("uct.dbo.paramsam", "hodnota", "kod='T8A'"));
		Assert.Equal("ALFA", (string) Functions.SelectValueStringUhr("uct.dbo.paramsam", "upper(hodnota) as velke", "kod='T8A'"));
		// The fourth argument orders the rows, so "hodnota desc" picks beta over alfa from the two
		// T8 rows.
		Assert.Equal("beta", (string) Functions.SelectValueStringUhr("uct.dbo.paramsam", "hodnota", "kod like 'T8%'", "hodnota desc"));
		Assert.Equal("", (string) Functions.SelectValueStringUhr("uct.dbo.paramsam", "hodnota", "kod='T8X'"));
		// The temporary table lives only in this session; it checks that a table name without a
		// database part works and that the where clause may be left out.
		Sql("create temp table if not exists t8 (zaslane varchar(10))");
		Sql("delete from t8");
		Sql("insert into t8 (zaslane) values (?)", "ano");
		Assert.Equal("ano", (string) Functions.SelectValueStringUhr("t8", "zaslane"));
		__Usual zle = __Usual._NIL;
		// A failed select shows the error box and gives -1 instead of a string.
		Assert.Equal("Chyba SQLSelect", Box(DialogResult.OK, () => zle = Functions.SelectValueStringUhr("uct.dbo.nic", "hodnota"))[0]);
		Assert.Equal(-1, (int) zle);
	}

	[Fact]
	public void FindValueBySql_TextCisloPrazdne()
	{
		Sql("delete from uct.paramsam where kod = 'T9'");
		Sql("insert into uct.paramsam (kod, hodnota) values (?, ?)", "T9", "hodnota9");
		Assert.Equal("hodnota9", (string) Functions.FindValueBySql("uct.dbo.paramsam", "hodnota", "kod='T9'"));
		// A numeric result comes back as Str text of width 10, so a length of 8 gives nine spaces
		// and then 8.
		Assert.Equal("         8", (string) Functions.FindValueBySql("uct.dbo.paramsam", "length(hodnota)", "kod='T9'"));
		// No matching row gives a single space, not an empty string.
		Assert.Equal(" ", (string) Functions.FindValueBySql("uct.dbo.paramsam", "hodnota", "kod='T9X'"));
	}

	[Fact]
	public void ZistiMenoPoplatkovejDatabazy_NajdenaChybajucaNastav()
	{
		// The stored value is trimmed. The placeholder "NASTAV DATABAZU" gives "", a year passed
		// as text is accepted, and a year with no key also gives "".
		Sql("delete from uct.paramsam where kod like 'DBPOPL%'");
		Sql("insert into uct.paramsam (kod, hodnota) values (?, ?), (?, ?)", "DBPOPL2020", " popl2020 ", "DBPOPL2021", "NASTAV DATABAZU");
		Assert.Equal("popl2020", (string) Functions.ZistiMenoPoplatkovejDatabazy(2020, "uct"));
		Assert.Equal("", (string) Functions.ZistiMenoPoplatkovejDatabazy("2021", "uct"));
		Assert.Equal("", (string) Functions.ZistiMenoPoplatkovejDatabazy(2031, "uct"));
	}
}
