// Stand-in for the VO GUI classes that src/ uses (VO.TextBox, VO.DialogWindow, VO.Point),
// VOWin32APILibrary's MessageBox and the third-party bBrowser grid, handing on to Windows Forms.
// Win32 MB_ flags and reply ids have the same values as Windows Forms' buttons, icons and
// DialogResult.
using System.Windows.Forms;
using XSharp;

namespace VOWin32APILibrary
{
	public static class Functions
	{
		public static int MessageBox(System.IntPtr hWnd, __Psz text, __Psz caption, int type) => Box(text.ToString(), caption.ToString(), type);

		internal static int Box(string text, string caption, int type) =>
			(int) System.Windows.Forms.MessageBox.Show(text, caption, (MessageBoxButtons) (type & 0xF), (MessageBoxIcon) (type & 0xF0));
	}
}

namespace VO
{
	public class VObject
	{
		public static implicit operator __Usual(VObject o) => new __Usual(o);
	}

	public class TextBox
	{
		private readonly string _caption, _text;
		public int Type { get; set; }
		public TextBox(__Usual owner, __Usual caption, __Usual text) { _caption = caption; _text = text; }
		public int Show() => VOWin32APILibrary.Functions.Box(_text, _caption, Type);
	}

	public class Point
	{
		public int X { get; set; }
		public int Y { get; set; }
		public Point(int x, int y) { X = x; Y = y; }
	}

	// A modeless VO dialog window; its owner may be NIL.
	public class DialogWindow : Form
	{
		public DialogWindow(__Usual owner)
		{
			Owner = __Usual.ToObject(owner) as Form;
			StartPosition = FormStartPosition.Manual;
		}

		public string Caption { get => Text; set => Text = value; }
		public Point Origin { set => Location = new System.Drawing.Point(value.X, value.Y); }
		public void SetFocus() => Activate();
		public void EndDialog() => Close();
	}
}

// The bBrowser grid of a VO window, over a DataGridView that fills its owner.
public class bBrowser : DataGridView
{
	public bBrowser(Form owner, int id)
	{
		Tag = id;
		Dock = DockStyle.Fill;
		ReadOnly = true;
		AllowUserToAddRows = false;
		RowHeadersVisible = false;
		owner.Controls.Add(this);
	}
}
