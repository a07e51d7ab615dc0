/*
 * Drives the page that adds two numbers through a local backup service. One test starts the
 * service on a temporary folder and checks both the sum shown and the memo file the folder
 * received. The other runs without a service and checks that the app reports the failure and can
 * still navigate.
 */
namespace WP7_VoiceRecorder.Tests
{
    public class BackupTests : Handset
    {
        /// <summary>
        /// Opens /test.xaml, types 2 and 3 and sends, so a reachable service answers "5".
        /// </summary>
        static readonly string[] Send = { "go /test.xaml", "type Number1TextBox 2", "type Number2TextBox 3", "tap send" };

        [Fact]
        public void SendBacksUpMemoOneAndShowsTheServicesAnswer()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // The finally block stops the listener even when an assert fails.
            var service = BackupService.Start("http://127.0.0.1:8037/BackupVoiceMemo/", folder);
            try
            {
                // With no memo saved yet, the send leaves the result empty and nothing reaches the
                // folder.
                Assert.Contains("ResultTextBox: \"\"\n", Screen(Run(Send)));
                Assert.Empty(Directory.GetFiles(folder));
                var output = Run(Record("one", 1).Concat(Send).ToArray());
                Assert.Contains("ResultTextBox: \"5\"\n", Screen(output));
                Assert.Equal(Bytes(Memos()[0]), File.ReadAllBytes(Path.Combine(folder, "testfileVanafPhone.txt")));
            }
            finally { service.Stop(); }
        }

        [Fact]
        public void SendWithoutNumbersOrToAServiceThatCantBeReachedKeepsTheAppGoing()
        {
            // Nothing is started on port 8037 here. The first send has empty numbers and leaves
            // the result blank, and the later send with 2 and 3 fails; "back" shows the app still
            // navigates.
            var output = Run(Record("one", 1).Concat(new[] { "go /test.xaml", "tap send" }).Concat(Send.Skip(1)).Append("back").ToArray());
            Assert.Contains("> tap send\n-- /test.xaml at 00:01.0 --\nVOICE RECORDER\ntest\nNumber1TextBox: \"\"\nNumber2TextBox: \"\"\nResultTextBox: \"\"\n", output);
            Assert.Contains("> tap send\n-- /test.xaml at 00:01.0 --\nVOICE RECORDER\ntest\nNumber1TextBox: \"2\"\nNumber2TextBox: \"3\"\nResultTextBox: \"Connection refused", output);
            Assert.Contains("> back\n-- /MainPage.xaml", output);
        }
    }
}
