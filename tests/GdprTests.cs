/*
 * Builds linked rows in the address book uct.adresar and in the fee register popl2020.evidpopl,
 * then checks which register number GDPRPrehlad_HladajRodcisCezID returns for each address-book
 * id. Each address is paired with a register row that matches it in one way only, so each assert
 * shows one way of matching.
 */
using System.Windows.Forms;
using KontrUhrady;
using XSharp;
using Xunit;
using static Pomocnik;

public class GdprTests
{
	/// <summary>
	/// Fixes the year 2020 and the accounting database uct; popl names the fee database.
	/// </summary>
	private static __Usual Hladaj(int id, string popl = "popl2020") => Functions.GDPRPrehlad_HladajRodcisCezID(Functions.spojenie1, id, 2020, popl, "uct");

	private static void Adresa(int id, int dapRodcis, string rodcis, string meno, string priezvisko, string ulica, string cislo, string psc) =>
		Sql("insert into uct.adresar (id_adr, dap_rodcis, druh, rodcis, meno, priezvisko, ulica_bc, cislo_or, psc) values (?, ?, 'F', ?, ?, ?, ?, ?, ?)",
			id, dapRodcis, rodcis, meno, priezvisko, ulica, cislo, psc);

	private static void Evidencia(int idca, int rodcis, string rc, string meno, string priezvisko, string ulica, int psc) =>
		Sql("insert into popl2020.evidpopl (idca, rodcis, rc, meno, priezvisko, ulica, psc) values (?, ?, ?, ?, ?, ?, ?)", idca, rodcis, rc, meno, priezvisko, ulica, psc);

	[Fact]
	public void HladajRodcis_VazbyRodneCisloMenoAdresa()
	{
		// All the tables are emptied and the GDPR parameter is removed, so only the rows below
		// count.
		Sql("delete from uct.adresar");
		Sql("delete from uct.kirt");
		Sql("delete from popl2020.evidpopl");
		Sql("delete from uct.paramsam where kod = 'GDPR'");
		Adresa(101, 5001, "111", "Eva", "Malá", "Krátka", "1", "811 01");
		Evidencia(101, 5001, "999", "Iná", "Iná", "Iná 1", 90000);
		Adresa(102, 0, "805512/1234", "Peter", "Veľký", "Dlhá", "2", "811 02");
		Evidencia(0, 5002, " 8055121234", "X", "Y", "Z 2", 90000);
		Adresa(103, 0, "333", "Ján", "Novák", "Hlavná", "12", "811 03");
		Evidencia(0, 5003, "444", "Ján", "Novák", "Hlavná 12", 81103);
		Adresa(104, 0, "555", "Mária", "Stará", "Skrytá", "5", "811 04");
		Evidencia(0, 5004, "666", "Mária", "Stará", "Verejná 5", 81104);
		Sql("insert into uct.kirt (kiri, ubc) values (?, ?)", 312, "Verejná");
		Evidencia(0, 5006, "", "Iná", "Iná", "Iná 6", 90000);
		Adresa(105, 0, "", "Jozef", "Kováč", "Nová", "3", "811 05");
		Evidencia(0, 5005, "", "Jozef", "Kováč", "Nová 3", 81105);

		// The dap_rodcis link 5001 wins although the birth number and the names in the register
		// differ.
		Assert.Equal(5001, (int) Hladaj(101));
		// With no link, "805512/1234" matches " 8055121234" once the slash and the spaces are
		// ignored.
		Assert.Equal(5002, (int) Hladaj(102));
		// Different birth numbers, but the same name, "Hlavná" with "12" against "Hlavná 12", and
		// a postcode of "811 03" against 81103.
		Assert.Equal(5003, (int) Hladaj(103));
		// The name matches but the street differs, so nothing is found.
		Assert.Equal(0, (int) Hladaj(104));
		// Empty birth numbers do not match each other, because 5006 with an empty number is passed
		// over for 5005, which matches by name and address.
		Assert.Equal(5005, (int) Hladaj(105));
		// An unknown id gives an empty string, typed C.
		Assert.Equal("C", XSharp.RT.Functions.ValType(Hladaj(999)));
		Assert.Equal("", (string) Hladaj(999));

		Sql("insert into uct.paramsam (kod, hodnota) values ('GDPR', 'ANO')");
		// With the GDPR parameter set to ANO, id 104 resolves to 5004.
		Assert.Equal(5004, (int) Hladaj(104));
		Sql("delete from uct.paramsam where kod = 'GDPR'");

		__Usual chyba = __Usual._NIL;
		// A missing fee database shows the 42P01 error box and gives 0.
		Assert.Equal("42P01", Box(DialogResult.OK, () => chyba = Hladaj(101, "nic"))[0]);
		Assert.Equal(0, (int) chyba);
	}
}
