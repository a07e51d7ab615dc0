/*
 * Runs the app through Device.Run with a fixed microphone recording, after wiping the app's
 * isolated store for each test. It also offers helpers that build command lines, cut the last
 * screen out of a transcript and read saved memos and their bytes back. Tests share the store, a
 * temp wav file and an environment variable, so parallel runs are turned off.
 */
using System.IO.IsolatedStorage;
using PhoneStandIn;
using WP7_VoiceRecorder;
using WP7_VoiceRecorder.classes;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WP7_VoiceRecorder.Tests
{
    // Runs the app on the phone stand-in as its start command does: typed lines in, screen out.
    public abstract class Handset
    {
        // 70 seconds of 16-bit mono PCM that the stand-in's microphone hands out.
        protected static readonly byte[] Voice = Enumerable.Range(0, 16000 * 2 * 70).Select(i => (byte)(i * 7 % 251)).ToArray();

        /// <summary>
        /// Writes the wav once and points PHONE_MICROPHONE at it before any Run, since Run is a
        /// static member.
        /// </summary>
        static Handset()
        {
            var wav = Path.Combine(Path.GetTempPath(), "phone-microphone.wav");
            using (var stream = File.Create(wav))
            {
                Functions.WriteWavHeader(stream, 16000);
                // The Voice bytes vary with position, so a memo can be compared with the exact
                // slice it should hold.
                stream.Write(Voice);
                Functions.UpdateWavHeader(stream);
            }
            Environment.SetEnvironmentVariable("PHONE_MICROPHONE", wav);
        }

        /// <summary>
        /// Deletes every file in the app's store before each test. Within one test the store is
        /// kept between Runs, so a later Run sees memos saved by an earlier one.
        /// </summary>
        protected Handset()
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (var file in store.GetFileNames()) store.DeleteFile(file);
        }

        protected static string Run(params string[] lines)
        {
            var output = new StringWriter();
            // Lines are joined with "\n" into one input. Each Run starts the app afresh and
            // returns the whole transcript.
            Device.Run(typeof(App).Assembly, new StringReader(string.Join("\n", lines)), output);
            return output.ToString();
        }

        // What the last command left on screen.
        protected static string Screen(string output)
        {
            // Cuts from the last "\n> " onward. If no command was echoed after a newline,
            // LastIndexOf gives -1 and Substring throws.
            return output.Substring(output.LastIndexOf("\n> "));
        }

        protected static string[] Record(string name, int seconds)
        {
            // One memo: record for the given seconds, stop, name it, save.
            return new[] { "tap record", "wait " + seconds, "tap stop", "type textBoxFileName " + name, "tap save" };
        }

        protected static List<Records> Memos()
        {
            var settings = IsolatedStorageSettings.ApplicationSettings;
            // An absent "Records" key gives an empty list rather than an exception.
            return settings.Contains("Records") ? (List<Records>)settings["Records"] : new List<Records>();
        }

        protected static byte[] Bytes(Records memo)
        {
            return FileHandler.ReadByteFile(memo.StreamLocation);
        }
    }
}
