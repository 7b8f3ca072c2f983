using System;
using System.Windows.Controls;

namespace MP3TagEditor
{
    public partial class NowPlayingControl : UserControl
    {
        public NowPlayingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the title, every performer, the album and the year, substituting "Unknown …" text
        /// for missing values. A year of 0 counts as unknown.
        /// </summary>
        public void UpdateNowPlayingInfo(TagLib.File tagFile)
        {
            SetTitle(tagFile.Tag.Title ?? "Unknown Title");
            // Performers are joined with commas, so ["A", "B"] gives "A, B". The edit dialog
            // writes back only one performer.
            SetArtist(tagFile.Tag.Performers.Length > 0 ? string.Join(", ", tagFile.Tag.Performers) : "Unknown Artist");
            SetAlbum(tagFile.Tag.Album ?? "Unknown Album");
            SetYear(tagFile.Tag.Year > 0 ? tagFile.Tag.Year.ToString() : "Unknown Year");
        }

        public void SetTitle(string title)
        {
            TitleRun.Text = title;
        }

        public void SetArtist(string artist)
        {
            ArtistRun.Text = artist;
        }

        public void SetAlbum(string album)
        {
            AlbumRun.Text = album ?? "Unknown";
        }

        public void SetYear(string year)
        {
            YearRun.Text = year ?? "Unknown";
        }

        public void UpdateCountdownTimer(TimeSpan naturalDuration, TimeSpan currentPosition)
        {
            // Remaining time is the duration minus the position, so 3:30 − 1:10 shows 2:20, in the
            // same minutes-only format.
            CountdownTimerText.Text = (naturalDuration - currentPosition).ToString(@"m\:ss");
        }
    }
}
