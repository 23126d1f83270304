using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.LauncherHost
{
	/// <summary>
	/// Test host: runs a program's own Main in this process (stamped as the launcher), printing and
	/// closing every message box it shows, so that no box waits for a click.
	/// Usage: LauncherHost.exe &lt;program.exe&gt; [its arguments]
	/// </summary>
	public static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			Assembly program = Assembly.LoadFrom(args[0]);

			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
				{
					// Mono's message box form keeps its text in a private field.
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if (text == null)
						continue;
					Console.WriteLine("MessageBox " + form.Text + ": " + text.GetValue(form));
					form.Close();
				}
			};
			timer.Start();

			program.EntryPoint.Invoke(null, new object[] { args.Skip(1).ToArray() });
		}
	}
}
