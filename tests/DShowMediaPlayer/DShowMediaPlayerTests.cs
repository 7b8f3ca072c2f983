/*
 * Drives the DShowMediaPlayer form and its LockablePanel through WinForms, reaching both through
 * the DShow alias: controls are looked up by name, buttons clicked, files played, and the output
 * is checked through control text, visibility and pixels rendered with DrawToBitmap.
 */
extern alias DShow;

using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Player = DShow::MediaPlayer.DShowMediaPlayer;

namespace Tests.DShowMediaPlayer
{
    public class DShowMediaPlayerTests
    {
        /// <summary>
        /// Controls["name"] searches only direct children and returns null for an unknown name, so
        /// renaming a control makes these helpers throw NullReferenceException.
        /// </summary>
        private static Control Video(Player form) => form.Controls["panel1"].Controls["mediaPlayer1"];

        private static Control Selector(Player form) => form.Controls["OptionSelector"];

        [Theory]
        [InlineData("button2", "Device DVD drive - Running")]
        [InlineData("button3", "Device Video capture device - Running")]
        [InlineData("button4", "Device TV tuner - Running")]
        public void DeviceButtonsPlayTheirDevice(string button, string shown)
        {
            using (var form = new Player())
            {
                // Showing the form matters because PerformClick raises Click only on a selectable,
                // visible button, and Visible reads false for any control of a hidden form.
                form.Show();
                ((Button)Selector(form).Controls[button]).PerformClick();
                Assert.Equal(shown, Video(form).Text);
                Assert.False(Selector(form).Visible);
            }
        }

        [Fact]
        public void FilePlays()
        {
            string file = Path.GetTempFileName();
            using (var form = new Player())
            {
                // GetTempFileName creates an empty file, which is why the expected text reads "(0
                // bytes)"; the form is never shown here.
                form.PlayFile(file);
                Assert.Equal("File " + file + " (0 bytes) - Running", Video(form).Text);
            }
            File.Delete(file);
        }

        [Fact]
        public void MissingFileIsReportedAndSelectorStays()
        {
            using (var form = new Player())
            {
                form.Show();
                string caption = null;
                // A failed PlayFile opens a modal form that blocks the call; this timer ticks
                // inside that form's message loop, records the caption of whichever other form is
                // open, and closes it so PlayFile can return.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open != form)
                        {
                            caption = open.Text;
                            open.Close();
                            timer.Stop();
                            return;
                        }
                    }
                };
                timer.Start();
                form.PlayFile(Path.Combine(Path.GetTempPath(), "missing.avi"));
                timer.Dispose();
                Assert.Equal(form.Text, caption);
                Assert.True(Selector(form).Visible);
                // Empty text on the video control means no source was started.
                Assert.Equal("", Video(form).Text);
            }
        }

        [Fact]
        public void SelectorShowsTheDimmedSnapshot()
        {
            using (var form = new Player())
            {
                Control side = form.Controls["panel1"].Controls["groupBox1"];
                var shot = new Bitmap(form.ClientSize.Width, form.ClientSize.Height);
                Selector(form).DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
                // The sample sits under the side group box, 20 pixels above the bottom; with a
                // back colour red of 200 the pixel's red must fall in 92..108, about half
                // brightness.
                Color pixel = shot.GetPixel(side.Left + side.Width / 2, form.ClientSize.Height - 20);
                Assert.InRange(pixel.R, side.BackColor.R / 2 - 8, side.BackColor.R / 2 + 8);
            }
        }

        [Fact]
        public void LockedPanelPaintsOnlyItsBackColour()
        {
            var background = new Bitmap(100, 100);
            using (var g = Graphics.FromImage(background))
                g.Clear(Color.Blue);
            var panel = new DShow::MediaPlayer.LockablePanel { BackColor = Color.Red, BackgroundImage = background, Size = new Size(100, 100) };
            panel.Paint += (s, e) => e.Graphics.FillRectangle(Brushes.Lime, 0, 0, 10, 10);
            var shot = new Bitmap(100, 100);

            // While locked, both the Lime square drawn by the Paint handler at (5,5) and the blue
            // background image at (50,50) must be covered by the red back colour.
            panel.Lock();
            panel.DrawToBitmap(shot, new Rectangle(0, 0, 100, 100));
            Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(5, 5).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(50, 50).ToArgb());

            panel.Unlock();
            panel.DrawToBitmap(shot, new Rectangle(0, 0, 100, 100));
            Assert.Equal(Color.Lime.ToArgb(), shot.GetPixel(5, 5).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(50, 50).ToArgb());
        }
    }
}
