/*
 * Stand-in for gdi32.dll under Mono on X11 (not used on Windows): CreateDC, StretchBlt and DeleteDC,
 * as ScreenCapture calls them. A screen DC is the X display, read from its root window at origin 0,0.
 * A destination DC is what Mono's Graphics.GetHdc() hands out: libgdiplus's GpGraphics, which is
 * busy until GdipReleaseDC and is taken back with GdipGetDC before returning.
 */
#include <stdlib.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

#define PixelFormat32bppARGB 0x0026200A

int GdipGetDC(void *graphics, void **hdc);
int GdipReleaseDC(void *graphics, void *hdc);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
int GdipDrawImageRectI(void *graphics, void *image, int x, int y, int width, int height);
int GdipDisposeImage(void *image);

void *CreateDC(void *driver, const char *device, void *output, void *initData)
{
	return XOpenDisplay(NULL);
}

int DeleteDC(void *hdc)
{
	if(hdc) XCloseDisplay(hdc);
	return hdc != NULL;
}

int StretchBlt(void *hdcDest, int xDest, int yDest, int wDest, int hDest,
	void *hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, unsigned int rop)
{
	Display *display = hdcSrc;
	if(!display || !hdcDest || wSrc <= 0 || hSrc <= 0) return 0;

	// XGetImage past the screen's edge is an X error that ends the program: only the part on
	// screen is read, the rest stays black.
	int screen = DefaultScreen(display);
	int x0 = xSrc < 0 ? 0 : xSrc, y0 = ySrc < 0 ? 0 : ySrc;
	int x1 = xSrc + wSrc, y1 = ySrc + hSrc;
	if(x1 > DisplayWidth(display, screen)) x1 = DisplayWidth(display, screen);
	if(y1 > DisplayHeight(display, screen)) y1 = DisplayHeight(display, screen);

	unsigned int *pixels = malloc((size_t)wSrc * hSrc * 4);
	for(int i = 0; i < wSrc * hSrc; i++) pixels[i] = 0xFF000000;
	if(x0 < x1 && y0 < y1) {
		XImage *image = XGetImage(display, RootWindow(display, screen), x0, y0, x1 - x0, y1 - y0, AllPlanes, ZPixmap);
		if(!image) {
			free(pixels);
			return 0;
		}
		// XGetPixel gives 0x00RRGGBB on a 24-bit display; the alpha byte makes it opaque.
		for(int y = y0; y < y1; y++)
			for(int x = x0; x < x1; x++)
				pixels[(y - ySrc) * wSrc + x - xSrc] = 0xFF000000 | XGetPixel(image, x - x0, y - y0);
		XDestroyImage(image);
	}

	int ok = 0;
	void *bitmap = NULL, *hdc = hdcDest;
	if(GdipReleaseDC(hdcDest, hdc) == 0) {
		ok = GdipCreateBitmapFromScan0(wSrc, hSrc, wSrc * 4, PixelFormat32bppARGB, (unsigned char *)pixels, &bitmap) == 0
			&& GdipDrawImageRectI(hdcDest, bitmap, xDest, yDest, wDest, hDest) == 0;
		if(bitmap) GdipDisposeImage(bitmap);
		GdipGetDC(hdcDest, &hdc);
	}
	free(pixels);
	return ok;
}
