using System;
using System.Drawing;
using System.Windows.Forms;
using DirectShow;

namespace MediaPlayer
{
	/// <summary>
	/// The player window: the option selector covers the locked panel until a source plays.
	/// </summary>
	public partial class DShowMediaPlayer : Form
	{
		private OptionSelector optionSelector;
		private FilterGraph graph;
		
		public DShowMediaPlayer()
		{
			InitializeComponent();
			graph = new FilterGraph(mediaPlayer1);
			panel1.Lock();
			optionSelector = new OptionSelector(this);
			optionSelector.Dock = DockStyle.Fill;
			Controls.Add(optionSelector);
			optionSelector.BringToFront();
		}
		
		public void OpenFile()
		{
			using (OpenFileDialog dialog = new OpenFileDialog()) {
				if (dialog.ShowDialog(this) == DialogResult.OK)
					PlayFile(dialog.FileName);
			}
		}
		
		public void PlayFile(string fileName)
		{
			Play(() => graph.RenderFile(fileName));
		}
		
		/// <summary>
		/// Asks for an address; an empty answer or Cancel does nothing.
		/// </summary>
		public void OpenURL()
		{
			using (Form prompt = new Form()) {
				TextBox address = new TextBox();
				address.SetBounds(10, 10, 380, 20);
				Button ok = new Button();
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(230, 40, 75, 23);
				Button cancel = new Button();
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(315, 40, 75, 23);
				prompt.Text = "Open URL";
				prompt.ClientSize = new Size(400, 75);
				prompt.FormBorderStyle = FormBorderStyle.FixedDialog;
				prompt.StartPosition = FormStartPosition.CenterParent;
				prompt.Controls.AddRange(new Control[] { address, ok, cancel });
				prompt.AcceptButton = ok;
				prompt.CancelButton = cancel;
				if (prompt.ShowDialog(this) == DialogResult.OK && address.Text.Length > 0)
					PlayURL(address.Text);
			}
		}
		
		public void PlayURL(string url)
		{
			Play(() => graph.RenderURL(url));
		}
		
		public void PlayDVD()
		{
			Play(() => graph.RenderDevice(FilterGraph.GetDevices(DeviceCategory.DvdDrive)[0]));
		}
		
		public void OpenCaptureDevice()
		{
			Play(() => graph.RenderDevice(FilterGraph.GetDevices(DeviceCategory.VideoCapture)[0]));
		}
		
		public void PlayTVTuner()
		{
			Play(() => graph.RenderDevice(FilterGraph.GetDevices(DeviceCategory.TVTuner)[0]));
		}
		
		/// <summary>
		/// Once the source renders, the selector goes and the panel unlocks; a render error leaves
		/// the selector up and is shown as a message.
		/// </summary>
		private void Play(Action render)
		{
			try {
				render();
			} catch (RenderException ex) {
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			optionSelector.Hide();
			panel1.Unlock();
			panel1.Invalidate(true);
			graph.Run();
		}
	}
}
