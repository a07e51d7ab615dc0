/*
 * Plays one saved recording on a page with a seek slider, pause, stop and resume. The "number"
 * query value selects an entry in the stored record list, and that entry's file bytes are played
 * as raw mono PCM at the microphone's sample rate through an XNA SoundEffect. A one-second
 * DispatcherTimer advances the slider and the elapsed-time label, and releasing the slider
 * rebuilds the sound from the matching byte offset. _stateOfRecord links the button handlers. When
 * the page is left, the slider position, its maximum and the record number go into the phone's
 * transient state, so OnNavigatedTo can restart from the same point.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Threading;
using WP7_VoiceRecorder.classes;
using WP7_VoiceRecorder.resources;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Marketplace;
using static WP7_VoiceRecorder.classes.Constants;

namespace WP7_VoiceRecorder
{
    public partial class PlayRecord : PhoneApplicationPage
    {
        private Microsoft.Xna.Framework.Audio.SoundEffect _sound;
        private SoundEffectInstance _soundInstance;

        /// <summary>
        /// Its SampleRate decides how the stored bytes are interpreted. Its State blocks playback
        /// while it is started.
        /// </summary>
        private Microphone _microphone = Microphone.Default;

        /// <summary>
        /// 0 when the query value is missing or not a number.
        /// </summary>
        private int _recordNumberToPlay = 0;
        /// <summary>
        /// Holds Play, Pause or Stop. Pause makes the next start resume the existing instance
        /// instead of building a new one.
        /// </summary>
        private StateOfRecord _stateOfRecord;
        private IsolatedStorageSettings _settings = IsolatedStorageSettings.ApplicationSettings;
        private List<Records> _records = new List<Records>();
        /// <summary>
        /// 0 right after playback starts, so the first tick only redraws the label; each later tick
        /// adds one second.
        /// </summary>
        private int _sliderCounter;
        private byte[] _stream;
        private byte[] _orgStream;
        DispatcherTimer _sliderTimer = new DispatcherTimer();
        /// <summary>
        /// Set when the Tick handler is attached, so it is attached only once.
        /// </summary>
        private bool _sliderStarted;
        private int _refreshTime;

        public PlayRecord()
        {
            InitializeComponent();

            // Trial mode check and message disable/enable
            textBlockTrial.Visibility = Visibility.Collapsed;
            buttonGetFullVersion.Visibility = Visibility.Collapsed;
            textBlockName.Visibility = Visibility.Visible;
            // Trial users with two or more recordings stored under "RecordTotal" see the trial
            // notice and purchase button in place of the record name. With one recording, the name
            // stays visible.
            if (App.IsTrial)
            {
                if (_settings.Contains("RecordTotal"))
                {
                    int recordTotal = int.Parse(_settings["RecordTotal"].ToString());
                    if (recordTotal >= 2)
                    {
                        textBlockTrial.Visibility = Visibility.Visible;
                        buttonGetFullVersion.Visibility = Visibility.Visible;
                        textBlockName.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            double position = 0;
            if (PhoneApplicationService.Current.State.ContainsKey(KeyPosition))
            {
                position = Double.Parse(PhoneApplicationService.Current.State[KeyPosition].ToString());
            }

            if (PhoneApplicationService.Current.State.ContainsKey(KeyRecordNumber))
            {
                _recordNumberToPlay = int.Parse(PhoneApplicationService.Current.State[KeyRecordNumber].ToString());
            }

            double totalTime = 0;
            if (PhoneApplicationService.Current.State.ContainsKey(KeyTotalTime))
            {
                // int.Parse accepts this value because the page only ever sets the slider maximum
                // to whole seconds.
                totalTime = int.Parse(PhoneApplicationService.Current.State[KeyTotalTime].ToString());
            }

            // Checking is it same record to play
            if (position > 0 && totalTime > 0)
            {
                string number = string.Empty;
                NavigationContext.QueryString.TryGetValue("number", out number);

                int recordNumber = 0;
                int.TryParse(number, out recordNumber);

                // If the query names a different record, or the saved number is 0, the requested
                // record starts from the beginning instead of being restored.
                if (_recordNumberToPlay != recordNumber || _recordNumberToPlay == 0)
                {
                    GetRecordNumberAndPlayIt();
                }
                else
                {
                    GetRecordsFromIsolatedStorage();
                    // The record must exist in the stored list, because its fields are read
                    // without a null check.
                    var record = _records.Where(recs => recs.Number == _recordNumberToPlay).FirstOrDefault();
                    string path = record.StreamLocation;
                    _stream = FileHandler.ReadByteFile(path);
                    _orgStream = _stream;
                    textBlockName.Text = AppResx.TextRecordName + record.Name;

                    // Playback restarts from the saved second. Maximum and Value are set
                    // afterwards so the slider shows the restored range and position.
                    HandleRecordAndTimer(position, totalTime);
                    TimeSlider.Maximum = totalTime;
                    TimeSlider.Value = position;

                    long deciSeconds = int.Parse(Math.Round(totalTime, 0).ToString()) * 10;
                    EndTime.Text = Functions.DisplayRecordedTime(deciSeconds);
                }

            }
            else // This is started play from start
            {
                GetRecordNumberAndPlayIt();
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Stopping here means playback never continues after the page is left; it only
            // restarts later from the saved position. Exceptions are ignored.
            if (_soundInstance != null)
            {
                try
                {
                    _soundInstance.Stop();
                    _sliderTimer.Stop();
                }
                catch (System.Exception)
                {}
            }

            // Each key is removed before Add, because Add fails on a key that is already present.
            if (PhoneApplicationService.Current.State.ContainsKey(KeyPosition))
            {
                PhoneApplicationService.Current.State.Remove(KeyPosition);
            }
            PhoneApplicationService.Current.State.Add(KeyPosition, TimeSlider.Value);

            if (PhoneApplicationService.Current.State.ContainsKey(KeyTotalTime))
            {
                PhoneApplicationService.Current.State.Remove(KeyTotalTime);
            }
            PhoneApplicationService.Current.State.Add(KeyTotalTime, TimeSlider.Maximum);

            if (PhoneApplicationService.Current.State.ContainsKey(KeyRecordNumber))
            {
                PhoneApplicationService.Current.State.Remove(KeyRecordNumber);
            }
            PhoneApplicationService.Current.State.Add(KeyRecordNumber, _recordNumberToPlay);

            base.OnNavigatedFrom(e);
        }

        private void StartPlayingRecord(int number)
        {
            // The record list and the file are read again on every call, including a resume.
            GetRecordsFromIsolatedStorage();
            var record = _records.Where(recs => recs.Number == number).FirstOrDefault();
            textBlockName.Text = AppResx.TextRecordName + record.Name;
            string path = record.StreamLocation;
            _stream = FileHandler.ReadByteFile(path);
            _orgStream = _stream;

            // Nothing happens while the microphone is started, or when the file is missing or
            // empty.
            if (_microphone.State == MicrophoneState.Stopped && _stream != null && _stream.Length > 0)
            {
                if (_stateOfRecord == StateOfRecord.Pause)
                {
                    _soundInstance.Resume();
                    _sliderTimer.Start();
                }
                else
                {
                    // A sound still playing is stopped and released before it is replaced.
                    if (_soundInstance != null)
                    {
                        _soundInstance.Stop();
                        _soundInstance.Dispose();
                        _sound.Dispose();
                    }

                    // The whole file is played from byte zero as 16-bit mono, and ToArray hands
                    // the sound a copy of the buffer.
                    _sound = new SoundEffect(_stream.ToArray(), _microphone.SampleRate, AudioChannels.Mono);
                    _soundInstance = _sound.CreateInstance();
                    _soundInstance.Play();

                    _sliderCounter = 0;

                    _sliderTimer.Interval = TimeSpan.FromSeconds(1);
                    if (!_sliderStarted)
                    {
                        _sliderTimer.Tick += new EventHandler(SliderTimeHandler);
                        _sliderStarted = true;
                    }
                    _sliderTimer.Start();

                    TimeSlider.Minimum = 0;
                    // Duration is cut to whole seconds, so a 12.8 s recording gets a maximum of
                    // 12.
                    TimeSlider.Maximum = _sound.Duration.Hours * 3600 + _sound.Duration.Minutes * 60 + _sound.Duration.Seconds;
                    TimeSlider.Value = 0;

                    long deciSeconds = _sound.Duration.Hours * 36000 + _sound.Duration.Minutes * 600 + _sound.Duration.Seconds * 10;
                    EndTime.Text = Functions.DisplayRecordedTime(deciSeconds);
                }
                _stateOfRecord = StateOfRecord.Play;

                if (ApplicationBarName != null)
                {
                    ApplicationBarName.IsVisible = true;
                }
            }
        }

        private void GetRecordsFromIsolatedStorage()
        {
            // If the key is absent or null, _records keeps its earlier contents, which start as an
            // empty list.
            if (_settings.Contains(KeyStorageRecords) && _settings[KeyStorageRecords] != null)
            {
                _records = (List<Records>)_settings[KeyStorageRecords];
            }
        }

        private void SliderTimeHandler(object sender, EventArgs e)
        {
            // Starting from 0, the first tick leaves the value at 0, the next tick shows 1, then
            // 2, and so on.
            if (_sliderCounter > 0)
            {
                TimeSlider.Value++;
            }
            _sliderCounter = 1;

            int deciSeconds = int.Parse(Math.Round(TimeSlider.Value * 10, 0).ToString());
            ZeroTime.Text = Functions.DisplayRecordedTime(deciSeconds);

            _refreshTime++;
            // Every 56 ticks, about 56 seconds of playback, idle detection is switched back on.
            if (_refreshTime > 55) // This is for application re-lock
            {
                Functions.TryReenableApplicationIdleDetection();
                _refreshTime = 0;
            }
        }

        private void Pause_Click(object sender, System.EventArgs e)
        {
            // Setting Pause here makes a later Play_Click resume this same instance.
            if (_stateOfRecord == StateOfRecord.Play || (_soundInstance != null && _soundInstance.State == SoundState.Playing))
            {
                try
                {
                    _soundInstance.Pause();
                    _sliderTimer.Stop();
                    _stateOfRecord = StateOfRecord.Pause;
                    this.ApplicationBar.IsVisible = true;
                }
                catch
                { }
            }
        }

        private void Stop_Click(object sender, System.EventArgs e)
        {
            // Whatever the state, the slider, label and timer below are reset. The next Play_Click
            // then builds the sound again from the start.
            if (_microphone.State == MicrophoneState.Started || _stateOfRecord == StateOfRecord.Pause || _stateOfRecord == StateOfRecord.Play || (_soundInstance != null && _soundInstance.State != SoundState.Stopped))
            {
                try
                {
                    _soundInstance.Stop();
                    _stateOfRecord = StateOfRecord.Stop;
                }
                catch
                { }
            }

            TimeSlider.Value = 0;
            ZeroTime.Text = "00:00";
            _sliderTimer.Stop();
        }

        private void Play_Click(object sender, System.EventArgs e)
        {
            // A press while playing mid-record is ignored. For example, at 30 of 60 nothing
            // happens, but at 0 or 60 of 60 the sound is rebuilt from the start. When paused,
            // playback resumes.
            if (_stateOfRecord != StateOfRecord.Play || TimeSlider.Value == 0 || TimeSlider.Value >= TimeSlider.Maximum)
            {
                GetRecordNumberAndPlayIt();
            }            
        }

        private void GetRecordNumberAndPlayIt()
        {
            string number = string.Empty;
            NavigationContext.QueryString.TryGetValue("number", out number);
            // A missing or non-numeric query value leaves _recordNumberToPlay at 0.
            int.TryParse(number, out _recordNumberToPlay);
            StartPlayingRecord(_recordNumberToPlay);
        }

        private void menuItemNewRecord_Click(object sender, System.EventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void menuItemList_Click(object sender, System.EventArgs e)
        {
            NavigationService.Navigate(new Uri("/RecordList.xaml", UriKind.Relative));
        }

        private void menuItemInfo_Click(object sender, System.EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Info.xaml", UriKind.Relative));
        }

        private void TimeSlider_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Releasing the slider seeks: the current sound is stopped and rebuilt at the slider
            // position. Nothing happens until a recording has been loaded, and a failing Stop
            // cancels the seek.
            if (_orgStream != null)
            {
                try 
                {
                if (_microphone.State == MicrophoneState.Started || _stateOfRecord == StateOfRecord.Pause || _stateOfRecord == StateOfRecord.Play || (_soundInstance != null && _soundInstance.State != SoundState.Stopped))
                {
                    _soundInstance.Stop();
                }

                }
                catch
                {
                    return;
                }

                double position = TimeSlider.Value;
                double totalTime = TimeSlider.Maximum;

                HandleRecordAndTimer(position, totalTime);
            }
        }

        private void HandleRecordAndTimer(double position, double totalTime)
        {
            double posit = 0;
            if (totalTime > 0)
            {
                // Dividing and then multiplying by totalTime gives back position. So posit equals
                // position when totalTime is positive, and 0 otherwise.
                posit = (position / totalTime) * totalTime;
            }

            int seconds = int.Parse(Math.Round(posit, 0).ToString());
            ZeroTime.Text = Functions.DisplayRecordedTime(seconds * 10);
            TimeSlider.Value = seconds;


            // The byte index is proportional to the slider. With 32000 bytes, position 15 of 60
            // gives 8000.
            double calc = totalTime > 0 ? (position / totalTime) * _orgStream.Length : 0;
            int byteIndex = int.Parse(Math.Round(calc, 0).ToString());

            // Array must be even
            int count = ((_orgStream.Length - byteIndex) / 2) * 2;

            // count is the remaining byte count rounded down to an even number, and offset is the
            // rest. For byteIndex = 8001 of 32000, count is 23998 and offset is 8002.
            int offset = _orgStream.Length - count;

            // With the slider at the end, count is 0 and no new sound is started, so playback
            // stays stopped.
            if (count > 0)
            {
                // The arguments make playback start at byte offset and run count bytes to the end
                // of the buffer. In the example this is bytes 8002 to 32000, an even start that
                // keeps 16-bit samples aligned. The sound it replaces is released first.
                if (_soundInstance != null)
                {
                    _soundInstance.Dispose();
                    _sound.Dispose();
                }
                _sound = new SoundEffect(_orgStream.ToArray(), offset, count, _microphone.SampleRate, AudioChannels.Mono, 0, 0);
                _soundInstance = _sound.CreateInstance();
                _soundInstance.Play();
                _stateOfRecord = StateOfRecord.Play;

                _sliderCounter = 0;

                _sliderTimer.Interval = TimeSpan.FromSeconds(1);
                if (!_sliderStarted)
                {
                    _sliderTimer.Tick += new EventHandler(SliderTimeHandler);
                    _sliderStarted = true;
                }
                _sliderTimer.Start();

                TimeSlider.Minimum = 0;
            }
        }

        private void buttonGetFullVersion_Click(object sender, RoutedEventArgs e)
        {
            // With no content identifier set, the task opens this application's own marketplace
            // page.
            MarketplaceDetailTask task = new MarketplaceDetailTask();
            task.Show();
        }
    }
}
