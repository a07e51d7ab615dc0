// Stand-in for the phone itself: loads the app as the phone would, keeps virtual time, and takes
// typed commands, one a line, printing what is on screen after each:
//   tap NAME-OR-TEXT, type NAME TEXT, slide NAME VALUE, wait SECONDS, back, leave, return, go ADDRESS
// A dialog takes ok or cancel as the next line; the end of the input closes the app.
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Audio;

namespace PhoneStandIn
{
    public static class Device
    {
        public static TextWriter Out = Console.Out;
        public static TextReader In = Console.In;
        public static TimeSpan Now;
        internal static readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();
        internal static Dictionary<string, object> State;
        internal static PhoneApplicationFrame Frame;
        static Assembly appAssembly;
        static Application app;
        static (Uri Page, List<Uri> Back) left;

        public static void Run(Assembly assembly, TextReader input, TextWriter output)
        {
            (appAssembly, In, Out, Now, State) = (assembly, input, output, TimeSpan.Zero, new Dictionary<string, object>());
            Microphone.Default = new Microphone();
            IsolatedStorageSettings.Drop();
            Guard(() =>
            {
                Start();
                PhoneApplicationService.Current.RaiseLaunching();
                Frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            });
            Print();
            for (string line; (line = In.ReadLine()) != null;)
            {
                if (line.Trim() == "") continue;
                Out.WriteLine("> " + line);
                Guard(() => Command(line.Trim()));
                Print();
            }
            if (app != null) Guard(Close);
        }

        static void Start()
        {
            var type = appAssembly.GetTypes().Single(t => t.IsSubclassOf(typeof(Application)));
            app = (Application)Unwrapped(() => Activator.CreateInstance(type));
            foreach (var service in app.ApplicationLifetimeObjects.OfType<IApplicationService>())
                service.StartService(new ApplicationServiceContext());
        }

