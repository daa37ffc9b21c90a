/*
 * Declares the GDI calls and raster-operation flags used to copy screen pixels from one device
 * context into another.
 */
using System;
using System.Runtime.InteropServices;

namespace PixelPicker
{
	public class Win32
	{
		[Flags]
		public enum TernaryRasterOperations : uint
		{
			/// <summary>
			/// SRCCOPY copies source pixels unchanged; as a Flags enum it can be OR'd with
			/// CAPTUREBLT so that layered windows are copied too.
			/// </summary>
			SRCCOPY = 0x00CC0020,
			CAPTUREBLT = 0x40000000
		}

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(IntPtr lpszDriver, string lpszDevice, IntPtr lpszOutput, IntPtr lpInitData);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern bool StretchBlt(IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest, int nHeightDest,
			IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc, TernaryRasterOperations dwRop);

		/// <summary>
		/// Every DC from CreateDC must be released here.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
	}
}
