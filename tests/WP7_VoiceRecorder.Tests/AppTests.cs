/*
 * Drives the voice recorder with typed commands given to Run and matches exact substrings of the
 * single text string it returns. The tests cover the screens opened from the menus, the review
 * question across launches, leaving and returning, the info page's store, browser and mail tasks
 * and its popup, and the errors logged for a failed navigation and an unhandled exception. Any
 * change in the printed wording breaks these assertions.
 */
using WP7_VoiceRecorder.resources;

namespace WP7_VoiceRecorder.Tests
{
    public class AppTests : Handset
    {
        [Fact]
        public void LaunchOpensMainPageAndTheMenusLeadToEveryPage()
        {
            var output = Run("tap records", "tap info", "tap new record", "back", "tap list");
            Assert.StartsWith("analytics: session started\n-- /MainPage.xaml", output);
            Assert.Contains(AppResx.TextReady, output);
            // Screen headers look like "-- /MainPage.xaml at 00:00.0 --", so the second
            // space-separated word is the page address.
            var screens = output.Split('\n').Where(l => l.StartsWith("-- /")).Select(l => l.Split(' ')[1]);
            // New record opens MainPage from Info. Back therefore shows Info again, not
            // RecordList, because the page last left is the one reopened.
            Assert.Equal(new[] { "/MainPage.xaml", "/RecordList.xaml", "/Info.xaml", "/MainPage.xaml", "/Info.xaml", "/RecordList.xaml" }, screens);
        }

        [Fact]
        public void FifthLaunchAsksForAReviewAgainAfterCancelAndNeverAfterOk()
        {
            var asked = new List<int>();
            // The launch count has to carry over from one Run to the next. Launch 5 answers
            // cancel, so the question comes back at launch 9. The ok there opens the review page,
            // and launches 10 and 11 are not asked again.
            for (int start = 1; start <= 11; start++)
            {
                var output = Run(start == 5 ? "cancel" : "ok");
                if (output.Contains(AppResx.TextReviewQuestion)) asked.Add(start);
                Assert.Equal(start == 9, output.Contains("store: opens the review page"));
            }
            Assert.Equal(new[] { 5, 9 }, asked);
        }

        [Fact]
        public void ReturningToTheAppChecksTheTrialAndStartsASessionAgain()
        {
            var output = Run("leave", "tap records", "return");
            Assert.Contains("> tap records\nthe app is not running", output);
            // The return after leave starts a new analytics session and shows MainPage at 00:00.0
            // again, with the ready text and the full app bar.
            Assert.EndsWith("> return\nanalytics: session started\n-- /MainPage.xaml at 00:00.0 --\nvoice recorder\nready\napp bar: (record), (pause), (stop) | menu: records, info\nthe app is closed\n", output);
        }

        [Fact]
        public void InfoPageOpensStoreBrowserMailAndTheAboutPopup()
        {
            var output = Run("tap info", "tap review", "tap get full version", "tap on the web", "tap about",
                "tap hyperlinkButtonEmail", "tap hyperlinkButtonWebsite", "back", "tap about", "tap close");
            Assert.Contains("> tap info\n-- /Info.xaml at 00:00.0 --\nVOICE MEMO RECORDER\ninfo\nRecords voice memos, saves them under a name and plays them back.\n"
                + "The trial version saves two memos of at most 60 seconds.\n", output);
            Assert.Contains("popup:\nvoice memo recorder\nemail\n[hyperlinkButtonEmail: support@recorder-studio.example]\nversion 1.0\nEnglish\nwebsite\n[hyperlinkButtonWebsite:", output);
            Assert.Contains("> tap review\nstore: opens the review page", output);
            Assert.Contains("> tap get full version\nstore: opens the detail page", output);
            Assert.Contains("> tap on the web\nbrowser: opens http://www.recorder-studio.example", output);
            Assert.Contains("> tap hyperlinkButtonEmail\nmail: to support@recorder-studio.example, subject Voice Memo Recorder support", output);
            Assert.Contains("> tap hyperlinkButtonWebsite\nbrowser: opens http://www.recorder-studio.example", output);
            // The slice runs from the back command to the next tap about. Back, pressed while the
            // popup is open, must redraw Info without the popup.
            var back = output.Substring(output.IndexOf("> back"), output.IndexOf("> tap about", output.IndexOf("> back")) - output.IndexOf("> back"));
            Assert.Contains("-- /Info.xaml", back);
            Assert.DoesNotContain("popup:", back);
            Assert.DoesNotContain("popup:", Screen(output));
        }

        [Fact]
        public void AFailedNavigationAndAnUnhandledExceptionAreLoggedAsErrors()
        {
            var output = Run("go /NoSuchPage.xaml", "go /PlayRecord.xaml?number=9");
            Assert.Contains("> go /NoSuchPage.xaml\nanalytics: event Error\n  errormessage: No XAML was found at the location '/NoSuchPage.xaml'.\n  errorstacktrace:    at ", output);
            Assert.Contains("> go /PlayRecord.xaml?number=9\nanalytics: event Error\n  errormessage: Object reference not set to an instance of an object.\n  errorstacktrace:    at ", output);
            // The stack trace logged for the NullReferenceException must name
            // PlayRecord.StartPlayingRecord.
            Assert.Contains("at WP7_VoiceRecorder.PlayRecord.StartPlayingRecord", output);
        }
    }
}