        // An exception that escapes a handler goes to Application.UnhandledException; unhandled, it ends the app.
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) when (app != null)
            {
                if (app.Handle(e)) return;
                Out.WriteLine($"the app ends on {e.GetType().Name}: {e.Message}");
                Drop();
            }
        }

        internal static object Unwrapped(Func<object> create)
        {
            try { return create(); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Throw(e.InnerException); throw; }
        }

        static void Command(string line)
        {
            var words = line.Split(' ', 2);
            var rest = words.ElementAtOrDefault(1) ?? "";
            if (app == null && words[0] != "return" && words[0] != "wait")
            {
                Out.WriteLine("the app is not running");
                return;
            }
            switch (words[0])
            {
                case "tap": Tap(rest); break;
                case "type":
                    if (Find<TextBox>(rest.Split(' ')[0]) is TextBox box) box.Text = rest.Split(' ', 2).ElementAtOrDefault(1) ?? "";
                    break;
                case "slide":
                    if (Find<Slider>(rest.Split(' ')[0]) is not Slider slider) break;
                    slider.Value = double.Parse(rest.Split(' ')[1], System.Globalization.CultureInfo.InvariantCulture);
                    slider.RaiseMouseLeave();
                    break;
                case "wait": Wait(TimeSpan.FromSeconds(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture))); break;
                case "back": if (!Frame.GoBack()) Close(); break;
                case "go": Frame.Navigate(new Uri(rest, UriKind.Relative)); break;
                case "leave": Leave(); break;
                case "return": if (app == null && left.Page != null) Return(); break;
                default: Out.WriteLine("unknown command: " + line); break;
            }
        }

        static void Tap(string target)
        {
            var button = Shown(Frame.Page).OfType<Button>().FirstOrDefault(b => b.Name == target || b.Content as string == target);
            var bar = Frame.Page.ApplicationBar;
            var item = bar?.IsVisible == true ? bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(i => i.Text == target) : null;
            if (button != null) button.RaiseClick();
            else if (item != null) item.RaiseClick();
            else Out.WriteLine("nothing to tap: " + target);
        }

        static T Find<T>(string name) where T : FrameworkElement
        {
            var element = Shown(Frame.Page).OfType<T>().FirstOrDefault(e => e.Name == name);
            if (element == null) Out.WriteLine("nothing named " + name);
            return element;
        }

        // Time passes: the microphone fills its buffers and the timers tick, in order.
        static void Wait(TimeSpan span)
        {
            // Virtual time moves only here, jumping from one due event to the next. Timers and
            // microphone buffers therefore fire only during a wait command, unlike on a device,
            // where time runs on its own. When a buffer and a timer are due at the same moment,
            // the microphone goes first.
            var end = Now + span;
            while (app != null)
            {
                var microphone = Microphone.Default;
                var timer = Timers.OrderBy(t => t.Due).FirstOrDefault();
                var next = microphone.State == MicrophoneState.Started ? microphone.Due : TimeSpan.MaxValue;
                if (timer != null && timer.Due < next) next = timer.Due;
                if (next > end) break;
                Now = next;
                if (next == microphone.Due && microphone.State == MicrophoneState.Started) microphone.Fill();
                else timer.RaiseTick();
            }
            Now = end;
        }

        // Leaving the app: the page is left, Deactivated raised and the app dropped; State stays.
        static void Leave()
        {
            // Unlike a real phone, which may keep a left app in memory and resume it, leaving here
            // always drops the App, its timers and the microphone. Return then always builds a new
            // instance and re-creates the top page, as after tombstoning.
            Frame.Page.NavigatedFrom();
            PhoneApplicationService.Current.RaiseDeactivated();
            IsolatedStorageSettings.ApplicationSettings.Save();
            Drop();
            left = (Frame.Page.Address, Frame.BackStack.Select(b => b.Address).ToList());
        }

        // Coming back builds a new App, raises Activated and re-creates the top page from its address.
        static void Return()
        {
            Start();
            PhoneApplicationService.Current.RaiseActivated();
            Frame.BackStack.AddRange(left.Back.Select(a => (a, (PhoneApplicationPage)null)));
            var page = Frame.Create(left.Page);
            if (page != null) Frame.Show(page);
        }

        static void Close()
        {
            Frame.Page?.NavigatedFrom();
            PhoneApplicationService.Current.RaiseClosing();
            IsolatedStorageSettings.ApplicationSettings.Save();
            Drop();
            Out.WriteLine("the app is closed");
        }

        static void Drop()
        {
            Timers.Clear();
            Microphone.Default.Drop();
            IsolatedStorageSettings.Drop();
            app = null;
            left = default;
        }

        static IEnumerable<UIElement> Shown(UIElement element)
        {
            if (element == null || element.Visibility != Visibility.Visible || element is Popup { IsOpen: false }) yield break;
            yield return element;
            var children = element switch
            {
                Panel panel => panel.Children,
                Popup popup => new[] { popup.Child },
                ContentControl control and not Button when control.Content is UIElement content => new[] { content },
                _ => Enumerable.Empty<UIElement>()
            };
            foreach (var shown in children.SelectMany(Shown).ToList()) yield return shown;
        }

        static void Print()
        {
            if (app == null || Frame.Page == null)
            {
                Out.WriteLine("-- the app is not running --");
                return;
            }
            Out.WriteLine($"-- {Frame.Page.Address} at {Now:mm\\:ss\\.f} --");
            foreach (var element in Shown(Frame.Page))
            {
                var text = element switch
                {
                    TextBlock block => block.Text,
                    Button button => $"[{button.Name}: {button.Content as string ?? "image"}]",
                    TextBox box => $"{box.Name}: \"{box.Text}\"",
                    Slider slider => $"{slider.Name}: {slider.Value} of {slider.Maximum}",
                    Popup => "popup:",
                    _ => null
                };
                if (!string.IsNullOrEmpty(text)) Out.WriteLine(text);
            }
            var bar = Frame.Page.ApplicationBar;
            if (bar?.IsVisible == true)
                Out.WriteLine("app bar: " + string.Join(", ", bar.Buttons.Cast<ApplicationBarMenuItem>().Select(b => "(" + b.Text + ")"))
                    + " | menu: " + string.Join(", ", bar.MenuItems.Cast<ApplicationBarMenuItem>().Select(i => i.Text)));
        }
    }
}
