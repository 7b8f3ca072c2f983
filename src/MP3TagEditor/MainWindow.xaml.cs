/*
 * Main window that opens an MP3 with the Open command, reads its tags with TagLib for the
 * NowPlaying control, and loads it into one shared MediaPlayer that the Play, Pause and Stop
 * commands drive. A one-second DispatcherTimer polls the player to move the slider and update the
 * time texts. Editing closes the player and then shows the tag dialog. Afterwards it reopens the
 * file, and it rereads the tags only when the dialog reports a save.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Input;
using TagLib;

namespace MP3TagEditor
{
    public partial class MainWindow : Window
    {
        private readonly System.Windows.Media.MediaPlayer _mediaPlayer = new System.Windows.Media.MediaPlayer();
        /// <summary>
        /// Holds the open file's tags, and its Name is the path used for reopening; it stays null
        /// until a file opens, which EditTags_Click checks.
        /// </summary>
        private TagLib.File _tagFile;

        public MainWindow()
        {
            InitializeComponent();

            // Setup commands
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, OpenFile));
            CommandBindings.Add(new CommandBinding(MediaCommands.Play, PlayFile));
            CommandBindings.Add(new CommandBinding(MediaCommands.Pause, PauseFile));
            CommandBindings.Add(new CommandBinding(MediaCommands.Stop, StopFile));

            // Setup timer to update slider and time
            var timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += Timer_Tick;
            // The timer runs for the window's whole lifetime, whether or not anything is loaded.
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // NaturalDuration has no TimeSpan until opened media reports its length, so ticks
            // before then change nothing.
            if (_mediaPlayer.NaturalDuration.HasTimeSpan)
            {
                SongSlider.Maximum = _mediaPlayer.NaturalDuration.TimeSpan.TotalSeconds;
                SongSlider.Value = _mediaPlayer.Position.TotalSeconds;

                // Update the current time and total time text
                CurrentTimeText.Text = _mediaPlayer.Position.ToString(@"m\:ss");
                // The "m" format gives only the minutes component, so a 1:05:30 track shows as
                // 5:30.
                TotalTimeText.Text = _mediaPlayer.NaturalDuration.TimeSpan.ToString(@"m\:ss");

                // Update the countdown timer
                NowPlaying.UpdateCountdownTimer(_mediaPlayer.NaturalDuration.TimeSpan, _mediaPlayer.Position);
            }
        }

        private void OpenFile(object sender, ExecutedRoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "MP3 files (*.mp3)|*.mp3"
            };

            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    // If TagLib throws here, both _tagFile and the player keep the previous file.
                    _tagFile = TagLib.File.Create(openFileDialog.FileName);
                    UpdateNowPlayingInfo();

                    // Load the music for playback
                    _mediaPlayer.Open(new Uri(openFileDialog.FileName));
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"An error occurred: {ex.Message}");
                }
            }
        }

        private void PlayFile(object sender, ExecutedRoutedEventArgs e)
        {
            _mediaPlayer.Play();
        }

        private void PauseFile(object sender, ExecutedRoutedEventArgs e)
        {
            _mediaPlayer.Pause();
        }

        private void StopFile(object sender, ExecutedRoutedEventArgs e)
        {
            _mediaPlayer.Stop();
            SongSlider.Value = 0;
            CurrentTimeText.Text = "0:00";
            // The duration is still known after Stop, so the total stays visible, and "0:00"
            // covers the case with nothing loaded.
            TotalTimeText.Text = _mediaPlayer.NaturalDuration.HasTimeSpan ? _mediaPlayer.NaturalDuration.TimeSpan.ToString(@"m\:ss") : "0:00";
        }

        private void EditTags_Click(object sender, RoutedEventArgs e)
        {
            if (_tagFile == null)
            {
                MessageBox.Show("Please open a file first.");
                return;
            }

            // The player releases the file before the dialog writes to the same path, and the file
            // is reopened below whatever the dialog's result.
            _mediaPlayer.Close();

            var editTagWindow = new EditTagWindow(_tagFile.Name);
            var result = editTagWindow.ShowDialog();

            _mediaPlayer.Open(new Uri(_tagFile.Name));

            if (result == true)
            {
                // The old _tagFile still holds the pre-edit values, so the file is read again to
                // pick up the saved tags.
                _tagFile = TagLib.File.Create(_tagFile.Name);
                UpdateNowPlayingInfo();
            }
        }

        private void UpdateNowPlayingInfo()
        {
            NowPlaying.UpdateNowPlayingInfo(_tagFile);
        }
    }
}
