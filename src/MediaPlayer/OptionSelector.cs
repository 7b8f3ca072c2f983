/*
 * Five buttons each call one DShowMediaPlayer method to open a file, a URL, a DVD, a capture
 * device or a TV tuner. Behind them the control paints a dimmed snapshot of the parent window. The
 * snapshot is rebuilt whenever the parent changes or the control resizes, and the paint handler
 * only draws that cached bitmap. The bitmap and its Graphics are disposed in Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MediaPlayer
{
	public partial class OptionSelector : UserControl
	{
		private DShowMediaPlayer form;
		
		
		/// <summary>
		/// Holds the dimmed snapshot; bitmapG draws into it, and the two are always replaced
		/// together.
		/// </summary>
		private Bitmap bitmap;
		private Graphics bitmapG;
		
        public OptionSelector(DShowMediaPlayer form)
        {
            this.form = form;
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            this.BackgroundImageLayout = ImageLayout.Stretch;
        }
		private void button1_Click(object sender, EventArgs e)
		{
			form.OpenFile();			
		}

		private void button2_Click(object sender, EventArgs e)
		{
			form.PlayDVD();
		}

		private void button3_Click(object sender, EventArgs e)
		{
			form.OpenCaptureDevice();
		}

		private void button4_Click(object sender, EventArgs e)
		{
			// Skips the call when no form was given.
			if (form != null)
				form.PlayTVTuner();
		}
		private void OptionSelector_Paint(object sender, PaintEventArgs e)
		{
			// Nothing is drawn until a parent has been set, because bitmap stays null until then.
			if(bitmap!=null)
			e.Graphics.DrawImage(bitmap, ClientRectangle);
		}

		private void OptionSelector_ParentChanged(object sender, EventArgs e)
		{
			if (Parent != null) {
				
				// Disposes the old pair before replacing it, so repeated rebuilds don't pile up
				// GDI objects.
				if (bitmap != null) {
					bitmapG.Dispose();
					bitmap.Dispose();
				}
				
				bitmap = new Bitmap(Width, Height);
				bitmapG = Graphics.FromImage(bitmap);
				// The parent must contain panel1 holding mediaPlayer1 and groupBox1. The player is
				// drawn at x 0 and the group box just to its right: a 600-wide player puts the
				// group box at x 600. Both are drawn at full parent height.
				Parent.Controls["panel1"].Controls["mediaPlayer1"].DrawToBitmap(bitmap, new Rectangle(0, 0, Parent.Controls["panel1"].Controls["mediaPlayer1"].Width, Parent.Height));
				Parent.Controls["panel1"].Controls["groupBox1"].DrawToBitmap(bitmap, new Rectangle(Parent.Controls["panel1"].Controls["mediaPlayer1"].Size.Width, 0, Parent.Controls["panel1"].Controls["groupBox1"].Width, Parent.Height));
				
				// Alpha 128 of 255 lays ForeColor over the snapshot at about half strength,
				// dimming it behind the buttons.
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(128, ForeColor)))
					bitmapG.FillRectangle(brush, Parent.ClientRectangle);
			}
		}

		private void OptionSelector_Resize(object sender, EventArgs e)
		{
			// Repeats the parent-change rebuild so the snapshot matches the new size.
			if (Parent != null) {
				
				if (bitmap != null) {
					bitmapG.Dispose();
					bitmap.Dispose();
				}
				
				bitmap = new Bitmap(Width, Height);
				bitmapG = Graphics.FromImage(bitmap);
				Parent.Controls["panel1"].Controls["mediaPlayer1"].DrawToBitmap(bitmap, new Rectangle(0, 0, Parent.Controls["panel1"].Controls["mediaPlayer1"].Width, Parent.Height));
				Parent.Controls["panel1"].Controls["groupBox1"].DrawToBitmap(bitmap, new Rectangle(Parent.Controls["panel1"].Controls["mediaPlayer1"].Size.Width, 0, Parent.Controls["panel1"].Controls["groupBox1"].Width, Parent.Height));
				
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(128, ForeColor)))
					bitmapG.FillRectangle(brush, Parent.ClientRectangle);
			}
		}

		private void OptionSelector_Move(object sender, EventArgs e)
		{
			
		}

		private void button5_Click(object sender, EventArgs e)
		{
			form.OpenURL();
		}
	}
}
