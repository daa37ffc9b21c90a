/*
 * Copies screen pixels into GDI+ bitmaps through Win32 device contexts. CaptureRectangle reads one
 * rectangle from the primary monitor. GetDesktopWindowCaptureAsBitmap stitches every monitor into
 * one bitmap. Both methods blit into the bitmap's HDC, delete each screen DC, and release the HDC
 * before disposing the Graphics. The caller owns and must dispose the returned bitmap.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PixelPicker
{
	public class ScreenCapture
	{
		public ScreenCapture() {}
		
		public static Bitmap CaptureRectangle(Rectangle rect)
		{
			// Create the bitmap to be drawn on
			var bmp = new Bitmap(rect.Width, rect.Height);
			Graphics g = Graphics.FromImage(bmp);
			g.CompositingQuality = CompositingQuality.HighSpeed;
					
			IntPtr hdc = g.GetHdc();
			
			// The rect coordinates are used as source offsets within this primary-monitor DC.
			IntPtr hdcScreen = Win32.CreateDC(IntPtr.Zero, Screen.PrimaryScreen.DeviceName, IntPtr.Zero, IntPtr.Zero);

			// Source and destination sizes are equal, so StretchBlt copies pixels 1:1, and
			// CAPTUREBLT also includes layered windows.
			Win32.StretchBlt(
				hdc, 0, 0, rect.Width, rect.Height, 
				hdcScreen, rect.X,rect.Y,rect.Width,rect.Height, 
				Win32.TernaryRasterOperations.SRCCOPY | Win32.TernaryRasterOperations.CAPTUREBLT);
			Win32.DeleteDC(hdcScreen);
			// The HDC must be released before the bitmap is used through GDI+ again.
			g.ReleaseHdc(hdc);
			
			g.Dispose();
			
			return bmp;
		}
		
		/// <summary>
		/// Uses screen DCs to StretchBlt a screen-shot of the desktop (primary and extended monitors)
		/// into a .Net Bitmap, via the Windows API
		/// </summary>
		public static Bitmap GetDesktopWindowCaptureAsBitmap()
		{
			Rectangle bounds = Rectangle.Empty;
			Screen[] screens = Screen.AllScreens;
			foreach(Screen screen in screens)
			{
				// The union grows to cover all screens, e.g. a 1920x1080 primary plus a 1280x1024
				// screen at x -1280 gives X -1280, width 3200, height 1080.
				bounds = Rectangle.Union (bounds, screen.Bounds);
			}

			Bitmap bmp = new Bitmap(bounds.Width, bounds.Height);
			Graphics gDest = Graphics.FromImage(bmp);
			gDest.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
			
			IntPtr hdcDest = gDest.GetHdc();
			
			foreach (Screen screen in screens)
	        {
	            var hdcScreenSource = Win32.CreateDC(IntPtr.Zero, screen.DeviceName,
	                                                          IntPtr.Zero, IntPtr.Zero);

	               // Subtracting the bounds origin places each monitor at its offset in the
	               // bitmap, e.g. the left screen at x 0 and the primary at x 1280.
	               bool bRet = Win32.StretchBlt(hdcDest, screen.Bounds.X - bounds.X,
		                        screen.Bounds.Y - bounds.Y,
		                        screen.Bounds.Width,
		                        screen.Bounds.Height,
		                        hdcScreenSource,
		                        0,0,
		                        screen.Bounds.Width,
		                        screen.Bounds.Height,
		                        Win32.TernaryRasterOperations.SRCCOPY | Win32.TernaryRasterOperations.CAPTUREBLT);
	               if (!bRet)
	               {
	               	// Win32Exception picks up the last Win32 error, which is only logged; the loop
	               	// goes on and that area stays blank.
	               	Trace.WriteLine(new Win32Exception());
	               }

	               Win32.DeleteDC(hdcScreenSource);
	        }
			    
			gDest.ReleaseHdc(hdcDest);
			gDest.Dispose();
			
			return bmp;
		}
	}
}
