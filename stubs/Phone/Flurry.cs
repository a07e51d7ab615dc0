// Stand-in for the Flurry analytics SDK (FlurryWP7SDK): prints each session and each event with
// its parameters instead of sending them.
using PhoneStandIn;

namespace FlurryWP7SDK
{
    public static class Api
    {
        public static void StartSession(string apiKey) { Device.Out.WriteLine("analytics: session started"); }

        public static void LogEvent(string eventName, List<Models.Parameter> parameters, bool timed)
        {
            Device.Out.WriteLine($"analytics: event {eventName}" + string.Concat(parameters.Select(p => $"\n  {p.Name}: {p.Value}")));
        }
    }
}

namespace FlurryWP7SDK.Models
{
    public class Parameter
    {
        public Parameter(string name, string value) { Name = name; Value = value; }
        public string Name { get; }
        public string Value { get; }
    }
}
