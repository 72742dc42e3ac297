// Stand-in for the VO SQL classes (VO.SQLConnection, VO.SQLSelect, SQLErrorInfo) over
// System.Data.Odbc. SQL Server's databases are schemas of one PostgreSQL database here, so
// SQLSelect maps the two T-SQL forms that the code uses: name.dbo.table to name.table, and
// select alias=expr to select expr as alias.
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using XSharp;

namespace VO
{
	public class SQLConnection : VObject
	{
		public readonly OdbcConnection Connection;

		public SQLConnection(string connectionString)
		{
			Connection = new OdbcConnection(connectionString);
			Connection.Open();
		}
	}

	public class SQLErrorInfo : VObject
	{
		public string ErrorMessage { get; }
		public string SQLState { get; }
		public string Description => ErrorMessage;

		public SQLErrorInfo(Exception e)
		{
			ErrorMessage = e.Message;
			SQLState = e is OdbcException o && o.Errors.Count > 0 ? o.Errors[0].SQLState : "";
		}

		public void ShowErrorMsg() => MessageBox.Show(ErrorMessage, SQLState, MessageBoxButtons.OK, MessageBoxIcon.Hand);
	}

	public class SQLSelect : VObject
	{
		private readonly SQLConnection _conn;
		private readonly List<object[]> _rows = new List<object[]>();
		private readonly List<string> _names = new List<string>();

		public string SQLString { get; }
		public __Usual Status { get; private set; }
		public __Usual ErrInfo => Status;
		private int _pos;
		public bool BoF => _rows.Count == 0;
		public bool EoF => _pos >= _rows.Count;
		public int RecCount => _rows.Count;

		public SQLSelect(__Usual sql, __Usual conn)
		{
			_conn = (SQLConnection) __Usual.ToObject(conn);
			SQLString = Regex.Replace(Regex.Replace(sql, @"(\w+)\.dbo\.", "$1."), @"^(\s*select\s+)(\w+)\s*=\s*(.*?)(\s+from\s)", "$1$3 as $2$4", RegexOptions.IgnoreCase);
		}

		// Binds the arguments to the ? marks in order, and reads all rows.
		public bool Execute(params __Usual[] args)
		{
			Close();
			_names.Clear();
			try
			{
				using (OdbcCommand cmd = new OdbcCommand(SQLString, _conn.Connection))
				{
					foreach (__Usual a in args)
						cmd.Parameters.AddWithValue("p" + cmd.Parameters.Count, __Usual.ToObject(a) is __Date d ? d.Value : __Usual.ToObject(a) ?? DBNull.Value);
					using (OdbcDataReader r = cmd.ExecuteReader())
					{
						for (int i = 0; i < r.FieldCount; i++) _names.Add(r.GetName(i));
						while (r.Read())
						{
							object[] row = new object[r.FieldCount];
							r.GetValues(row);
							_rows.Add(row);
						}
					}
				}
				Status = __Usual._NIL;
				return true;
			}
			catch (OdbcException e)
			{
				Status = new SQLErrorInfo(e);
				return false;
			}
		}

		public void Skip() => _pos++;

		// The value of a column of the current row; NIL for NULL or no row.
		public __Usual FIELDGET(__Usual name)
		{
			int i = _names.FindIndex(n => string.Equals(n, ((string) name).Trim(), StringComparison.OrdinalIgnoreCase));
			if (EoF || i < 0) return __Usual._NIL;
			object v = _rows[_pos][i];
			return v is DBNull ? __Usual._NIL : v is DateTime t ? new __Date(t) : v is long l ? (int) l : v is decimal m ? (double) m : new __Usual(v);
		}

		public void Close()
		{
			_rows.Clear();
			_pos = 0;
		}
	}
}
