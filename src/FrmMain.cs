/*
 * Samples the 11x11 block of screen pixels around the pointer on each timer tick, shows it ten
 * times larger in the zoom panel, and shows the centre pixel's colour as a swatch, as "R G B" text
 * and as a hex code. timer_Tick stores each grab in the shared capture field and forces a repaint.
 * pnlZoom_Paint draws that bitmap, updates the colour display and then disposes the bitmap.
 * Unchecking the checkbox stops the timer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace PixelPicker
{
	public class FrmMain : Form
	{
		const string helpMessage = "Pixel Picker Usage\r\n\r\nWith the main window focused (click on the window\'s title) move your pointer" + 
			" to the desired place, then hit the SPACE BAR to lock the picked color.\r\nThe zoom panel will help you select pixels with" + 
			" more accuracy.\r\nA new hit on the SPACE BAR restarts the color capture.";
		
		System.ComponentModel.IContainer components;
		Label lblRGBLabel;
		Label lblHTMLLabel;
		Label lblRGB;
		Label lblHTML;
		System.Windows.Forms.Timer timer;
		FlickerFreePanel pnlZoom;
		FlickerFreePanel pnlColor;
		CheckBox chkActive;
		LinkLabel lnkHelp;
		
		Bitmap capture;
		/// <summary>
		/// Cell (x, y) of the zoom grid is a 10x10 square at (x*10, y*10), so capture pixel (5,5)
		/// fills 50..59 on both axes.
		/// </summary>
		Rectangle[,] rectangles;
		Rectangle center;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
			this.lblRGBLabel = new System.Windows.Forms.Label();
			this.lblHTMLLabel = new System.Windows.Forms.Label();
			this.lblRGB = new System.Windows.Forms.Label();
			this.lblHTML = new System.Windows.Forms.Label();
			this.timer = new System.Windows.Forms.Timer(components);
			this.chkActive = new System.Windows.Forms.CheckBox();
			this.pnlColor = new FlickerFreePanel();
			this.pnlZoom = new FlickerFreePanel();
			this.lnkHelp = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// lblRGBLabel
			// 
			this.lblRGBLabel.AutoSize = true;
			this.lblRGBLabel.Location = new System.Drawing.Point(12, 134);
			this.lblRGBLabel.Name = "lblRGBLabel";
			this.lblRGBLabel.Size = new System.Drawing.Size(30, 13);
			this.lblRGBLabel.TabIndex = 2;
			this.lblRGBLabel.Text = "RGB";
			// 
			// lblHTMLLabel
			// 
			this.lblHTMLLabel.AutoSize = true;
			this.lblHTMLLabel.Location = new System.Drawing.Point(12, 156);
			this.lblHTMLLabel.Name = "lblHTMLLabel";
			this.lblHTMLLabel.Size = new System.Drawing.Size(37, 13);
			this.lblHTMLLabel.TabIndex = 3;
			this.lblHTMLLabel.Text = "HTML";
			// 
			// lblRGB
			// 
			this.lblRGB.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblRGB.Location = new System.Drawing.Point(127, 131);
			this.lblRGB.Name = "lblRGB";
			this.lblRGB.Size = new System.Drawing.Size(111, 18);
			this.lblRGB.TabIndex = 5;
			this.lblRGB.Text = "0 0 0";
			this.lblRGB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblHTML
			// 
			this.lblHTML.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblHTML.Location = new System.Drawing.Point(127, 153);
			this.lblHTML.Name = "lblHTML";
			this.lblHTML.Size = new System.Drawing.Size(111, 18);
			this.lblHTML.TabIndex = 6;
			this.lblHTML.Text = "#000000";
			this.lblHTML.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// timer
			// 
			this.timer.Interval = 50;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// chkActive
			// 
			this.chkActive.AutoSize = true;
			this.chkActive.Checked = true;
			this.chkActive.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkActive.Location = new System.Drawing.Point(12, 180);
			this.chkActive.Name = "chkActive";
			this.chkActive.Size = new System.Drawing.Size(102, 17);
			this.chkActive.TabIndex = 0;
			this.chkActive.Text = "Sampling Active";
			this.chkActive.UseVisualStyleBackColor = true;
			this.chkActive.CheckedChanged += new System.EventHandler(this.chkActive_CheckedChanged);
			// 
			// pnlColor
			// 
			this.pnlColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlColor.Location = new System.Drawing.Point(127, 12);
			this.pnlColor.Name = "pnlColor";
			this.pnlColor.Size = new System.Drawing.Size(111, 111);
			this.pnlColor.TabIndex = 1;
			// 
			// pnlZoom
			// 
			this.pnlZoom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlZoom.Location = new System.Drawing.Point(12, 12);
			this.pnlZoom.Name = "pnlZoom";
			this.pnlZoom.Size = new System.Drawing.Size(111, 111);
			this.pnlZoom.TabIndex = 0;
			// 
			// lnkHelp
			// 
			this.lnkHelp.AutoSize = true;
			this.lnkHelp.Location = new System.Drawing.Point(209, 181);
			this.lnkHelp.Name = "lnkHelp";
			this.lnkHelp.Size = new System.Drawing.Size(29, 13);
			this.lnkHelp.TabIndex = 7;
			this.lnkHelp.TabStop = true;
			this.lnkHelp.Text = "Help";
			this.lnkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHelp_LinkClicked);
			// 
			// FrmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(250, 209);
			this.Controls.Add(this.lnkHelp);
			this.Controls.Add(this.chkActive);
			this.Controls.Add(this.lblHTML);
			this.Controls.Add(this.lblRGB);
			this.Controls.Add(this.lblHTMLLabel);
			this.Controls.Add(this.lblRGBLabel);
			this.Controls.Add(this.pnlColor);
			this.Controls.Add(this.pnlZoom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FrmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Pixel Picker";
			this.Load += new System.EventHandler(this.FrmMain_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		public FrmMain()
		{
			InitializeComponent();
			this.DoubleBuffered = true;
			this.TopMost = true;
			this.SizeChanged += new System.EventHandler(FrmMain_SizeChanged);
			pnlZoom.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlZoom_Paint);
			rectangles = new Rectangle[11, 11];
			for(int x=0; x<11; x++)
				for(int y=0; y<11; y++)
					rectangles[x, y] = new Rectangle(x*10,y*10,10,10);
			// Width 9 because DrawRectangle covers width+1 pixels, so the outline spans 50..59,
			// exactly around cell (5,5).
			center = new Rectangle(50,50,9,9);
			timer.Start();
		}

		void FrmMain_SizeChanged(object sender, EventArgs e)
		{
			if(this.WindowState == FormWindowState.Minimized) {
				// Shows the current values in the taskbar title while minimized.
				this.Text = lblRGB.Text + " - " + lblHTML.Text;
			} else 
				this.Text = "Pixel Picker";
		}
 
		void pnlZoom_Paint(object sender, PaintEventArgs e)
		{
			// Null means no fresh capture since the last paint, so nothing is drawn.
			if(capture==null) return;
			Graphics graph = e.Graphics;
			
			// The capture is 11x11 from timer_Tick, which matches the bounds of rectangles.
			for(int x=0; x<capture.Width; x++)
				for(int y=0; y<capture.Height; y++)
					using(SolidBrush brush = new SolidBrush(capture.GetPixel(x,y)))
						graph.FillRectangle(brush, rectangles[x,y]);
			graph.DrawRectangle(Pens.Black, center);
			
			// Pixel (5,5) is the one under the pointer, because the grab starts 5 pixels up and
			// left of it.
			showColor(capture.GetPixel(5, 5));
			
			capture.Dispose(); 
			capture = null; //Prevents wasting CPU time between control updates
		}
		
		void timer_Tick(object sender, EventArgs e)
		{
			Point mousePos = Control.MousePosition;
			// A pointer at (100,200) grabs x 95..105 and y 195..205.
			Bitmap b = ScreenCapture.CaptureRectangle(new Rectangle(new Point(mousePos.X-5, mousePos.Y-5), new Size(11, 11)));
			// While minimized, Refresh does not paint, so a capture left unpainted is freed here.
			if(capture != null) capture.Dispose();
			capture = b;
			pnlZoom.Refresh(); //triggers redraw
		}
		
		void FrmMain_Load(object sender, EventArgs e)
		{
			this.showColor(Color.Orange);
		}
		
		void showColor(Color color)
		{
			pnlColor.BackColor = color;
			lblRGB.Text = color.R + " " + color.G + " " + color.B;

			lblHTML.Text = String.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
		}
		
		void chkActive_CheckedChanged(object sender, EventArgs e)
		{
			// Stopping the timer leaves the last colour on display.
			if(chkActive.Checked) timer.Start();
			else timer.Stop();
		}
		
		void lnkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MessageBox.Show(helpMessage, "Help", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			this.chkActive.Focus();
		}
	}
}
