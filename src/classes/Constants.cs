/*
 * Shared key strings for stored settings and an enum of recorder states, where Stop is zero and
 * Play, Pause and Record follow as 1 to 3.
 */
namespace WP7_VoiceRecorder.classes
{
    public static class Constants
    {
        public const string KeyStorageRecords = "Records";
        public const string KeyRecordTotal = "RecordTotal";
        public const string KeyRecordNumber = "KeyRecordNumber";
        public const string KeyPosition = "KeyPosition";
        public const string KeyTotalTime = "KeyTotalTime";

        public enum StateOfRecord
        {
            Stop = 0,
            Play,
            Pause,
            Record
        }
    }
}
