/*
 * Starts the app by running the main form's message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace PixelPicker
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new FrmMain());
		}
	}
}
