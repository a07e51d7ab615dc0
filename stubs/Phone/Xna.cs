// Stand-in for XNA's audio (Microsoft.Xna.Framework.*). The microphone fills a buffer as the phone
// stand-in's virtual time passes and hands the bytes of the WAV file that PHONE_MICROPHONE names
// (16-bit mono PCM), or silence; the speaker plays for a sound's length and says what it plays.
using PhoneStandIn;

namespace Microsoft.Xna.Framework
{
    public static class FrameworkDispatcher
    {
        // Raises BufferReady once for each buffer the microphone has filled, as XNA does.
        public static void Update() { Audio.Microphone.Default.Deliver(); }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public enum MicrophoneState { Started, Stopped }
    public enum SoundState { Playing, Paused, Stopped }
    public enum AudioChannels { Mono = 1, Stereo = 2 }

    public class Microphone
    {
        public static Microphone Default { get; internal set; }
        readonly Queue<byte[]> filled = new Queue<byte[]>();
        readonly byte[] source = Array.Empty<byte>();
        int read;
        byte[] current = Array.Empty<byte>();
        internal TimeSpan Due;

        internal Microphone()
        {
            var path = Environment.GetEnvironmentVariable("PHONE_MICROPHONE");
            if (string.IsNullOrEmpty(path)) return;
            var wav = File.ReadAllBytes(path);
            for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
                if (System.Text.Encoding.ASCII.GetString(wav, at, 4) == "data")
                    source = wav.Skip(at + 8).Take(BitConverter.ToInt32(wav, at + 4)).ToArray();
        }

        /// <summary>
        /// Fixed at 16000 here, whereas XNA reports the rate of the device's microphone.
        /// </summary>
        public int SampleRate => 16000;
        /// <summary>
        /// Any duration is accepted here. XNA requires 100 to 1000 milliseconds in steps of 10 and
        /// throws ArgumentOutOfRangeException otherwise.
        /// </summary>
        public TimeSpan BufferDuration { get; set; } = TimeSpan.FromSeconds(1);
        public MicrophoneState State { get; private set; } = MicrophoneState.Stopped;
        public event EventHandler<EventArgs> BufferReady;

        public int GetSampleSizeInBytes(TimeSpan duration) { return (int)(duration.Ticks * SampleRate * 2 / TimeSpan.TicksPerSecond); }

        public void Start()
        {
            State = MicrophoneState.Started;
            Due = Device.Now + BufferDuration;
        }

        public void Stop() { State = MicrophoneState.Stopped; }

        internal void Drop()
        {
            Stop();
            BufferReady = null;
            filled.Clear();
        }

        public int GetData(byte[] buffer)
        {
            Array.Copy(current, buffer, Math.Min(current.Length, buffer.Length));
            return Math.Min(current.Length, buffer.Length);
        }

        internal void Fill()
        {
            var buffer = new byte[GetSampleSizeInBytes(BufferDuration)];
            int count = Math.Max(0, Math.Min(buffer.Length, source.Length - read));
            Array.Copy(source, read, buffer, 0, count);
            read += count;
            filled.Enqueue(buffer);
            Due += BufferDuration;
        }

        internal void Deliver()
        {
            while (filled.Count > 0)
            {
                current = filled.Dequeue();
                BufferReady?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class SoundEffect : IDisposable
    {
        internal readonly int Offset, Count;

        public SoundEffect(byte[] buffer, int sampleRate, AudioChannels channels)
            : this(buffer, 0, buffer.Length, sampleRate, channels, 0, 0) { }

        public SoundEffect(byte[] buffer, int offset, int count, int sampleRate, AudioChannels channels, int loopStart, int loopLength)
        {
            // loopStart and loopLength are ignored, and neither the buffer nor the sample rate is
            // checked. XNA validates them and throws on bad values.
            Offset = offset;
            Count = count;
            Duration = TimeSpan.FromTicks(count * TimeSpan.TicksPerSecond / (sampleRate * 2 * (int)channels));
        }

        public TimeSpan Duration { get; }
        public SoundEffectInstance CreateInstance() { return new SoundEffectInstance(this); }
        public void Dispose() { } // the stand-in keeps no copy of the bytes
    }

    public class SoundEffectInstance : IDisposable
    {
        readonly SoundEffect sound;
        TimeSpan end, left;
        SoundState state = SoundState.Stopped;
        internal SoundEffectInstance(SoundEffect sound) { this.sound = sound; }

        public SoundState State => state == SoundState.Playing && Device.Now >= end ? SoundState.Stopped : state;

        public void Play()
        {
            Device.Out.WriteLine($"speaker: plays {sound.Count} bytes from byte {sound.Offset} ({sound.Duration.TotalSeconds:0.##} s)");
            state = SoundState.Playing;
            end = Device.Now + sound.Duration;
        }

        public void Pause()
        {
            if (State != SoundState.Playing) return;
            left = end - Device.Now;
            state = SoundState.Paused;
            Device.Out.WriteLine($"speaker: pauses, {left.TotalSeconds:0.##} s left");
        }

        public void Resume()
        {
            if (state != SoundState.Paused) return;
            end = Device.Now + left;
            state = SoundState.Playing;
            Device.Out.WriteLine($"speaker: resumes, {left.TotalSeconds:0.##} s left");
        }

        public void Stop()
        {
            state = SoundState.Stopped;
            Device.Out.WriteLine("speaker: stops");
        }

        public void Dispose() { state = SoundState.Stopped; }
    }
}
