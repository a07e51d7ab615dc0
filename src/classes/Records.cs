/*
 * An entry in the stored "Records" list. Playback finds it by Number and reads the file at
 * StreamLocation.
 */
using System;

namespace WP7_VoiceRecorder.classes
{
    // This file contains class that is saved to isolated storage
    public class Records
    {
        public int Number { get; set; }
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string StreamLocation { get; set; }
    }
}
