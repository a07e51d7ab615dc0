/*
 * Records microphone audio into an in-memory WAV stream, lets the user save it as a numbered
 * record in isolated storage, and keeps an unfinished recording when the user navigates away.
 * Record, pause and stop handlers share the microphone, the MemoryStream, the DispatcherTimer and
 * _stateOfRecord. StartRecording resets the stream and writes a WAV header, BufferReady appends
 * sample chunks, and StopRecording detaches the handler and updates the header before the save
 * panel appears. In trial mode, a "RecordTotal" counter in application settings blocks new
 * recordings after NumberOfTrails saves, and the timer stops any recording that passes 600
 * deciseconds. On leaving mid-recording, the bytes and elapsed time are stored; on return they are
 * reloaded into a paused state, while XNAAsyncDispatcher pumps FrameworkDispatcher.Update on a
 * timer as an application service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Audio;
using Eneter.Messaging.EndPoints.TypedMessages;
using Eneter.Messaging.MessagingSystems.MessagingSystemBase;
using Eneter.Messaging.MessagingSystems.HttpMessagingSystem;
using WP7_VoiceRecorder.classes;
using Microsoft.Xna.Framework;
using System.Windows.Threading;
using Microsoft.Phone.Tasks;

namespace WP7_VoiceRecorder
{
    public partial class MainPage : PhoneApplicationPage
    {
        #region variables
        //const
        private const string KeyNavigatedAway = "KeyNavigatedAway";
        private const string KeyStream = "KeyBuffer";
        /// <summary>
        /// Key in PhoneApplicationService state under which the elapsed time, in tenths of a
        /// second, is kept while the page is away.
        /// </summary>
        private const string KeyRecordedTimeInDecSeconds = "KeyTime"; 
        /// <summary>
        /// Number of saved recordings a trial user may make before recording is blocked; it is
        /// compared with the "RecordTotal" setting.
        /// </summary>
        private const int NumberOfTrails=2;
        //private var
        private byte[] _buffer;
        /// <summary>
        /// Holds one microphone chunk of BufferDuration length; it stays null until a recording is
        /// set up, so BufferReady ignores data arriving before then.
        /// </summary>
        readonly Microphone _microphone = Microphone.Default;
        readonly IsolatedStorageSettings _settings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Holds the WAV header followed by raw samples; it is truncated at each fresh recording
        /// and replaced when a recording is restored after navigation.
        /// </summary>
        MemoryStream _stream = new MemoryStream();
        DispatcherTimer _timer;
        /// <summary>
        /// Elapsed recording time in tenths of a second, advanced once per 100 ms tick, so 600
        /// equals one minute.
        /// </summary>
        private long _recordTimeInDeciSec;
        /// <summary>
        /// Ticks since idle detection was last re-enabled; it is reset once it passes 350.
        /// </summary>
        private int _refreshTime; 
        /// <summary>
        /// Decides whether StartRecording begins a new stream (any state but Pause) and whether
        /// OnNavigatedFrom persists the recording (Record or Pause).
        /// </summary>
        private classes.Constants.StateOfRecord _stateOfRecord;
        #endregion
        #region constructor
        /// <summary>
        /// Shows the trial notice instead of the status text when a trial user has already saved
        /// NumberOfTrails recordings; the play button stays hidden until a save.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            TextStatus.Text = resources.AppResx.TextReady;
            _microphone.BufferReady += MicrophoneBufferReady;
            textBlockTrial.Visibility = Visibility.Collapsed;
            buttonGetFullVersion.Visibility = Visibility.Collapsed;
            TextStatus.Visibility = Visibility.Visible;
            if (App.IsTrial)
            {
                if (_settings.Contains("RecordTotal"))
                {
                    var numberOfRecords = int.Parse(_settings["RecordTotal"].ToString());
                    if (numberOfRecords >= NumberOfTrails)
                    {
                        textBlockTrial.Visibility = Visibility.Visible;
                        buttonGetFullVersion.Visibility = Visibility.Visible;
                        TextStatus.Visibility = Visibility.Collapsed;
                    }
                }
            }
            ButtonPlay.Visibility = Visibility.Collapsed;
            // Pumps the XNA framework dispatcher, which the Microphone class relies on when used
            // from a Silverlight page.
            FrameworkDispatcher.Update();
        }
        #endregion
        
              #region recordmethodes

        /// <summary>
        /// Runs each time the microphone has a chunk ready: it copies the chunk into _buffer and
        /// appends the whole buffer after the WAV header, so each call adds
        /// GetSampleSizeInBytes(500 ms) bytes.
        /// </summary>
        private void MicrophoneBufferReady(object sender, EventArgs e)
        {
            if (_buffer != null)
            {
                _microphone.GetData(_buffer);
                _stream.Write(_buffer, 0, _buffer.Length);
            }
        }

               void Record_Click(object sender, EventArgs e)
        {
            ButtonPlay.Visibility = Visibility.Collapsed;
            StartRecording(false);
        }

        /// <summary>
        /// When tombStoned is true, OnNavigatedTo has already rebuilt the stream, buffer and timer,
        /// so this only restores the paused display. Otherwise a fresh recording begins unless the
        /// state is Pause, in which case the existing stream and timer are reused and appending
        /// continues.
        /// </summary>
        void StartRecording(bool tombStoned)
        {
            ////trial
            if (App.IsTrial)
            {
                // A missing setting counts as zero saves.
                var numberOfRecords = 0;
                if (_settings.Contains("RecordTotal"))
                {
                    numberOfRecords = int.Parse(_settings["RecordTotal"].ToString());
                }
                if (numberOfRecords >= NumberOfTrails)
                {
                    textBlockTrial.Visibility=Visibility.Visible;
                    buttonGetFullVersion.Visibility=Visibility.Visible;
                    TextStatus.Visibility=Visibility.Collapsed;
                    return;
                }
            }

            // Does nothing while the microphone is already running.
            if (_microphone.State == MicrophoneState.Stopped)
            {
                ////nieuwe memorystream ?
                if (_stateOfRecord != classes.Constants.StateOfRecord.Pause && !tombStoned)
                {
                    // A stopped, unsaved recording is shown by the visible save panel; the user
                    // must confirm discarding it, and Cancel leaves everything unchanged.
                    if (StackPanelSave.Visibility == Visibility.Collapsed || 
                        MessageBox.Show(resources.AppResx.TextAreYouSureNotToSave, resources.AppResx.AppName, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        _microphone.BufferDuration = TimeSpan.FromMilliseconds(500);
                        // The buffer is sized to exactly one 500 ms chunk at the device sample
                        // rate.
                        _buffer = new byte[_microphone.GetSampleSizeInBytes(_microphone.BufferDuration)];
                        // Removing before adding keeps a single subscription whether or not the
                        // constructor's handler is still attached.
                        _microphone.BufferReady -= MicrophoneBufferReady;
                        _microphone.BufferReady += MicrophoneBufferReady;
                        // Drops the previous recording so the new header is written at offset 0.
                        _stream.SetLength(0);
                        classes.Functions.WriteWavHeader(_stream, _microphone.SampleRate);
                        _recordTimeInDeciSec = 0;
                        // Creates a new timer for each fresh recording; the 100 ms interval makes
                        // each tick one tenth of a second.
                        _timer = new DispatcherTimer
                             {
                                 Interval = TimeSpan.FromMilliseconds(100)
                             };
                        _timer.Tick += OnTimerTick;
                        //deselect saving data
                        StackPanelSave.Visibility = Visibility.Collapsed;
                        StackPanelStatus.Visibility = Visibility.Visible;
                    }
                    else return;
                }
                if (!tombStoned)
                {
                    _timer.Start();
                    _stateOfRecord = classes.Constants.StateOfRecord.Record;
                    _microphone.Start();
                    TextStatus.Text =  resources.AppResx.TextRecord;
                }
                else
                {
                    // On resume after navigation, the microphone is not started; a later Record
                    // takes the Pause branch and appends to the restored stream.
                    _stateOfRecord = classes.Constants.StateOfRecord.Pause;
                    TextStatus.Text = resources.AppResx.TextPause;
                    TextRecordedTime.Text = Functions.DisplayRecordedTime(_recordTimeInDeciSec);
                    //deselect saving data
                    StackPanelSave.Visibility = Visibility.Collapsed;
                    StackPanelStatus.Visibility = Visibility.Visible;
                }
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            _recordTimeInDeciSec++;
            _refreshTime++;
            
            //display TRecordedTime
            if (_recordTimeInDeciSec.ToString().EndsWith("1"))
            {
                // Refreshes the display only when the count ends in the digit 1 (1, 11, 21 …),
                // which is once a second.
                TextRecordedTime.Text = Functions.DisplayRecordedTime(_recordTimeInDeciSec);
            }
            //trial maximum 60 sec (600 deciseconds)
            if (App.IsTrial && _recordTimeInDeciSec > 600)
            {
                // In trial mode, recording stops when the count reaches 601, just past 60 seconds.
                StopRecording();
            }
            //refresh TryReenableApplicationIdleDetection
            if (_refreshTime > 350)
            {
                // Runs every 351 ticks, roughly every 35 seconds, because the counter must exceed
                // 350 before it is reset.
                Functions.TryReenableApplicationIdleDetection();
                _refreshTime = 0;
            }
            FrameworkDispatcher.Update();

        }

        void Pause_Click(object sender, EventArgs e)
        {
            PauseRecording();
        }

        /// <summary>
        /// Only a running microphone is paused; the stream and elapsed time are kept so that Record
        /// continues appending. If the microphone is not running and not already paused, the status
        /// reverts to ready.
        /// </summary>
        private void PauseRecording()
        {
            if (_microphone.State == MicrophoneState.Started)
            {
                _stateOfRecord = classes.Constants.StateOfRecord.Pause;
                _microphone.Stop();
                TextStatus.Text = resources.AppResx.TextPause;
                //deselect saving data
                StackPanelSave.Visibility = Visibility.Collapsed;
                StackPanelStatus.Visibility = Visibility.Visible;
                if (_timer.IsEnabled)
                {
                    _timer.Stop();
                }
            }
            else if (TextStatus.Text != resources.AppResx.TextPause)
            {
                TextStatus.Text = resources.AppResx.TextReady;
            }
        }

        void Stop_Click(object sender, EventArgs e)
        {
            StopRecording();
        }

        private void StopRecording()
        {
            // Also accepts a paused recording, which is recognised here by the status text rather
            // than by _stateOfRecord.
            if (_microphone.State == MicrophoneState.Started || TextStatus.Text == resources.AppResx.TextPause)
            {
                //de-select events because this may overload memory
                System.Threading.Thread.Sleep(300);
                _stateOfRecord = classes.Constants.StateOfRecord.Stop;
                _microphone.Stop();
                // Detached here; the next fresh recording in StartRecording attaches it again.
                _microphone.BufferReady -= MicrophoneBufferReady;
                //write the header to an array of bytes RIFF - chunks
                Functions.UpdateWavHeader(_stream);
                TextStatus.Text = resources.AppResx.TextStop;
                //select saving data
                StackPanelSave.Visibility = Visibility.Visible;
                StackPanelStatus.Visibility = Visibility.Collapsed;

                if (_timer.IsEnabled)
                {
                    _timer.Stop();
                }
            }
        }


        #endregion

        #region save stream

        /// <summary>
        /// Adds the current stream as a new record in the list stored under
        /// Constants.KeyStorageRecords. Its number is the highest existing number plus one, so
        /// numbers 1, 2 and 5 give 6, and an empty list gives 1. The audio goes to a file named by
        /// a new GUID plus ".wav".
        /// </summary>
        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            List<classes.Records> records = new List<classes.Records>();
            //get previous records
            if (_settings.Contains(Constants.KeyStorageRecords) && _settings[Constants.KeyStorageRecords] != null)
            {
                records = (List<classes.Records>)_settings[Constants.KeyStorageRecords];
            }
            //nieuw nummer = hoogste nummer of 0 als er nog geen records zijn
            int number = 0;
            if (records.Count > 0)
            {
                number = records.Select(recs => recs.Number).Max();
            }
            //stream in isolated storage
            string streamLocation = Guid.NewGuid() + ".wav";
            //add record to the list and the IsolatedStorage (stream)
            var newRecord = new classes.Records
                                {
                                    Number = number + 1, Name = textBoxFileName.Text, Date = DateTime.Now, 
                                    StreamLocation = streamLocation
                                };
            SaveStreamInIsolatedStorage(streamLocation, _stream.ToArray());
            records.Add(newRecord);
            // The list is removed and added again so that the settings entry holds the updated
            // list.
            if (_settings.Contains(Constants.KeyStorageRecords))
            {
                _settings.Remove(Constants.KeyStorageRecords);
            }
            _settings.Add(Constants.KeyStorageRecords, records);
            textBoxFileName.Text = string.Empty;
            //deselect saving data
            StackPanelSave.Visibility = Visibility.Collapsed;
            StackPanelStatus.Visibility = Visibility.Visible;
            TextStatus.Text = resources.AppResx.TextSaved;
            // The button name carries the record number, for example "play6"; ButtonPlay_Click
            // strips the four-character prefix to recover it.
            ButtonPlay.Name = "play" + newRecord.Number;
            ButtonPlay.Visibility = Visibility.Visible;
            //trial
            if (App.IsTrial)
            {
                // The first trial save stores 1, and later saves increment the stored count.
                var numberOfRecords = 1;
                if (_settings.Contains("RecordTotal"))
                {
                    numberOfRecords = int.Parse(_settings["RecordTotal"].ToString());
                    numberOfRecords++;
                    _settings.Remove("RecordTotal");
                }
                _settings.Add("RecordTotal", numberOfRecords);
            }
        }

        private void SaveStreamInIsolatedStorage(string streamLocation, byte[] bytes)
        {
            classes.FileHandler.WriteByteFile(streamLocation, bytes);
        }

        #endregion

        private void menuItemList_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/RecordList.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuItemInfo_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Info.xaml", UriKind.RelativeOrAbsolute));
        }

        private void buttonGetFullVersion_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
            marketplaceDetailTask.Show();
        }

        #region tombstone

        /// <summary>
        /// If the page was left during a recording, this reloads the bytes from temp.wav into a new
        /// stream, restores the elapsed time, rebuilds the buffer and timer, and ends in the paused
        /// state. temp.wav is deleted after reading.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (PhoneApplicationService.Current.State.ContainsKey(KeyNavigatedAway) && PhoneApplicationService.Current.State[KeyNavigatedAway].ToString()=="true")
            {
                //read byte array of the recording
                var bytes = classes.FileHandler.ReadByteFile("temp.wav"); 
                // If the file could not be read, the current stream is kept.
                if (bytes != null)
                {
                    _stream = new MemoryStream();
                    _stream.Write(bytes, 0, bytes.Length);
                }
                classes.FileHandler.DeleteFile("temp.wav"); 
                //recording time
                if (PhoneApplicationService.Current.State.ContainsKey(KeyRecordedTimeInDecSeconds))
                {
                    _recordTimeInDeciSec = long.Parse(PhoneApplicationService.Current.State[KeyRecordedTimeInDecSeconds].ToString()); 
                }
                _microphone.BufferDuration = TimeSpan.FromMilliseconds(500);
                _buffer = new byte[_microphone.GetSampleSizeInBytes(_microphone.BufferDuration)];
                _timer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromMilliseconds(100)
                };
                _timer.Tick += OnTimerTick;
                //Pause and restart
                PauseRecording();
                StartRecording(true); //tombstoned true;
            }
        }

        /// <summary>
        /// Only in the Record or Pause state does this flag the page as left mid-recording, pause,
        /// store the elapsed time and write the stream to temp.wav, replacing any old copy. The
        /// flag is removed first so that a stale "true" cannot trigger a restore later.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (PhoneApplicationService.Current.State.ContainsKey(KeyNavigatedAway))
            {
                PhoneApplicationService.Current.State.Remove(KeyNavigatedAway);
            }
            if (_stateOfRecord == classes.Constants.StateOfRecord.Record || _stateOfRecord==classes.Constants.StateOfRecord.Pause)
            {
                PhoneApplicationService.Current.State.Add(KeyNavigatedAway,"true");
                PauseRecording();
                //for recording page
                if (PhoneApplicationService.Current.State.ContainsKey(KeyRecordedTimeInDecSeconds))
                {
                    PhoneApplicationService.Current.State.Remove(KeyRecordedTimeInDecSeconds);
                }
                PhoneApplicationService.Current.State.Add(KeyRecordedTimeInDecSeconds,_recordTimeInDeciSec); //is decimalsecond
                //store the memory stream to be available afterdeath
                classes.FileHandler.DeleteFile("temp.wav");
                classes.FileHandler.WriteByteFile("temp.wav",_stream.ToArray());
            }
            
        }

        #endregion

 
        #region playrecord
        private void ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button) sender;
            // Substring(4) drops the "play" prefix set when saving, leaving the record number that
            // is passed as the query parameter.
            string number = button.Name.Substring(4);
            NavigationService.Navigate(new Uri("/PlayRecord.xaml?number=" + number,UriKind.RelativeOrAbsolute ));
        }

        #endregion

    }
}

namespace WP7_VoiceRecorder.classes
{
    #region Dispatching XNA FrameworkDispatcher.Update calls

    /// <summary>
    /// Application service that calls FrameworkDispatcher.Update at the given interval between
    /// StartService and StopService.
    /// </summary>
    public class XNAAsyncDispatcher : IApplicationService
    {
        public decimal Time;
        DispatcherTimer frameworkDispatcherTimer;
        public XNAAsyncDispatcher(TimeSpan dispatchInterval)
        {
            this.frameworkDispatcherTimer = new DispatcherTimer();
            this.frameworkDispatcherTimer.Tick += frameworkDispatcherTimer_Tick;
            this.frameworkDispatcherTimer.Interval = dispatchInterval;
        }
        void IApplicationService.StartService(ApplicationServiceContext context)
        {
            this.frameworkDispatcherTimer.Start();
        }
        void IApplicationService.StopService()
        {
            this.frameworkDispatcherTimer.Stop();
        }
        void frameworkDispatcherTimer_Tick(object sender, EventArgs e)
        {
            FrameworkDispatcher.Update();
        }
    }

    #endregion
}
