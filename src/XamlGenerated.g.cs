// What the Windows Phone XAML build generates for each page: a field per x:Name, and
// InitializeComponent loading the page's XAML (through the stand-in's XAML reader).

namespace WP7_VoiceRecorder
{
    public partial class App : System.Windows.Application
    {
        public void InitializeComponent()
        {
            PhoneStandIn.XamlReader.Load(this, "App.xaml");
        }
    }

    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.StackPanel TitlePanel;
        internal System.Windows.Controls.TextBlock PageTitle;
        internal System.Windows.Controls.Grid ContentPanel;
        internal System.Windows.Controls.TextBlock textBlockTrial;
        internal System.Windows.Controls.StackPanel StackPanelSave;
        internal System.Windows.Controls.TextBlock TextSaveIt;
        internal System.Windows.Controls.TextBox textBoxFileName;
        internal System.Windows.Controls.Button buttonSave;
        internal System.Windows.Controls.StackPanel StackPanelStatus;
        internal System.Windows.Controls.TextBlock TextStatus;
        internal System.Windows.Controls.Button ButtonPlay;
        internal System.Windows.Controls.TextBlock TextRecordedTime;
        internal System.Windows.Controls.Button buttonGetFullVersion;

        public void InitializeComponent()
        {
            PhoneStandIn.XamlReader.Load(this, "MainPage.xaml");
        }
    }

    public partial class RecordList : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.StackPanel TitlePanel;
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        internal System.Windows.Controls.TextBlock PageTitle;
        internal System.Windows.Controls.Grid ContentPanel;
        internal System.Windows.Controls.ScrollViewer ScrollViewer1;
        internal System.Windows.Controls.Grid GridRecords;
        internal Microsoft.Phone.Shell.ApplicationBar ApplicationBarName;

        public void InitializeComponent()
        {
            PhoneStandIn.XamlReader.Load(this, "RecordList.xaml");
        }
    }

    public partial class Info : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.StackPanel TitlePanel;
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        internal System.Windows.Controls.TextBlock PageTitle;
        internal System.Windows.Controls.Grid ContentPanel;
        internal System.Windows.Controls.TextBlock textBlock1;
        internal System.Windows.Controls.TextBlock textBlockTrial;
        internal System.Windows.Controls.Button buttonReview;
        internal System.Windows.Controls.Button buttonAbout;
        internal System.Windows.Controls.Button buttonGetFullVersion;
        internal System.Windows.Controls.Button buttonOnTheWeb;
        internal System.Windows.Controls.Primitives.Popup popupOptions;
        internal System.Windows.Controls.Grid LayoutAbout;
        internal System.Windows.Controls.TextBlock textBlock2;
        internal System.Windows.Controls.TextBlock textBlock5;
        internal System.Windows.Controls.HyperlinkButton hyperlinkButtonEmail;
        internal System.Windows.Controls.TextBlock textBlock3;
        internal System.Windows.Controls.TextBlock textBlock3b;
        internal System.Windows.Controls.TextBlock textBlock4;
        internal System.Windows.Controls.HyperlinkButton hyperlinkButtonWebsite;
        internal System.Windows.Controls.Button buttonClose;
        internal Microsoft.Phone.Shell.ApplicationBar ApplicationBarName;

        public void InitializeComponent()
        {
            PhoneStandIn.XamlReader.Load(this, "Info.xaml");
        }
    }

    public partial class PlayRecord : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.StackPanel TitlePanel;
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        internal System.Windows.Controls.TextBlock PageTitle;
        internal System.Windows.Controls.Grid ContentPanel;
        internal System.Windows.Controls.TextBlock textBlockTrial;
        internal System.Windows.Controls.Button buttonGetFullVersion;
        internal System.Windows.Controls.TextBlock textBlockName;
        internal System.Windows.Controls.Slider TimeSlider;
        internal System.Windows.Controls.TextBlock ZeroTime;
        internal System.Windows.Controls.TextBlock EndTime;
        internal Microsoft.Phone.Shell.ApplicationBar ApplicationBarName;

        public void InitializeComponent()
        {
            PhoneStandIn.XamlReader.Load(this, "PlayRecord.xaml");
        }
    }

    public partial class Test : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.StackPanel TitlePanel;
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        internal System.Windows.Controls.TextBlock PageTitle;
        internal System.Windows.Controls.Grid ContentPanel;
        internal System.Windows.Controls.TextBox Number1TextBox;
        internal System.Windows.Controls.TextBox Number2TextBox;
        internal System.Windows.Controls.TextBox ResultTextBox;
        internal System.Windows.Controls.Button button1;

        public void InitializeComponent()
        {
            PhoneStandIn.XamlReader.Load(this, "test.xaml");
        }
    }
}
