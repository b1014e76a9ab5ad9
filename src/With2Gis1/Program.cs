/*
 * Enables visual styles, then runs MainForm's message loop until it closes.
 */
using System;
using System.Windows.Forms;
namespace With2Gis1
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	}
}
