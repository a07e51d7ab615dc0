/*
 * Checks the main page's recording flow: pause and resume, stopping and saving, the prompt before
 * replacing an unsaved memo, the trial's 60-second and two-memo limits, coming back after leaving
 * mid-recording, and memos that outlast a restart. Two more tests check the wav header helpers and
 * the time display. At 16 kHz 16-bit mono, one second is 32000 bytes after a 44-byte header.
 */
using WP7_VoiceRecorder.classes;

namespace WP7_VoiceRecorder.Tests
{
    public class MainPageTests : Handset
    {
        [Fact]
        public void RecordPauseRecordStopAndSaveStoresTheMicrophonesBytesAsANewMemo()
        {
            var output = Run("tap record", "wait 2", "tap pause", "wait 1", "tap record", "wait 1", "tap stop",
                "type textBoxFileName first memo", "tap save", "tap play1");
            // The clock reads 00:04.0 from the three waits, 2 + 1 + 1.
            Assert.Contains("> tap stop\n-- /MainPage.xaml at 00:04.0 --\nvoice recorder\nSave the recording as\ntextBoxFileName: \"\"\n[buttonSave: save]\n00:02\n", output);
            Assert.Contains("> tap save\n-- /MainPage.xaml at 00:04.0 --\nvoice recorder\nsaved\n[play1: play]\n", output);
            Assert.Contains("-- /PlayRecord.xaml?number=1 at 00:04.0 --\nVOICE MEMO RECORDER\nplay record\nname: first memo\n", Screen(output));
            var memo = Assert.Single(Memos());
            Assert.Equal((1, "first memo", DateTime.Today), (memo.Number, memo.Name, memo.Date.Date));
            var wav = Bytes(memo);
            // Only recorded time is stored: 2 s + 1 s = 3 s, so 44 + 96000 = 96044 bytes, with the
            // paused second left out.
            Assert.Equal(44 + 3 * 32000, wav.Length);
            // Offset 4 holds the RIFF size, the file length minus 8; offset 40 holds the data
            // size, the length minus 44.
            Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
            Assert.Equal(wav.Length - 44, BitConverter.ToInt32(wav, 40));
            // The data is the microphone's first 96000 bytes, in order.
            Assert.Equal(Voice.Take(3 * 32000), wav.Skip(44));
        }

        [Fact]
        public void RecordingAgainOverAnUnsavedMemoAsksAndCancelKeepsIt()
        {
            var output = Run("tap record", "wait 1", "tap stop", "tap record", "cancel", "type textBoxFileName kept", "tap save",
                "tap record", "wait 1", "tap stop", "tap record", "ok");
            // Cancel on the prompt returns to the unsaved memo's save form.
            Assert.Contains("> tap record\ndialog voice memo recorder: The recording is not saved. Start a new one anyway? [ok/cancel]\n> cancel\n-- /MainPage.xaml at 00:01.0 --\nvoice recorder\nSave the recording as", output);
            // Only the one-second "kept" memo exists; the recording started after ok was never
            // saved.
            Assert.Equal(32044, Bytes(Assert.Single(Memos())).Length);
            Assert.Contains("> ok\n-- /MainPage.xaml at 00:02.0 --\nvoice recorder\nrecord\n", output);
        }

        [Fact]
        public void TrialStopsARecordingAfterSixtySecondsAndRefusesAThirdMemo()
        {
            var output = Run(Record("one", 61).Concat(Record("two", 1)).Append("tap record").ToArray());
            // Recording is cut at 60 s although 61 were waited: 44 + 60 × 32000 = 1920044 bytes.
            Assert.Equal(44 + 60 * 32000, Bytes(Memos()[0]).Length);
            Assert.EndsWith("voice recorder\nThe trial version is limited. Get the full version to record more.\n00:00\n[buttonGetFullVersion: get full version]\napp bar: (record), (pause), (stop) | menu: records, info\nthe app is closed\n", output);
            // A fresh Run keeps both memos, so the limit still holds; "get full version" only
            // opens the store page.
            output = Run("tap get full version", "tap record");
            Assert.Contains("> tap get full version\nstore: opens the detail page\n-- /MainPage.xaml at 00:00.0 --\nvoice recorder\nThe trial version is limited.", output);
            Assert.Equal(2, Memos().Count);
        }

        [Fact]
        public void LeavingWhileRecordingBringsTheMemoBackPausedToRecordOn()
        {
            var output = Run("tap record", "wait 2", "leave", "wait 5", "return", "tap record", "wait 1",
                "tap records", "tap new record", "tap record", "wait 1", "tap stop", "type textBoxFileName on", "tap save");
            // Leaving pauses the memo: the clock shows 00:07.0 (2 + 5), but the memo still holds
            // 00:02.
            Assert.Contains("> return\nanalytics: session started\n-- /MainPage.xaml at 00:07.0 --\nvoice recorder\npause\n00:02\n", output);
            Assert.Contains("> tap new record\n-- /MainPage.xaml at 00:08.0 --\nvoice recorder\npause\n00:03\n", output);
            // The 2 + 1 + 1 recorded seconds make 128000 data bytes; the 5 s spent away take none.
            Assert.Equal(Voice.Take(4 * 32000), Bytes(Assert.Single(Memos())).Skip(44));
        }

        [Fact]
        public void MemosAndTheTrialCountLastToTheNextStart()
        {
            Run(Record("one", 1).Concat(Record("two", 1)).ToArray());
            Assert.Equal(new[] { "one", "two" }, Memos().Select(m => m.Name));
            // A Run with no commands just starts the app, which already shows the trial limit
            // after two memos.
            Assert.Contains("voice recorder\nThe trial version is limited.", Run());
        }

        [Fact]
        public void WavHeaderSizesFollowTheStreamLength()
        {
            var stream = new MemoryStream();
            Functions.WriteWavHeader(stream, 16000);
            Assert.Equal(44, stream.Length);
            // Offset 28 is the byte rate, 16000 × 2.
            Assert.Equal(32000, BitConverter.ToInt32(stream.ToArray(), 28));
            stream.Write(new byte[32000]);
            Functions.UpdateWavHeader(stream);
            // After 32000 data bytes: RIFF size 32044 − 8 = 32036, data size 32000, and the
            // position left at the end.
            Assert.Equal((32036, 32000, 32044L), (BitConverter.ToInt32(stream.ToArray(), 4), BitConverter.ToInt32(stream.ToArray(), 40), stream.Position));
        }

        [Theory]
        [InlineData(0, "00:00")]
        [InlineData(1239, "02:03")]
        [InlineData(37000, "61:40")]
        public void RecordedTimeShowsMinutesAndSeconds(long deciSeconds, string shown)
        {
            Assert.Equal(shown, Functions.DisplayRecordedTime(deciSeconds));
        }
    }
}
