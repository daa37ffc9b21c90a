/*
 * A panel that paints through an off-screen buffer, so redrawing doesn't flicker.
 */
using System.Windows.Forms;

namespace PixelPicker
{
	public class FlickerFreePanel : Panel
	{
		public FlickerFreePanel()
		{
			this.DoubleBuffered = true;
		}
	}
}
