using System;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using KontrUhrady;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// What the tests share: the host's connection, rows inserted with parameters, and answering
// message boxes.
public static class Pomocnik
{
	static Pomocnik()
	{
		Functions.spojenie1 = new VO.SQLConnection(Environment.GetEnvironmentVariable("KONTRUHRADY_ODBC")
			?? "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=kontr;Uid=kontr;Pwd=kontr;");
	}

	public static void Sql(string sql, params object[] values)
	{
		using (OdbcCommand cmd = new OdbcCommand(sql, Functions.spojenie1.Connection))
		{
			foreach (object v in values) cmd.Parameters.AddWithValue("p" + cmd.Parameters.Count, v);
			cmd.ExecuteNonQuery();
		}
	}

	// Runs the call, presses the button `reply` in the message box that it opens, and gives the
	// box's caption and text (null when no box opened).
	public static string[] Box(DialogResult reply, Action call)
	{
		string[] box = null;
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += (s, e) =>
		{
			Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm");
			Func<string, object> field = name => f?.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
			Button button = ((Button[]) field("buttons"))?.FirstOrDefault(b => b != null && b.Text.Replace("&", "") == reply.ToString());
			if (button == null) return;
			timer.Stop();
			box = new[] { f.Text, (string) field("msgbox_text") };
			button.PerformClick();
		};
		timer.Start();
		call();
		timer.Dispose();
		return box;
	}
}
