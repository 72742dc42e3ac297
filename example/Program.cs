// The host's part, as a host program does it: the connection from KONTRUHRADY_ODBC, the fee
// database and the register number of an address-book id, then the payments window of a variable
// symbol until it is closed. Arguments: year, accounting database, address-book id, VS.
using System;
using System.Windows.Forms;
using KontrUhrady;
using XSharp;

static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		Functions.spojenie1 = new VO.SQLConnection(Environment.GetEnvironmentVariable("KONTRUHRADY_ODBC")
			?? "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=kontr;Uid=kontr;Pwd=kontr;");
		int rok = int.Parse(args[0]);
		string popl = Functions.ZistiMenoPoplatkovejDatabazy(rok, args[1]);
		Console.WriteLine("Poplatková databáza: " + popl);
		__Usual rodcis = Functions.GDPRPrehlad_HladajRodcisCezID(Functions.spojenie1, int.Parse(args[2]), rok, popl, args[1]);
		Console.WriteLine("Rodcis: " + XSharp.RT.Functions.AsString(rodcis));

		VO.SQLSelect osoba = new VO.SQLSelect("select priezvisko from " + popl + ".dbo.evidpopl where rodcis=?", Functions.spojenie1);
		osoba.Execute(rodcis);
		Functions.InfoBrowserUhrInit(Functions.spojenie1, rok, args[3], popl, XSharp.Core.Functions.AllTrim(osoba.FIELDGET("priezvisko")), __Usual._NIL, __Usual._NIL, __Usual._NIL);
		if (Functions.oInfoBrowserUhr != null)
		{
			Application.Run(Functions.oInfoBrowserUhr);
		}
	}
}
