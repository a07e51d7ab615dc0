// Stand-in for Silverlight for Windows Phone (System.Windows.*): the members the app uses, kept as
// plain objects that the phone stand-in (Phone.cs) shows as text and drives with typed taps.
using System.Collections;
using System.Windows.Input;
using System.Windows.Media;
using PhoneStandIn;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; internal set; }
        public Application() { Current = this; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public UIElement RootVisual { get; set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        internal bool Handle(Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = e };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class ResourceDictionary : Dictionary<object, object> { }
    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }
    public class Settings { public bool EnableFrameRateCounter { get; set; } }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; internal set; }
        public bool Handled { get; set; }
    }

    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);
        void StopService();
    }

    public class ApplicationServiceContext { }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        // Prints the text and reads the answer, ok or cancel, as the next input line.
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            // The button argument is ignored here, and any answer but ok gives Cancel, including
            // no input at all, even for an OK-only box. On the phone, a Cancel button is shown
            // only for OKCancel.
            Device.Out.WriteLine($"dialog {caption}: {text} [ok/cancel]");
            var answer = Device.In.ReadLine()?.Trim();
            Device.Out.WriteLine("> " + answer);
            return answer == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    public enum Visibility { Visible, Collapsed }
    public enum TextWrapping { NoWrap, Wrap }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left, Top, Right, Bottom;
    }

    public class DependencyProperty { }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        /// <summary>
        /// Values are stored, but this stub has no GetValue, unlike Silverlight's DependencyObject,
        /// so nothing set through SetValue can be read back.
        /// </summary>
        public void SetValue(DependencyProperty property, object value) { values[property] = value; }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public event MouseEventHandler MouseLeave;
        internal void RaiseMouseLeave() { MouseLeave?.Invoke(this, new MouseEventArgs()); }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public Thickness Margin { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public event RoutedEventHandler Unloaded;
        internal void RaiseUnloaded() { Unloaded?.Invoke(this, new RoutedEventArgs()); }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs { }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Foreground { get; set; }
        public Brush BorderBrush { get; set; }
    }

    public class ContentControl : Control { public object Content { get; set; } }
    public class UserControl : ContentControl { }
    public class ScrollViewer : ContentControl { }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class HyperlinkButton : Button { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public Brush Foreground { get; set; }
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
        public bool IsReadOnly { get; set; }
    }

    public class Image : FrameworkElement { public ImageSource Source { get; set; } }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
        public Brush Background { get; set; }
    }

    public class StackPanel : Panel { }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = new DependencyProperty();
        public static readonly DependencyProperty ColumnProperty = new DependencyProperty();
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
    }

    public class RowDefinition { public double MaxHeight { get; set; } }
    public class ColumnDefinition { }

    // The value stays between Minimum and Maximum, as a Silverlight range does.
    public class Slider : Control
    {
        double value, maximum = 10;
        /// <summary>
        /// Setting Minimum here neither re-clamps Value nor raises Maximum. Silverlight's RangeBase
        /// coerces both when Minimum changes. In this stub only a new Maximum clamps Value again.
        /// </summary>
        public double Minimum { get; set; }
        public double Maximum { get => maximum; set { maximum = value; Value = this.value; } }
        public double Value { get => value; set => this.value = Math.Max(Minimum, Math.Min(Maximum, value)); }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        public bool IsOpen { get; set; }
        public UIElement Child { get; set; }
    }
}

namespace System.Windows.Media
{
    public class Brush { }
    public class ImageSource { }
    /// <summary>
    /// A color here is only a name. Silverlight's Color holds A, R, G and B bytes, and Colors
    /// returns those values.
    /// </summary>
    public struct Color { public string Name; }
    public static class Colors
    {
        public static Color White => new Color { Name = "White" };
        public static Color Black => new Color { Name = "Black" };
    }
    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; }
    }
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception) { Uri = uri; Exception = exception; }
        public Uri Uri { get; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }
        public bool Navigate(Uri source) { return frame.Navigate(source); }
    }
}

namespace System.Windows.Threading
{
    // Ticks in the phone stand-in's virtual time, as `wait` lets it pass.
    public class DispatcherTimer
    {
        internal TimeSpan Due;
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;
        public bool IsEnabled => Device.Timers.Contains(this);
        public void Start()
        {
            Due = Device.Now + Interval;
            if (!IsEnabled) Device.Timers.Add(this);
        }
        public void Stop() { Device.Timers.Remove(this); }
        internal void RaiseTick()
        {
            Due += Interval;
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
