/*
 * Info page that adapts its layout to the trial flag and hands each button off to a phone task:
 * the Marketplace review or detail page, the web browser, or a support e-mail. The about button
 * opens a popup, which its close button or the hardware Back key shuts again. The menu items
 * navigate to the recorder page and the record list.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace WP7_VoiceRecorder
{
    public partial class Info : PhoneApplicationPage
    {
        public Info()
        {
            InitializeComponent();
            // Must come after InitializeComponent, since it moves and hides the named controls
            // that the XAML load creates.
            CheckTrial();
        }

        private void CheckTrial()
        {
            // The trial check runs only once, in the constructor. In trial mode the
            // get-full-version button goes in at top 385, and the review, about and web buttons
            // sit 50, 50 and 45 pixels lower than in the full layout to make room.
            if (App.IsTrial)
            {
                buttonGetFullVersion.Visibility = Visibility.Visible;
                textBlockTrial.Visibility = Visibility.Visible;
                buttonReview.Margin = new Thickness(80, 450, 0, 0);
                buttonAbout.Margin = new Thickness(310, 450, 0, 0);
                buttonGetFullVersion.Margin = new Thickness(74, 385, 0, 0);
                buttonOnTheWeb.Margin = new Thickness(74, 515, 0, 0);
                return;
            }

            // The full layout leaves the get-full-version button's margin alone because that
            // button is collapsed.
            buttonGetFullVersion.Visibility = Visibility.Collapsed;
            textBlockTrial.Visibility = Visibility.Collapsed;
            buttonReview.Margin = new Thickness(80, 400, 0, 0);
            buttonAbout.Margin = new Thickness(310, 400, 0, 0);
            buttonOnTheWeb.Margin = new Thickness(74, 470, 0, 0);
        }

        private void menuItemNewRecord_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void menuItemList_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/RecordList.xaml", UriKind.Relative));
        }

        private void buttonAbout_Click(object sender, RoutedEventArgs e)
        {
            popupOptions.Visibility = Visibility.Visible;
            popupOptions.IsOpen = true;
        }

        private void buttonReview_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceReviewTask reviewTask = new MarketplaceReviewTask();
            reviewTask.Show();
        }

        private void buttonOnTheWeb_Click(object sender, RoutedEventArgs e)
        {
            ShowWebsite();
        }

        private void buttonGetFullVersion_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceDetailTask detailTask = new MarketplaceDetailTask();
            detailTask.Show();
        }

        private void ShowWebsite()
        {
            WebBrowserTask browserTask = new WebBrowserTask { URL = "http://www.recorder-studio.example" };
            browserTask.Show();
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            popupOptions.IsOpen = false;
        }

        private void hyperlinkButtonEmail_Click(object sender, RoutedEventArgs e)
        {
            EmailComposeTask emailTask = new EmailComposeTask
            {
                To = "support@recorder-studio.example",
                Subject = "Voice Memo Recorder support"
            };
            emailTask.Show();
        }

        private void hyperlinkButtonWebsite_Click(object sender, RoutedEventArgs e)
        {
            ShowWebsite();
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (popupOptions.IsOpen)
            {
                // While the popup is open, Back only closes it and the page stays; otherwise the
                // default back navigation goes ahead.
                e.Cancel = true;
                popupOptions.IsOpen = false;
            }
        }
    }
}
