/*
 * Looks up a person's record number (rodcis) in the fee register table evidpopl from an
 * address-book id, returning it as a usual that is 0 when a query fails or nothing matches, and an
 * empty string when the address row is missing. Stored links are tried first: the adresar column
 * dap_rodcis and the evidpopl row linked by idca must agree. Failing that, it reads the address
 * row, from the kirt join when the GDPR parameter is "ANO", and normalizes its birth number,
 * street and postcode. It then searches evidpopl by birth number and finally by surname, first
 * name, street and postcode, where any SQL error shows a message and returns 0.
 */
namespace KontrUhrady
{
    public static partial class Functions
    {
        public static string DbYear = "";
        public static string DBPOPL1 = "";
        public static string PaymentCodes2013 = "";
        public static string G_UHRKS = "";
        public static string G_Zakaznik = "";

        [XSharp.Internal.ClipperCallingConvention(new string[] { "pspojenie", "pID", "rok", "psql_popl", "psql_uct" })]
        public static XSharp.__Usual GDPRPrehlad_HladajRodcisCezID(params XSharp.__Usual[] args)
        {
            // A null args array counts as zero arguments, so every missing position becomes NIL.
            // Positions follow the attribute's name list: pID is at 1, and the fee and accounting
            // database names are at 3 and 4.
            int argCount = args == null ? 0 : args.Length;
            XSharp.__Usual pID = argCount > 1 ? args[1] : XSharp.__Usual._NIL;
            XSharp.__Usual psql_popl = argCount > 3 ? args[3] : XSharp.__Usual._NIL;
            XSharp.__Usual psql_uct = argCount > 4 ? args[4] : XSharp.__Usual._NIL;
            int nRodcis = 0, nRodcisPrech = 0, nRodcisPop = 0;
            string cDruh, cMeno, cPriezvisko, cUlica_CisloOr, cMIESTO, cRC_ADR;
            string cSQL, cGDPR;
            VO.SQLSelect oSQL;

            nRodcis = 0;
            nRodcisPrech = 0;
            nRodcisPop = 0;
            cGDPR = "";

            // The database names are prefixed straight into the SQL text. cGDPR stays empty when
            // paramsam has no GDPR row.
            cSQL = "select hodnota from " + psql_uct + ".dbo.paramsam where kod='GDPR'";
            oSQL = new VO.SQLSelect(SQLO(cSQL), spojenie1);
            oSQL.Execute();
            // A non-NIL Status marks a failed query, which the caller sees as the same 0 as "not
            // found".
            if (!XSharp.RT.Functions.IsNil(oSQL.Status))
            {
                XSharp.RT.Functions.Send(oSQL.ErrInfo, "ShowErrorMsg");
                oSQL.Close();
                oSQL = null;
                return 0;
            }
            // BoF and EoF both true means an empty result, and only the first row is ever read.
            if (!(oSQL.BoF && oSQL.EoF))
            {
                cGDPR = oSQL.FIELDGET("hodnota");
            }
            oSQL.Close();

            // Str pads the number, and AllTrim strips it, so an id of 42 becomes the text 42.
            cSQL = "select dap_rodcis from " + psql_uct + ".dbo.adresar where id_adr=" + XSharp.Core.Functions.AllTrim(XSharp.RT.Functions.Str(pID));
            oSQL = new VO.SQLSelect(SQLO(cSQL), spojenie1);
            oSQL.Execute();
            if (!XSharp.RT.Functions.IsNil(oSQL.Status))
            {
                XSharp.RT.Functions.Send(oSQL.ErrInfo, "ShowErrorMsg");
                oSQL.Close();
                oSQL = null;
                return 0;
            }
            if (!(oSQL.BoF && oSQL.EoF))
            {
                nRodcisPrech = (int)oSQL.FIELDGET("dap_rodcis");
            }
            oSQL.Close();

            cSQL = "select rodcis from " + psql_popl + ".dbo.evidpopl where idca=" + XSharp.Core.Functions.AllTrim(XSharp.RT.Functions.Str(pID));
            oSQL = new VO.SQLSelect(SQLO(cSQL), spojenie1);
            oSQL.Execute();
            if (!XSharp.RT.Functions.IsNil(oSQL.Status))
            {
                XSharp.RT.Functions.Send(oSQL.ErrInfo, "ShowErrorMsg");
                oSQL.Close();
                oSQL = null;
                return 0;
            }
            if (!(oSQL.BoF && oSQL.EoF))
            {
                nRodcisPop = (int)oSQL.FIELDGET("rodcis");
            }
            oSQL.Close();

            // Both links must exist and agree, for example 1234 and 1234, before the value is
            // returned. A zero or differing pair falls through to the searches.
            if (nRodcisPrech > 0 && nRodcisPop > 0 && nRodcisPrech == nRodcisPop)
            {
                nRodcis = nRodcisPrech;
                return nRodcis;
            }
            if (cGDPR == "ANO")
            {
                // ubc is aliased to ulica_bc so the reads below use one column name for both
                // branches. The kirt row is paired by kiri = id_adr*3, so id 42 matches kiri 126.
                cSQL = "select druh,rodcis,titul_pred,meno,priezvisko,ubc as ulica_bc,cislo_or,psc,mesto from " + psql_uct + ".dbo.adresar a," + psql_uct + ".dbo.kirt k where id_adr=" + XSharp.Core.Functions.AllTrim(XSharp.RT.Functions.Str(pID));
                cSQL += " and k.kiri=a.id_adr*3";
            }
            else
            {
                cSQL = "select druh,rodcis,titul_pred,meno,priezvisko,ulica_bc,cislo_or,psc,mesto from " + psql_uct + ".dbo.adresar ";
                cSQL += " where id_adr=" + XSharp.Core.Functions.AllTrim(XSharp.RT.Functions.Str(pID));
            }
            oSQL = new VO.SQLSelect(SQLO(cSQL), spojenie1);
            oSQL.Execute();
            if (!XSharp.RT.Functions.IsNil(oSQL.Status))
            {
                XSharp.RT.Functions.Send(oSQL.ErrInfo, "ShowErrorMsg");
                oSQL.Close();
                oSQL = null;
                return 0;
            }
            // A missing address row returns a string, not a number.
            if (oSQL.BoF && oSQL.EoF)
            {
                oSQL.Close();
                // nic, nenájdený zákazník
                return "";
            }
            else
            {
                cDruh = XSharp.Core.Functions.AllTrim(oSQL.FIELDGET("druh"));
                // Street and number are joined with one space, so Hlavna and 12 give "Hlavna 12",
                // which must equal the trimmed evidpopl.ulica.
                cUlica_CisloOr = XSharp.Core.Functions.AllTrim(oSQL.FIELDGET("ulica_bc")) + " " + XSharp.Core.Functions.AllTrim(oSQL.FIELDGET("cislo_or"));
                cMIESTO = XSharp.Core.Functions.AllTrim(oSQL.FIELDGET("psc"));
                // Spaces are removed so "811 01" becomes "81101", which is compared with the
                // trimmed Str(psc) below.
                cMIESTO = XSharp.RT.Functions.StrTran(cMIESTO, " ", "");
                cRC_ADR = XSharp.Core.Functions.AllTrim(oSQL.FIELDGET("rodcis"));
                // The slash is dropped on both sides of the comparison, so 12/34 and 1234 match.
                cRC_ADR = XSharp.RT.Functions.StrTran(cRC_ADR, "/", "");
                cPriezvisko = XSharp.Core.Functions.AllTrim(oSQL.FIELDGET("priezvisko"));
                // For kind "P" the first name is left empty, so the name search needs an empty
                // meno in evidpopl.
                if (cDruh != "P")
                {
                    cMeno = XSharp.Core.Functions.AllTrim(oSQL.FIELDGET("meno"));
                }
                else
                {
                    cMeno = "";
                }
                oSQL.Close();
                // najprv skus podla r.c., nie vzdy pads
                cSQL = "select rodcis from " + psql_popl + ".dbo.evidpopl where replace(rtrim(ltrim(RC)),'/','')='" + cRC_ADR.Replace("'", "''") + "'";
                // An empty birth number matches no row, so the search goes on by name.
                cSQL += " and replace(rtrim(ltrim(RC)),'/','')<>''";
                oSQL = new VO.SQLSelect(SQLO(cSQL), spojenie1);
                oSQL.Execute();
                if (!XSharp.RT.Functions.IsNil(oSQL.Status))
                {
                    XSharp.RT.Functions.Send(oSQL.ErrInfo, "ShowErrorMsg");
                    oSQL.Close();
                    oSQL = null;
                    return 0;
                }
                if (oSQL.BoF && oSQL.EoF)
                {
                    oSQL.Close();
                }
                else
                {
                    // Only the first matching row is taken when several share the birth number.
                    nRodcis = (int)oSQL.FIELDGET("rodcis");
                }
                oSQL.Close();
                // Zero falls through to the name-and-address search.
                if (nRodcis > 0)
                {
                    return nRodcis;
                }
                else
                {
                    // nic, nenájdený zákazník, skus podla cmeno, cmiesto
                    // MEDZERY Z PODMIENKY, VELMI CASTA CHYBA nabudúce nerobit
                    cSQL = "select rodcis from " + psql_popl + ".dbo.evidpopl where rtrim(ltrim(priezvisko))='" + cPriezvisko.Replace("'", "''") + "'";
                    cSQL += " and rtrim(ltrim(meno))='" + cMeno.Replace("'", "''") + "'";
                    cSQL += " and rtrim(ltrim(ulica))='" + cUlica_CisloOr.Replace("'", "''") + "'";
                    cSQL += " and RTrim(LTrim(Str(psc)))='" + cMIESTO.Replace("'", "''") + "'";
                    oSQL = new VO.SQLSelect(SQLO(cSQL), spojenie1);
                    oSQL.Execute();
                    if (!XSharp.RT.Functions.IsNil(oSQL.Status))
                    {
                        XSharp.RT.Functions.Send(oSQL.ErrInfo, "ShowErrorMsg");
                        oSQL.Close();
                        oSQL = null;
                        return 0;
                    }
                    if (oSQL.BoF && oSQL.EoF)
                    {
                        oSQL.Close();
                    }
                    else
                    {
                        nRodcis = (int)oSQL.FIELDGET("rodcis");
                    }
                    oSQL.Close();
                    // Returns 0 when no row matched.
                    return nRodcis;
                }
            }
        }
    }
}
