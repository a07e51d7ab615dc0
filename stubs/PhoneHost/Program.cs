// Stand-in for the phone itself: starts the voice memo recorder on the phone stand-in and takes
// typed taps from the console (see stubs/Phone/Phone.cs for the commands).
PhoneStandIn.Device.Run(typeof(WP7_VoiceRecorder.App).Assembly, System.Console.In, System.Console.Out);
