// Stand-in for the Eneter messaging framework: the typed request-response sender over HTTP that
// the test page uses. A request is serialized as XML and posted to the channel's address; the
// answer, or the error of a service that can't be reached, comes back through ResponseReceived.
using System.Xml.Serialization;
using Eneter.Messaging.DataProcessing.Serializing;
using Eneter.Messaging.MessagingSystems.MessagingSystemBase;

namespace Eneter.Messaging.DataProcessing.Serializing
{
    public interface ISerializer
    {
        object Serialize<T>(T dataToSerialize);
        T Deserialize<T>(object serializedData);
    }

    public class XmlStringSerializer : ISerializer
    {
        public object Serialize<T>(T dataToSerialize)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, dataToSerialize);
            return writer.ToString();
        }

        public T Deserialize<T>(object serializedData)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader((string)serializedData));
        }
    }
}

namespace Eneter.Messaging.MessagingSystems.MessagingSystemBase
{
    public interface IMessagingSystemFactory
    {
        IDuplexOutputChannel CreateDuplexOutputChannel(string channelId);
    }

    public interface IDuplexOutputChannel
    {
        string ChannelId { get; }
        string SendMessage(string message);
    }
}

namespace Eneter.Messaging.MessagingSystems.HttpMessagingSystem
{
    public class HttpMessagingSystemFactory : IMessagingSystemFactory
    {
        public IDuplexOutputChannel CreateDuplexOutputChannel(string channelId) { return new HttpDuplexOutputChannel(channelId); }
    }

    class HttpDuplexOutputChannel : IDuplexOutputChannel
    {
        static readonly HttpClient client = new HttpClient();
        public HttpDuplexOutputChannel(string channelId) { ChannelId = channelId; }
        public string ChannelId { get; }

        public string SendMessage(string message)
        {
            using var response = client.PostAsync(ChannelId, new StringContent(message)).GetAwaiter().GetResult();
            return response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }
    }
}

namespace Eneter.Messaging.MessagingSystems.Composites
{
    // Hands on to the factory it wraps.
    public class BufferedMonitoredMessagingFactory : IMessagingSystemFactory
    {
        readonly IMessagingSystemFactory underlyingMessaging;

        /// <summary>
        /// Unlike the real Eneter factory, which buffers messages while the connection is down and
        /// pings the service to monitor it, this stub ignores the serializer and all three time
        /// spans and adds no buffering or monitoring.
        /// </summary>
        public BufferedMonitoredMessagingFactory(IMessagingSystemFactory underlyingMessaging, ISerializer serializer,
            TimeSpan maxOfflineTime, TimeSpan pingFrequency, TimeSpan pingReceiveTimeout)
        {
            this.underlyingMessaging = underlyingMessaging;
        }

        public IDuplexOutputChannel CreateDuplexOutputChannel(string channelId) { return underlyingMessaging.CreateDuplexOutputChannel(channelId); }
    }
}

namespace Eneter.Messaging.EndPoints.TypedMessages
{
    public class TypedResponseReceivedEventArgs<TResponse> : EventArgs
    {
        public TResponse ResponseMessage { get; internal set; }
        public Exception ReceivingError { get; internal set; }
    }

    public interface IDuplexTypedMessageSender<TResponse, TRequest>
    {
        event EventHandler<TypedResponseReceivedEventArgs<TResponse>> ResponseReceived;
        void AttachDuplexOutputChannel(IDuplexOutputChannel duplexOutputChannel);
        void DetachDuplexOutputChannel();
        void SendRequestMessage(TRequest message);
    }

    public interface IDuplexTypedMessagesFactory
    {
        IDuplexTypedMessageSender<TResponse, TRequest> CreateDuplexTypedMessageSender<TResponse, TRequest>();
    }

    public class DuplexTypedMessagesFactory : IDuplexTypedMessagesFactory
    {
        public IDuplexTypedMessageSender<TResponse, TRequest> CreateDuplexTypedMessageSender<TResponse, TRequest>()
        {
            return new DuplexTypedMessageSender<TResponse, TRequest>();
        }
    }

    class DuplexTypedMessageSender<TResponse, TRequest> : IDuplexTypedMessageSender<TResponse, TRequest>
    {
        readonly ISerializer serializer = new XmlStringSerializer();
        IDuplexOutputChannel channel;
        public event EventHandler<TypedResponseReceivedEventArgs<TResponse>> ResponseReceived;
        public void AttachDuplexOutputChannel(IDuplexOutputChannel duplexOutputChannel) { channel = duplexOutputChannel; }
        public void DetachDuplexOutputChannel() { channel = null; }

        /// <summary>
        /// The stub posts and waits on the calling thread and raises ResponseReceived before
        /// returning. The real sender returns at once and delivers the response later from its
        /// receiving thread.
        /// </summary>
        public void SendRequestMessage(TRequest message)
        {
            var args = new TypedResponseReceivedEventArgs<TResponse>();
            try { args.ResponseMessage = serializer.Deserialize<TResponse>(channel.SendMessage((string)serializer.Serialize(message))); }
            catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException) { args.ReceivingError = e; }
            ResponseReceived?.Invoke(this, args);
        }
    }
}
