/*
 * Dialog that loads an audio file's title, first performer, album and year into text boxes when
 * constructed, and on Save copies the boxes into its public properties and writes them back
 * through TagLib. Each step opens the file afresh from _filePath. Setting DialogResult to true on
 * a successful save closes the dialog and tells the caller to reread the tags.
 */
using System;
using System.Windows;
using TagLib;

namespace MP3TagEditor
{
    public partial class EditTagWindow : Window
    {
        private string _filePath;

        public string TitleTag { get; set; }
        public string ArtistTag { get; set; }
        public string AlbumTag { get; set; }
        public uint? YearTag { get; set; }

        public EditTagWindow(string filePath)
        {
            InitializeComponent();
            _filePath = filePath;
            LoadTags();
        }

        private void LoadTags()
        {
            try
            {
                using (var tagFile = TagLib.File.Create(_filePath))
                {
                    TitleTextBox.Text = tagFile.Tag.Title;
                    ArtistTextBox.Text = tagFile.Tag.FirstPerformer;
                    AlbumTextBox.Text = tagFile.Tag.Album;
                    // Year is a uint where 0 means no year, so an untagged file shows "0" here.
                    YearTextBox.Text = tagFile.Tag.Year.ToString();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error loading tags: {ex.Message}");
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            TitleTag = TitleTextBox.Text;
            ArtistTag = ArtistTextBox.Text;
            AlbumTag = AlbumTextBox.Text;
            // Empty or non-numeric text leaves YearTag unchanged, which is null unless an earlier
            // Save set it, and SaveTags then writes null as 0.
            if (uint.TryParse(YearTextBox.Text, out var year))
            {
                YearTag = year;
            }

            SaveTags();
        }

        private void SaveTags()
        {
            try
            {
                using (var tagFile = TagLib.File.Create(_filePath))
                {
                    tagFile.Tag.Title = TitleTag;
                    // This replaces the whole performer list with one entry, so any further
                    // performers in the file are dropped.
                    tagFile.Tag.Performers = new[] { ArtistTag };
                    tagFile.Tag.Album = AlbumTag;
                    tagFile.Tag.Year = YearTag ?? 0;
                    tagFile.Save();
                }

                MessageBox.Show("Tags saved successfully!");
                // This is reached only when nothing threw, so on an error the dialog stays open
                // with DialogResult unset.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error saving tags: {ex.Message}");
            }
        }
    }
}
