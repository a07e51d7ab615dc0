/*
 * Lists the stored voice records in a grid built in code, one row per record with a delete button,
 * the name, the date and a play button. The list comes from the app's isolated storage settings.
 * Each button carries its record's number in its Name, which the click handlers cut out again.
 * Play opens the PlayRecord page for that number. Delete asks for confirmation, rewrites the
 * settings entry and rebuilds the grid. Arriving on the page clears playback keys left in the
 * phone's transient state.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Audio;
using WP7_VoiceRecorder.classes;
using WP7_VoiceRecorder.resources;

namespace WP7_VoiceRecorder
{
    public partial class RecordList : PhoneApplicationPage
    {
        private Constants.StateOfRecord _stateOfRecord;
        private bool _recordPlaying;
        private SoundEffect _sound;
        private IsolatedStorageSettings _settings = IsolatedStorageSettings.ApplicationSettings;
        private Microphone _microphone = Microphone.Default;
        /// <summary>
        /// Starts empty and stays so when nothing is stored. Once loaded, it is the list object
        /// held in the settings, so removing from it changes the stored list too.
        /// </summary>
        private List<Records> _records = new List<Records>();

        public RecordList()
        {
            InitializeComponent();
            LoadRecords();
        }

        private void LoadRecords()
        {
            // A key that is present but holds null counts as no records and keeps the current
            // list.
            if (_settings.Contains(Constants.KeyStorageRecords) && _settings[Constants.KeyStorageRecords] != null)
            {
                _records = (List<Records>)_settings[Constants.KeyStorageRecords];
            }

            int count = _records.Count;
            // Each row is given 80 pixels of grid height but capped at 75, so three records give a
            // 240-pixel grid.
            GridRecords.Height = count * 80;
            // Clearing comes first because the delete handler calls this method again; without it,
            // old rows, columns and buttons would pile up.
            GridRecords.Children.Clear();
            GridRecords.ColumnDefinitions.Clear();
            GridRecords.RowDefinitions.Clear();

            for (int i = 0; i < count; i++)
            {
                RowDefinition row = new RowDefinition();
                row.MaxHeight = 75;
                GridRecords.RowDefinitions.Add(row);
            }

            // Four columns, indexes 0 to 3: delete button, name, date, play button.
            for (int i = 0; i <= 3; i++)
            {
                GridRecords.ColumnDefinitions.Add(new ColumnDefinition());
            }

            for (int i = 0; i < count; i++)
            {
                TextBlock nameText = new TextBlock();
                nameText.Text = _records[i].Name;
                nameText.TextWrapping = TextWrapping.Wrap;
                SolidColorBrush whiteBrush = new SolidColorBrush(Colors.White);
                SolidColorBrush blackBrush = new SolidColorBrush(Colors.Black);
                nameText.Foreground = whiteBrush;
                GridRecords.Background = blackBrush;
                nameText.SetValue(Grid.ColumnProperty, 1);
                nameText.SetValue(Grid.RowProperty, i);
                nameText.VerticalAlignment = VerticalAlignment.Center;
                nameText.HorizontalAlignment = HorizontalAlignment.Left;
                GridRecords.Children.Add(nameText);

                TextBlock dateText = new TextBlock
                {
                    Text = string.Format("{0:yyyy-MM-dd}", _records[i].Date),
                    Foreground = whiteBrush
                };
                dateText.SetValue(Grid.ColumnProperty, 2);
                dateText.SetValue(Grid.RowProperty, i);
                dateText.VerticalAlignment = VerticalAlignment.Center;
                dateText.HorizontalAlignment = HorizontalAlignment.Left;
                GridRecords.Children.Add(dateText);

                Button playButton = new Button();
                Image playImage = new Image();
                playImage.Source = new BitmapImage(new Uri("images\\media_play_green.png", UriKind.Relative));
                // The name carries the record number after a four-letter prefix, so record 12
                // gives play12, from which ButtonPlay_Click recovers 12.
                playButton.Name = "play" + _records[i].Number.ToString();
                playButton.BorderBrush = whiteBrush;
                playButton.Content = playImage;
                playButton.SetValue(Grid.ColumnProperty, 3);
                playButton.SetValue(Grid.RowProperty, i);
                playButton.Click += ButtonPlay_Click;
                GridRecords.Children.Add(playButton);

                Button deleteButton = new Button();
                Image deleteImage = new Image();
                deleteImage.Source = new BitmapImage(new Uri("images\\media_delete2.png", UriKind.Relative));
                deleteButton.Content = deleteImage;
                deleteButton.BorderBrush = whiteBrush;
                // A six-letter prefix here; ButtonDelete_Click relies on that length.
                deleteButton.Name = "delete" + _records[i].Number.ToString();
                deleteButton.SetValue(Grid.ColumnProperty, 0);
                deleteButton.SetValue(Grid.RowProperty, i);
                deleteButton.Click += ButtonDelete_Click;
                GridRecords.Children.Add(deleteButton);
            }
        }

        private void ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            // The number goes into the query string as text, neither parsed nor checked against
            // the list.
            string number = ((Button)sender).Name.Substring(4);
            NavigationService.Navigate(new Uri("/PlayRecord.xaml?number=" + number, UriKind.Relative));
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            // Any answer but OK, including Cancel, leaves the record untouched.
            if (MessageBox.Show(AppResx.TextAreYouSureToDelete, AppResx.AppName, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            string numberText = ((Button)sender).Name.Substring(6);
            int number = 0;
            if (!int.TryParse(numberText, out number))
            {
                return;
            }

            // Takes the first record with this number; a missing record or a number of zero or
            // below deletes nothing.
            Records record = _records.Where(recs => recs.Number == number).FirstOrDefault();
            if (record != null && record.Number > 0)
            {
                // The audio file goes first, then the list entry. The settings entry is then
                // removed and added again with the same list, since Add on a key that already
                // exists throws.
                FileHandler.DeleteFile(record.StreamLocation);
                _records.Remove(record);
                if (_settings.Contains(Constants.KeyStorageRecords))
                {
                    _settings.Remove(Constants.KeyStorageRecords);
                }
                _settings.Add(Constants.KeyStorageRecords, _records);
                // Rebuilds the grid so the deleted row disappears.
                LoadRecords();
            }
        }

        private void menuItemNewRecord_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void menuItemInfo_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Info.xaml", UriKind.Relative));
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Runs on every arrival, including Back from another page, so no position, total time
            // or record number outlives a visit to the list.
            IDictionary<string, object> state = PhoneApplicationService.Current.State;
            if (state.ContainsKey(Constants.KeyPosition))
            {
                state.Remove(Constants.KeyPosition);
            }
            if (state.ContainsKey(Constants.KeyTotalTime))
            {
                state.Remove(Constants.KeyTotalTime);
            }
            if (state.ContainsKey(Constants.KeyRecordNumber))
            {
                state.Remove(Constants.KeyRecordNumber);
            }
        }
    }
}
