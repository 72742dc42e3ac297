using XSharp;

namespace KontrUhrady
{
	public static partial class Functions
	{
		// The connection that all the functions use; the host assigns it.
		public static VO.SQLConnection spojenie1;
		public static InfoBrowserUhr oInfoBrowserUhr;
		// Rows of the payments window: one __Array of values per payment.
		public static __Array auDataUhr = new __Array();
	}

	// Names that the code passes as X# symbols: a class name and column names.
	internal static class Symbols
	{
		internal const string _sqlerrorinfo = "SQLErrorInfo";
		internal const string _hodn = "hodn";
		internal const string _hodnota = "hodnota";
	}
}
