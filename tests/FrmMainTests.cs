/*
 * Drives FrmMain on the real desktop and checks its helpers. Borderless solid-colour swatch forms
 * at fixed screen coordinates supply known pixels. Each test moves the real cursor or changes a
 * control, then pumps the message loop through WaitFor until the form's labels, panel colour or
 * window title show the expected value. Other tests check the desktop capture against the union of
 * all screens and check that resizing keeps a bitmap's colour.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PixelPicker
{
	public class FrmMainTests
	{
		/// <summary>
		/// The tests assert these channel values in their text forms, for example 5 200 16 and
		/// #05C810.
		/// </summary>
		static readonly Color green = Color.FromArgb(5, 200, 16);
		static readonly Color purple = Color.FromArgb(120, 30, 200);

		// Pumps the message loop, as Application.Run would, until done() or the time is up.
		static bool WaitFor(Func<bool> done, int milliseconds = 3000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while(!done() && watch.ElapsedMilliseconds < milliseconds) {
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			// Checks done() once more, so a condition met during the last sleep still counts;
			// false means time ran out.
			return done();
		}

		static Form ShowSwatch(Color color, Rectangle bounds)
		{
			Form swatch = new Form();
			swatch.FormBorderStyle = FormBorderStyle.None;
			swatch.StartPosition = FormStartPosition.Manual;
			swatch.Bounds = bounds;
			swatch.BackColor = color;
			swatch.Show();
			// Time for the window manager to map and paint it.
			WaitFor(() => false, 300);
			return swatch;
		}

		static string Label(FrmMain frm, string name)
		{
			// Looks up a direct child by its Name; a missing name gives null, and reading Text
			// then throws.
			return frm.Controls[name].Text;
		}

		[Fact]
		public void StartShowsOrange()
		{
			using(FrmMain frm = new FrmMain()) {
				frm.Show();
				// The form starts on Color.Orange: 255 165 0, which is #FFA500.
				Assert.Equal("255 165 0", Label(frm, "lblRGB"));
				Assert.Equal("#FFA500", Label(frm, "lblHTML"));
				Assert.Equal(Color.Orange, frm.Controls["pnlColor"].BackColor);
			}
		}

		[Fact]
		public void SamplingShowsPixelUnderPointerAndZoomsIt()
		{
			using(Form swatch = ShowSwatch(green, new Rectangle(20, 20, 100, 100)))
			using(FrmMain frm = new FrmMain()) {
				frm.Show();
				// The swatch's top-left pixel: any pixel up or left of the pointer is background.
				Cursor.Position = new Point(20, 20);
				Assert.True(WaitFor(() => Label(frm, "lblRGB") == "5 200 16"), Label(frm, "lblRGB"));
				Assert.Equal("#05C810", Label(frm, "lblHTML"));
				// Compares ToArgb because Color equality also compares names, and FromArgb colours
				// are unnamed.
				Assert.Equal(green.ToArgb(), frm.Controls["pnlColor"].BackColor.ToArgb());
				// Zoom cell (7,7) is 10x10 pixels of the swatch, two pixels right and down of the pointer.
				Point cell = frm.Controls["pnlZoom"].PointToScreen(new Point(75, 75));
				// A 1x1 capture at the cell's screen point, so pixel (0,0) is that point.
				using(Bitmap zoom = ScreenCapture.CaptureRectangle(new Rectangle(cell, new Size(1, 1)))) {
					Assert.Equal(green.ToArgb(), zoom.GetPixel(0, 0).ToArgb());
				}
			}
		}

		[Fact]
		public void UncheckedSamplingKeepsColourUntilCheckedAgain()
		{
			using(Form first = ShowSwatch(green, new Rectangle(20, 20, 100, 100)))
			using(Form second = ShowSwatch(purple, new Rectangle(150, 20, 100, 100)))
			using(FrmMain frm = new FrmMain()) {
				frm.Show();
				CheckBox active = (CheckBox)frm.Controls["chkActive"];
				// The point (70,70) lies inside the first swatch, which spans 20 to 119 on both
				// axes.
				Cursor.Position = new Point(70, 70);
				Assert.True(WaitFor(() => Label(frm, "lblRGB") == "5 200 16"));
				active.Checked = false;
				// The swatch's bottom-right pixel: any pixel down or right of the pointer is background.
				Cursor.Position = new Point(249, 119);
				// This is true only if WaitFor runs out its 3 s without the label ever leaving
				// green while unchecked.
				Assert.False(WaitFor(() => Label(frm, "lblRGB") != "5 200 16"));
				active.Checked = true;
				// Once checked again, the pointer's purple (120,30,200) appears as #781EC8.
				Assert.True(WaitFor(() => Label(frm, "lblHTML") == "#781EC8"), Label(frm, "lblHTML"));
			}
		}

		[Fact]
		public void MinimizedTitleShowsColour()
		{
			using(FrmMain frm = new FrmMain()) {
				string minimizedTitle = null;
				frm.SizeChanged += (sender, e) => {
					// Records the title at the moment the form reports itself minimized.
					if(frm.WindowState == FormWindowState.Minimized) minimizedTitle = frm.Text;
				};
				frm.Show();
				// Locked before the first tick, the colour stays the orange of Load.
				((CheckBox)frm.Controls["chkActive"]).Checked = false;
				frm.WindowState = FormWindowState.Minimized;
				Assert.True(WaitFor(() => minimizedTitle != null));
				// The title reads "R G B - #HTML".
				Assert.Equal("255 165 0 - #FFA500", minimizedTitle);
			}
		}

		[Fact]
		public void HelpLinkShowsUsageThenFocusesCheckbox()
		{
			using(FrmMain frm = new FrmMain()) {
				frm.Show();
				LinkLabel help = (LinkLabel)frm.Controls["lnkHelp"];
				string shown = null;
				// A WinForms timer still ticks while the help box runs its own message loop, so it
				// can find that box and close it.
				Timer closer = new Timer();
				closer.Interval = 100;
				closer.Tick += (sender, e) => {
					// Any open form other than frm is taken as the help box.
					foreach(Form box in Application.OpenForms) {
						if(box != frm) {
							shown = box.Text;
							box.Close();
							closer.Stop();
							return;
						}
					}
				};
				closer.Start();
				// OnLinkClicked is protected, so reflection raises the click on the first link;
				// the assertions that follow expect the box to be closed by the time the call
				// returns.
				typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(help, new object[] { new LinkLabelLinkClickedEventArgs(help.Links[0]) });
				Assert.Equal("Help", shown);
				Assert.True(frm.Controls["chkActive"].Focused);
			}
		}

		[Fact]
		public void DesktopCaptureCoversAllScreens()
		{
			using(Form swatch = ShowSwatch(purple, new Rectangle(150, 20, 100, 100))) {
				Rectangle bounds = Rectangle.Empty;
				foreach(Screen screen in Screen.AllScreens)
					bounds = Rectangle.Union(bounds, screen.Bounds);
				using(Bitmap desktop = ScreenCapture.GetDesktopWindowCaptureAsBitmap()) {
					Assert.Equal(bounds.Size, desktop.Size);
					// The point (200,70) lies inside the purple swatch.
					Assert.Equal(purple.ToArgb(), desktop.GetPixel(200 - bounds.X, 70 - bounds.Y).ToArgb());
				}
			}
		}

		[Fact]
		public void ResizeImageKeepsColourInNewSize()
		{
			using(Bitmap source = new Bitmap(4, 4)) {
				using(Graphics g = Graphics.FromImage(source))
					g.Clear(green);
				using(Bitmap resized = Tools.ResizeImage(source, 10, 6)) {
					Assert.Equal(new Size(10, 6), resized.Size);
					Assert.Equal(PixelFormat.Format32bppArgb, resized.PixelFormat);
					// The pixel (5,3) is an inner one, away from the edges, where resampling can
					// blend in outside pixels.
					Assert.Equal(green.ToArgb(), resized.GetPixel(5, 3).ToArgb());
				}
			}
		}
	}
}
