/*
 * Sets up the application. On every launch and activation it reads the trial flag from the license
 * and starts an analytics session. It counts launches in isolated storage so it can ask once for a
 * store review. Unhandled exceptions and navigation failures are logged as "Error" events with
 * their message and stack trace. The frame is created in the constructor but becomes the root
 * visual only after its first navigation.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using WP7_VoiceRecorder.resources;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Tasks;
using WP7_VoiceRecorder.classes;
using FlurryWP7SDK; // This is for analysis
using FlurryWP7SDK.Models;

namespace WP7_VoiceRecorder
{
    public partial class App : Application
    {
        // For Flurry Analytics 
        public const string ApiKeyValue = "YOUR_FLURRY_API_KEY";
        /// <summary>
        /// Static so that pages can read it. It stays false until DetermineIsTrail runs at launch
        /// or activation.
        /// </summary>
        public static bool IsTrial { get; private set; }
        private void DetermineIsTrail()
        {
            // The license is queried again on each call, so the flag reflects the license state at
            // that moment.
            var license = new LicenseInformation();
            IsTrial = license.IsTrial();
        }

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// The same application settings store the pages use; here it holds the launch count.
        /// </summary>
        private IsolatedStorageSettings _settings = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            // XNA's FrameworkDispatcher must be updated regularly for the microphone and the sounds.
            ApplicationLifetimeObjects.Add(new classes.XNAAsyncDispatcher(TimeSpan.FromMilliseconds(50)));

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        // Flurry activity lines is extracted from http://code.google.com/p/wp7sdk/wiki/GettingStarted
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            DetermineIsTrail();

            // Flurry analytics
            FlurryWP7SDK.Api.StartSession(ApiKeyValue);

            // Handles how many times application has been started and asks for application review
            int timesPlayed = 0;

            // Worked count: the first four launches store 1, 2, 3 and 4. The fifth launch reads 4
            // and asks for a review. Accepting stores 5, and the count keeps rising, so it never
            // asks again. Declining resets the count to 0 and stores 1, so it asks again four
            // launches later.
            if (_settings.Contains("timesplayed"))
            {
                timesPlayed = int.Parse(_settings["timesplayed"].ToString());
                if (timesPlayed == 4)
                {
                    // The dialog blocks the launch handler until the user answers it.
                    if (MessageBox.Show(AppResx.TextReviewQuestion, AppResx.TextReviewTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();
                        marketplaceReviewTask.Show();
                    }
                    else // ok let try four times more ...
                    {
                        timesPlayed = 0;
                    }

                }
                // The key is removed before Add because Add fails on an existing key. The new
                // count is stored on every launch, including the first.
                _settings.Remove("timesplayed");
            }

            _settings.Add("timesplayed", timesPlayed + 1);
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Trial status and the analytics session are renewed on every return to the
            // foreground, the same as at launch.
            DetermineIsTrail();

            // Flurry analytics
            FlurryWP7SDK.Api.StartSession(ApiKeyValue);
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {}

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {}

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Uses the same event name and parameters as the unhandled-exception handler. The
            // failure is only logged: it is not marked handled and navigation is not retried.
            List<Parameter> parameters = new List<Parameter>();
            parameters.Add(new Parameter("errormessage", e.Exception.Message));
            parameters.Add(new Parameter("errorstacktrace", e.Exception.StackTrace.ToString()));
            Api.LogEvent("Error", parameters, false);
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Only logs the exception. e.Handled stays false, so this method does not mark the
            // exception handled.
            List<Parameter> parameters = new List<Parameter>();
            parameters.Add(new Parameter("errormessage", e.ExceptionObject.Message));
            parameters.Add(new Parameter("errorstacktrace", e.ExceptionObject.StackTrace.ToString()));
            Api.LogEvent("Error", parameters, false);
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
