/*
 * Covers the memo list and the play page: deleting after a confirm prompt, playing, pausing,
 * resuming, stopping and seeking through the speaker, seeking in a memo under one second, and
 * resuming a saved position only when the same memo is reopened. Three of the four tests first
 * save memos of 2 s and 6 s, which are 64044 and 192044 bytes, leaving the clock at 00:08.0.
 */
namespace WP7_VoiceRecorder.Tests
{
    public class PlaybackTests : Handset
    {
        /// <summary>
        /// Ends on the record list, where the play and delete buttons are numbered by memo.
        /// </summary>
        static readonly string[] TwoMemos = Record("one", 2).Concat(Record("two", 6)).Append("tap records").ToArray();

        [Fact]
        public void RecordListShowsARowAMemoAndDeletesAfterOk()
        {
            var output = Run(TwoMemos.Concat(new[] { "tap delete1", "cancel", "tap delete1", "ok" }).ToArray());
            Func<int, string> row = n => $"\n{DateTime.Today:yyyy-MM-dd}\n[play{n}: image]\n[delete{n}: image]\n";
            // Cancel leaves both rows.
            Assert.Contains("> cancel\n-- /RecordList.xaml at 00:08.0 --\nVOICE MEMO RECORDER\nrecords\none" + row(1) + "two" + row(2), output);
            // After ok, the remaining row keeps its number 2, so memos are not renumbered.
            Assert.EndsWith("> ok\n-- /RecordList.xaml at 00:08.0 --\nVOICE MEMO RECORDER\nrecords\ntwo" + row(2) + "app bar:  | menu: new record, info\nthe app is closed\n", output);
            Assert.Equal("two", Assert.Single(Memos()).Name);
            using var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication();
            // The deleted memo's wav file is gone from the store too, leaving only memo two's
            // file.
            Assert.Equal(new[] { Memos()[0].StreamLocation }, store.GetFileNames("*-*.wav"));
        }

        [Fact]
        public void PlayRecordPlaysPausesResumesStopsAndSeeks()
        {
            var output = Run(TwoMemos.Concat(new[] { "tap play2", "tap play", "wait 3", "tap pause", "wait 2", "tap play", "tap stop", "slide TimeSlider 3", "tap play" }).ToArray());
            // 192044 = 44 + 6 × 32000, the whole file including its header.
            Assert.Contains("> tap play2\nspeaker: plays 192044 bytes from byte 0 (6 s)\n-- /PlayRecord.xaml?number=2", output);
            // Play on the play page stops the current sound and starts over from byte 0.
            Assert.Contains("> tap play\nspeaker: stops\nspeaker: plays 192044 bytes from byte 0 (6 s)\n-- /PlayRecord.xaml?number=2", output);
            Assert.Contains("> wait 3\n-- /PlayRecord.xaml?number=2 at 00:11.0 --\nVOICE MEMO RECORDER\nplay record\n" +
                "The trial version is limited. Get the full version to record more.\n[buttonGetFullVersion: get full version]\nTimeSlider: 2 of 6\n00:02\n00:06\n", output);
            // Pausing and then resuming keep the same 3 s left; the 2 s wait while paused uses
            // none of it.
            Assert.Contains("> tap pause\nspeaker: pauses, 3 s left\n", output);
            Assert.Contains("> tap play\nspeaker: resumes, 3 s left\n", output);
            Assert.Contains("> tap stop\nspeaker: stops\n-- /PlayRecord.xaml?number=2 at 00:13.0 --\nVOICE MEMO RECORDER\nplay record\n" +
                "The trial version is limited. Get the full version to record more.\n[buttonGetFullVersion: get full version]\nTimeSlider: 0 of 6\n00:00\n", output);
            // Sliding to 3 of 6 seeks by a fraction of the whole file: 192044 × 3 / 6 = 96022
            // bytes skipped and 96022 played.
            Assert.Contains("> slide TimeSlider 3\nspeaker: plays 96022 bytes from byte 96022 (3 s)\n", output);
            // Play right after the seek sends nothing to the speaker.
            Assert.Contains("> tap play\n-- /PlayRecord.xaml?number=2 at 00:13.0 --", output);
        }

        [Fact]
        public void PlayRecordSeeksInAMemoShorterThanASecond()
        {
            var output = Run("tap record", "wait 0.5", "tap stop", "type textBoxFileName short", "tap save", "tap play1", "slide TimeSlider 0");
            // A 0.5 s memo is 44 + 16000 = 16044 bytes. Sliding to 0 restarts it, and the duration
            // keeps its fraction.
            Assert.Contains("> slide TimeSlider 0\nspeaker: stops\nspeaker: plays 16044 bytes from byte 0 (0.5 s)\n-- /PlayRecord.xaml?number=1", output);
        }

        [Fact]
        public void PlayRecordResumesTheSavedPositionOnlyForTheSameMemo()
        {
            var output = Run(TwoMemos.Concat(new[] { "tap play2", "wait 3", "tap info", "back", "go /PlayRecord.xaml?number=1", "tap info", "tap list", "tap play2" }).ToArray());
            // Returning from the info page resumes memo two at slider position 2 of 6; the 64016
            // skipped and 128028 played bytes add up to the whole 192044.
            Assert.Contains("> back\nspeaker: plays 128028 bytes from byte 64016 (4 s)\n", output);
            Assert.Contains("TimeSlider: 2 of 6\n00:02\n00:06\n", output.Substring(output.IndexOf("> back")));
            // Another memo starts from byte 0: 64044 bytes, 2 s.
            Assert.Contains("> go /PlayRecord.xaml?number=1\nspeaker: stops\nspeaker: plays 64044 bytes from byte 0 (2 s)\n", output);
            // Once memo one has been played, memo two starts from byte 0 again.
            Assert.Contains("> tap play2\nspeaker: plays 192044 bytes from byte 0 (6 s)\n", output);
        }
    }
}
