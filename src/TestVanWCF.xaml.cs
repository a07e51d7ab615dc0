/*
 * Sends a request over an HTTP duplex channel and shows either the integer reply or the receive
 * error in ResultTextBox. The request carries two numbers parsed from text boxes, a fixed file
 * name and the audio bytes of saved record number 1. The constructor builds the connection: an
 * HTTP factory wrapped with buffering and connection monitoring, serialised as XML strings, whose
 * output channel is attached to a typed sender. Unloading the layout root detaches that channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using Eneter.Messaging.MessagingSystems.MessagingSystemBase;
using Eneter.Messaging.EndPoints.TypedMessages;
using Eneter.Messaging.MessagingSystems.HttpMessagingSystem;
using WP7_VoiceRecorder.classes;
using Eneter.Messaging.MessagingSystems.Composites;
using Eneter.Messaging.DataProcessing.Serializing;

namespace WP7_VoiceRecorder
{
    public partial class Test : PhoneApplicationPage
    {

        private IsolatedStorageSettings _settings = IsolatedStorageSettings.ApplicationSettings;
        private List<classes.Records> _records = new List<classes.Records>();
       
        public Test()
        {
            InitializeComponent();
            OpenConnection();
        }


        private IDuplexTypedMessageSender<int, RequestMsg> mySender;

        private void OpenConnection()
        {
            // Create HTTP messaging system factory.
            IMessagingSystemFactory aWcfMessagingFactory = new HttpMessagingSystemFactory();
            var aSerializer = new XmlStringSerializer();
            // Wraps the HTTP channels with buffering and connection monitoring, serialising
            // messages as XML strings; the three timing values are passed through as given.
            IMessagingSystemFactory aMessagingFactory = new BufferedMonitoredMessagingFactory(aWcfMessagingFactory, aSerializer, TimeSpan.FromMinutes(1),TimeSpan.FromMilliseconds(500),TimeSpan.FromMilliseconds(1000));
            // Create HTTP duplex output channel.
            IDuplexOutputChannel anDuplexOutputChannel =
                aMessagingFactory.CreateDuplexOutputChannel("http://127.0.0.1:8037/BackupVoiceMemo/");
            // Create duplex typed message sender.
            // Duplex typed message sender sends messages of specified type and receives response messages of specified type.
            IDuplexTypedMessagesFactory aSenderFactory = new DuplexTypedMessagesFactory();
            // The sender sends RequestMsg and expects an int as its response.
            mySender = aSenderFactory.CreateDuplexTypedMessageSender<int, RequestMsg>();

            mySender.ResponseReceived += OnResponseReceived;
          
            // Attach the output channel and be able to send messages and receive response messages.
            mySender.AttachDuplexOutputChannel(anDuplexOutputChannel);
        }

        private void LayoutRoot_Unloaded(object sender, RoutedEventArgs e)
        {
            // If the page is unloaded the message sender will be detached = no service listening.
            mySender.DetachDuplexOutputChannel();
        }

        // Is called when a response message is received.
        private void OnResponseReceived(object sender, TypedResponseReceivedEventArgs<int> e)
        {
            // On a receive error, its message is shown in place of a result.
            if (e.ReceivingError == null)
            {
                ResultTextBox.Text = e.ResponseMessage.ToString();
            }
            else
            {
                ResultTextBox.Text = e.ReceivingError.Message;
            }
        }

        /// <summary>
        /// Request payload; its public fields are what the XML serializer writes.
        /// </summary>
        public class RequestMsg
        {
            public int Number1;
            public int Number2;
            public byte[] Bytes;
            public string Filename;
        }



        private void button1_Click(object sender, RoutedEventArgs e)
        {

            RequestMsg aRequest = new RequestMsg();
            // Text that does not parse as a number cancels the send without any message.
            if (!Int32.TryParse(Number1TextBox.Text, out aRequest.Number1)) return;
            if (!Int32.TryParse(Number2TextBox.Text, out aRequest.Number2)) return;
            aRequest.Filename = "testfileVanafPhone.txt";

            // Refreshes _records from settings; if the key is absent or null, the previous list
            // stays.
            GetRecordsFromIsolatedStorage();
            // Looks up only the record numbered 1; if it is absent, nothing is sent.
            classes.Records rec = _records.Where(recs => recs.Number == 1).FirstOrDefault();
            if (rec == null) return;
            string streamLocation = rec.StreamLocation;

            aRequest.Bytes = classes.FileHandler.ReadByteFile(streamLocation);

            mySender.SendRequestMessage(aRequest);
        }

        private void GetRecordsFromIsolatedStorage()
        {
            if(_settings.Contains(Constants.KeyStorageRecords) && _settings[Constants.KeyStorageRecords] != null) { _records = (List<classes.Records>) _settings[Constants.KeyStorageRecords];}
        }
   }
}
