/*
 * Static helpers shared by recording and playback code. WriteWavHeader writes a 44-byte mono
 * 16-bit PCM WAV header whose two size fields are left at zero. After the sample bytes have been
 * appended behind that header, UpdateWavHeader fills those fields from the stream's final length,
 * so the two calls must come in that order on one seekable stream. The remaining helpers format
 * tenths of a second as mm:ss and switch idle detection back on.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Phone.Shell;

// This file contains commont functions

namespace WP7_VoiceRecorder.classes
{
    public class Functions
    {
        /// <summary>
        /// Fields are written back to back with no padding: bytes 0 to 11 hold the RIFF tag, size
        /// and WAVE tag, bytes 12 to 35 the fmt chunk, and bytes 36 to 43 the data tag and size.
        /// UpdateWavHeader rewrites offsets 4 and 40 of this layout.
        /// </summary>
        public static void WriteWavHeader(Stream stream, int sampleRate)
        {
            const int bitsPerSample = 16;
            // Two bytes per sample. With one channel this is also the block alignment and the
            // byte-rate multiplier, so 16000 Hz gives a byte rate of 32000.
            const int bytesPerSample = bitsPerSample / 8;
            // The tags are plain ASCII, so each GetBytes call yields exactly the four bytes
            // written.
            var encoding = System.Text.Encoding.UTF8;
            // ChunkID Contains the letters "RIFF" in ASCII form
            stream.Write(encoding.GetBytes("RIFF"), 0, 4);

            // ChunkSize 0 will be replaced by the length of the datastream. 
            stream.Write(BitConverter.GetBytes(0), 0, 4);

            // Format: Contains the letters "WAVE"
            stream.Write(encoding.GetBytes("WAVE"), 0, 4);

            // Subchunk1ID = "fmt "
            stream.Write(encoding.GetBytes("fmt "), 0, 4);

            // Subchunk1Size, 16 for PCM
            stream.Write(BitConverter.GetBytes(16), 0, 4);

            // AudioFormat, PCM = 1 (i.e. Linear quantization)
            stream.Write(BitConverter.GetBytes((short)1), 0, 2);

            // NumChannels Mono = 1
            stream.Write(BitConverter.GetBytes((short)1), 0, 2);

            // Microphone.SampleRate hz, SampleRate
            stream.Write(BitConverter.GetBytes(sampleRate), 0, 4);

            // ByteRate = SampleRate * NumChannels * BitsPerSample/8
            stream.Write(BitConverter.GetBytes(sampleRate * bytesPerSample), 0, 4);

            // BlockAlign NumChannels * BitsPerSample/8 
            stream.Write(BitConverter.GetBytes((short)(bytesPerSample)),0,2);

            // BitsPerSample 
            stream.Write(BitConverter.GetBytes((short)(bitsPerSample)), 0, 2);

            // Subchunk2ID Contains the letters "data"
            stream.Write(encoding.GetBytes("data"), 0, 4);

            // 0 will be replaced by the length of the datastream, also known as Subchunk2Size
            stream.Write(BitConverter.GetBytes(0), 0, 4);
        }

        /// <summary>
        /// The stream must start with the 44-byte header above. For a 32044-byte stream, ChunkSize
        /// becomes 32036 and the data size 32000.
        /// </summary>
        public static void UpdateWavHeader(Stream stream)
        {
            if (!stream.CanSeek) throw new Exception("Can't seek stream to update wav header");
            // The caller's position is restored at the end, so writing can continue from where it
            // was.
            var oldPos = stream.Position;

            // ChunkSize  36 + SubChunk2Size
            stream.Seek(4, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)stream.Length - 8), 0, 4);

            // Subchunk2Size == NumSamples * NumChannels * BitsPerSample/8 This is the number of bytes in the data.
            stream.Seek(40, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)stream.Length - 44), 0, 4);
            stream.Seek(oldPos, SeekOrigin.Begin);
        } 

        // Formatting string to recorded result
        public static string DisplayRecordedTime(long recordTimeInDeciSec)
        {
            // Retrieves a measured times in seconds
            long timeInSec = recordTimeInDeciSec / 10;

            // Calculate remainder value
            long remainder = timeInSec % 60; // Getting seconds
            // Tenths of a second are dropped first. For example, 1239 tenths give 123 s, a
            // remainder of 3 and 2 minutes, shown as "02:03". Hours are not split out, so 3700 s
            // shows as "61:40" and minutes above 99 print with three digits.
            var minTime = (timeInSec - remainder) / 60; // Getting Minutes

            string seconds = remainder.ToString();
            if (remainder.ToString().Length == 1)
            {
                seconds = "0" + seconds;
            }

            string min = minTime.ToString();
            if (minTime.ToString().Length == 1)
            {
                min = "0" + min;
            }

            return String.Format("{0}:{1}", min, seconds);
        }

        // This function is used to re-enable application lock screen
        public static void TryReenableApplicationIdleDetection()
        {
            // An InvalidOperationException from either setter is swallowed so the periodic caller
            // keeps running. If the first setter throws, the second is never reached.
            try
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
                PhoneApplicationService.Current.ApplicationIdleDetectionMode = IdleDetectionMode.Enabled;
            }
            catch (System.InvalidOperationException)
            {
            }
        }
    }
}
