// Stand-in for the Windows Phone SDK (Microsoft.Phone.*) and its IsolatedStorageSettings: pages,
// the frame, the app bar, the application service, the licence and the launcher tasks. The tasks
// print what the phone would open; the licence always answers trial, as an unpaid store does.
using System.Collections;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using PhoneStandIn;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public IApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; } = new NavigationContext();
        internal Uri Address;
        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
        internal void NavigatedTo() { OnNavigatedTo(new NavigationEventArgs(Address)); }
        internal void NavigatedFrom() { OnNavigatedFrom(new NavigationEventArgs(Address)); }
        internal bool BackKeyPress() { var e = new CancelEventArgs(); OnBackKeyPress(e); return e.Cancel; }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        internal readonly List<(Uri Address, PhoneApplicationPage Page)> BackStack = new List<(Uri, PhoneApplicationPage)>();
        public PhoneApplicationFrame() { Device.Frame = this; }
        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;
        internal PhoneApplicationPage Page => Content as PhoneApplicationPage;

        // Finds the page's XAML by its address, creates its x:Class and shows it.
        public bool Navigate(Uri source)
        {
            // Silverlight's Navigate only starts the navigation, and the page appears after the
            // call has returned. This stub creates and shows the page, with OnNavigatedFrom,
            // OnNavigatedTo and Navigated raised, before Navigate returns.
            var page = Create(source);
            if (page == null) return false;
            if (Page != null) BackStack.Add((Page.Address, Page));
            Show(page);
            return true;
        }

        internal PhoneApplicationPage Create(Uri source)
        {
            var parts = source.OriginalString.Split('?');
            var assembly = Application.Current.GetType().Assembly;
            var name = XamlReader.ClassOf(assembly, parts[0].TrimStart('/'));
            var type = name == null ? null : assembly.GetType(name);
            if (type == null)
            {
                try { throw new InvalidOperationException($"No XAML was found at the location '{parts[0]}'."); }
                catch (InvalidOperationException e) { NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source, e)); }
                return null;
            }
            var page = (PhoneApplicationPage)Device.Unwrapped(() => Activator.CreateInstance(type));
            page.Address = source;
            page.NavigationService = new NavigationService(this);
            foreach (var pair in parts.Skip(1).SelectMany(q => q.Split('&')).Select(p => p.Split('=')))
                page.NavigationContext.QueryString[pair[0]] = Uri.UnescapeDataString(pair.ElementAtOrDefault(1) ?? "");
            return page;
        }

        internal void Show(PhoneApplicationPage page)
        {
            Page?.NavigatedFrom();
            (Page?.Content as FrameworkElement)?.RaiseUnloaded();
            Content = page;
            page.NavigatedTo();
            Navigated?.Invoke(this, new NavigationEventArgs(page.Address));
        }

        // Back asks the page first; on the first page it closes the app.
        internal bool GoBack()
        {
            if (Page.BackKeyPress()) return true;
            if (BackStack.Count == 0) return false;
            var (address, page) = BackStack[^1];
            BackStack.RemoveAt(BackStack.Count - 1);
            page ??= Create(address);
            if (page != null) Show(page);
            return true;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService : IApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        // The phone keeps the State while the app is gone, and drops it when the app closes.
        public IDictionary<string, object> State => Device.State;
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;
        public void StartService(ApplicationServiceContext context) { }
        public void StopService() { }
        internal void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }
        internal void RaiseActivated() { Activated?.Invoke(this, new ActivatedEventArgs()); }
        internal void RaiseDeactivated() { Deactivated?.Invoke(this, new DeactivatedEventArgs()); }
        internal void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
    }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public class LicenseInformation
    {
        public bool IsTrial() { return true; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceReviewTask { public void Show() { Device.Out.WriteLine("store: opens the review page"); } }
    public class MarketplaceDetailTask { public void Show() { Device.Out.WriteLine("store: opens the detail page"); } }

    public class WebBrowserTask
    {
        public string URL { get; set; }
        public void Show() { Device.Out.WriteLine("browser: opens " + URL); }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public void Show() { Device.Out.WriteLine($"mail: to {To}, subject {Subject}"); }
    }
}

namespace System.IO.IsolatedStorage
{
    // The app's settings, kept in its isolated store: each value with its type, written by Save.
    public class IsolatedStorageSettings
    {
        const string FileName = "__ApplicationSettings";
        static IsolatedStorageSettings current;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings => current ??= Load();
        internal static void Drop() { current = null; }

        static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists(FileName))
            {
                using var stream = store.OpenFile(FileName, FileMode.Open);
                foreach (var (key, entry) in JsonSerializer.Deserialize<Dictionary<string, string[]>>(stream))
                    settings.values[key] = JsonSerializer.Deserialize(entry[1], Type.GetType(entry[0]));
            }
            return settings;
        }

        public void Save()
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            using var stream = store.CreateFile(FileName);
            JsonSerializer.Serialize(stream, values.ToDictionary(v => v.Key,
                v => new[] { v.Value.GetType().AssemblyQualifiedName, JsonSerializer.Serialize(v.Value, v.Value.GetType()) }));
        }

        public bool Contains(string key) { return values.ContainsKey(key); }
        /// <summary>
        /// Here the indexer has no setter, so only Add and Remove change values. The public
        /// IsolatedStorageSettings indexer also adds or replaces a value.
        /// </summary>
        public object this[string key] => values[key];
        public void Add(string key, object value) { values.Add(key, value); }
        public bool Remove(string key) { return values.Remove(key); }
    }
}
