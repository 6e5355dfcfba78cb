/*
 * Shows the portal's login page in a web view and swaps it for a "no connection" view whenever the
 * device has no Internet access, checking both when the page appears and on every connectivity
 * change. On appearing with Internet access, it compares the installed and store versions and
 * pushes an update popup if the app is out of date. Navigation to tel:, mailto: and sms: links is
 * cancelled and handed to the phone dialer, email composer or SMS composer. The back button walks
 * back through the web view's history, and once that is empty it opens a close-app popup.
 * Exceptions are caught and discarded throughout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace StartUpManager
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Replaced with a new single-address list on each mailto: link, then passed to SendEmail.
        /// </summary>
        public List<string> MailRecipients { get; set; }

        public MainPage()
        {
            try
            {
                InitializeComponent();
                // Subscribing to the static Connectivity event keeps the two views in step after
                // the page is built, not just when it first appears.
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            }
            catch (Exception e)
            {
                _ = e.Message;
            }
        }

        /// <summary>
        /// Each time Internet access is reported, Source is set back to the login page, so whatever
        /// page the web view was showing is replaced.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            try
            {
                if (e.NetworkAccess == NetworkAccess.Internet)
                {
                    webView.IsVisible = true;
                    connection.IsVisible = false;
                    webView.Source = "https://portal.example/Landing/Login";
                }
                else
                {
                    webView.IsVisible = false;
                    connection.IsVisible = true;
                }
            }
            catch (Exception ae)
            {
                _ = ae.Message;
            }
        }

        /// <summary>
        /// This is async void, so the awaits below run after the method has returned to the caller,
        /// and any exception they throw is caught only by the catch below.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    webView.IsVisible = true;
                    connection.IsVisible = false;
                    webView.Source = "https://portal.example/Landing/Login";

                    // On iOS, both version strings are parsed and compared here; other platforms
                    // ask the plugin directly whether the installed version is the latest.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        // On iOS the store and installed versions are compared here, part by part.
                        var latestVersion = ParseVersion(await Plugin.LatestVersion.CrossLatestVersion.Current.GetLatestVersionNumber());

                        // System.Version compares each part as a number: "1.2" parses to 1.2.
                        if (ParseVersion(Plugin.LatestVersion.CrossLatestVersion.Current.InstalledVersionNumber) < latestVersion)
                        {
                            await PopupNavigation.Instance.PushAsync(new UpdateAppPopUp(), true);
                            return;
                        }
                    }
                    else if (!await Plugin.LatestVersion.CrossLatestVersion.Current.IsUsingLatestVersion())
                    {
                        await PopupNavigation.Instance.PushAsync(new UpdateAppPopUp(), true);
                        return;
                    }
                }
                else
                {
                    webView.IsVisible = false;
                    connection.IsVisible = true;
                }
            }
            catch (Exception ae)
            {
                _ = ae.Message;
            }
        }

        /// <summary>
        /// Acts only when there is Internet access; URLs other than the three schemes keep e.Cancel
        /// false, so the web view loads them as usual.
        /// </summary>
        public async void HandleNavigation(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    webView.IsVisible = true;
                    connection.IsVisible = false;

                    if (e.Url.StartsWith("tel:", StringComparison.Ordinal))
                    {
                        try
                        {
                            // Cancelled first, so the web view never tries to load the tel: URL
                            // itself, even if dialing then fails.
                            e.Cancel = true;
                            // Takes the text after the last colon: "tel:+15550100" gives index 3 +
                            // 1 = 4 and number "+15550100".
                            var substringStartIndex = e.Url.LastIndexOf(":", StringComparison.Ordinal) + 1;
                            var number = e.Url.Substring(substringStartIndex);
                            PhoneDialer.Open(number);
                        }
                        catch (ArgumentNullException anEx)
                        {
                            _ = anEx.Message;
                        }
                        catch (FeatureNotSupportedException ex)
                        {
                            _ = ex.Message;
                        }
                        catch (Exception ex)
                        {
                            _ = ex.Message;
                        }
                        return;
                    }

                    if (e.Url.StartsWith("mailto:", StringComparison.Ordinal))
                    {
                        e.Cancel = true;
                        var substringStartIndex = e.Url.IndexOf(":", StringComparison.Ordinal) + 1;
                        var link = e.Url.Substring(substringStartIndex).Split(new[] { '?' }, 2);
                        var emailAddress = link[0];
                        MailRecipients = new List<string> { emailAddress };
                        // The link's subject and body, where it has them, take the fixed ones' place.
                        var parameters = HttpUtility.ParseQueryString(link.Length > 1 ? link[1] : "");
                        await SendEmail(parameters["subject"] ?? "Test From StartUpManager App", parameters["body"] ?? "test", MailRecipients);
                        return;
                    }

                    if (e.Url.StartsWith("sms:", StringComparison.Ordinal))
                    {
                        e.Cancel = true;
                        var substringStartIndex = e.Url.IndexOf(":", StringComparison.Ordinal) + 1;
                        // Same split as for mailto: the part before '?' is the number, and the
                        // query's body value (default "Hello") becomes the text.
                        var link = e.Url.Substring(substringStartIndex).Split(new[] { '?' }, 2);
                        var smsNumber = link[0];
                        await SendSms(HttpUtility.ParseQueryString(link.Length > 1 ? link[1] : "")["body"] ?? "Hello", smsNumber);
                        return;
                    }
                }
                else
                {
                    webView.IsVisible = false;
                    connection.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }

        /// <summary>
        /// Opens the platform email composer with the given fields. A missing email feature raises
        /// FeatureNotSupportedException, which is swallowed like any other error, so callers see no
        /// failure.
        /// </summary>
        public async System.Threading.Tasks.Task SendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException ex)
            {
                _ = ex.Message;
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }

        /// <summary>
        /// Opens the SMS composer addressed to the single recipient, with errors discarded as in
        /// SendEmail.
        /// </summary>
        public async System.Threading.Tasks.Task SendSms(string messageText, string recipient)
        {
            try
            {
                var message = new SmsMessage(messageText, new[] { recipient });
                await Sms.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException ex)
            {
                _ = ex.Message;
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }

        /// <summary>
        /// Always returns true, so the system never handles back itself. When the web history is
        /// empty, the CloseApp popup is pushed without being awaited.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (webView.CanGoBack)
            {
                webView.GoBack();
                return true;
            }

            PopupNavigation.Instance.PushAsync(new CloseApp(), true);
            return true;
        }

        // A version such as "2" has one part, and System.Version needs at least two.
        private static Version ParseVersion(string version) =>
            Version.Parse(version.Contains(".") ? version : version + ".0");
    }
}
