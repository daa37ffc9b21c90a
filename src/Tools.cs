/*
 * Redraws a bitmap at w by h into a new 32-bit ARGB bitmap using high-quality interpolation; the
 * source is not disposed, and the caller owns the result.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace PixelPicker
{
	public class Tools
	{
		public Tools()
		{
		}
		
		public static Bitmap ResizeImage(Bitmap bmp, int w, int h)
		{
		  // resize the bitmap
		  Bitmap temp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
		  Graphics g = Graphics.FromImage(temp);

		  g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
		  
		  g.DrawImage(bmp, 0, 0, w, h);

		  // free up resources
		  g.Dispose();

		  // return the image
		  return temp;
		}
	}
}
