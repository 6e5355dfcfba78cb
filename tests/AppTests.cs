/*
 * xUnit tests that drive MainPage the way a phone would. Start resets the process-wide state:
 * popup stack, network access, Forms platform and version numbers. It then captures console
 * output, builds App and raises Appearing. Navigate hands a URL to the web view's Navigating event
 * and reports whether the page cancelled it, and Tap clicks a button by its text on the top popup.
 * The stubbed services each print one line, so tests check Lines. Parallel runs are off because
 * these singletons and Console's output are shared by every test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StartUpManager.Tests
{
    public class AppTests
    {
        private const string LoginUrl = "https://portal.example/Landing/Login";

        private readonly StringWriter output = new StringWriter();

        private MainPage page;

        private WebView WebView => page.FindByName<WebView>("webView");

        private bool LabelShown
        {
            get => page.FindByName<Label>("connection").IsVisible;
            set => page.FindByName<Label>("connection").IsVisible = value;
        }

        /// <summary>
        /// RemoveEmptyEntries drops the empty piece after the final newline, so no output gives an
        /// empty array.
        /// </summary>
        private string[] Lines => output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

        private static PopupPage TopPopup => PopupNavigation.Instance.PopupStack.LastOrDefault();

        private void Start(string platform = "Android", string installed = "1.0", string store = "1.0",
            NetworkAccess access = NetworkAccess.Internet)
        {
            // PopupNavigation.Instance outlives each test, so popups a previous test left would
            // otherwise show up as TopPopup here.
            while (TopPopup != null)
                PopupNavigation.Instance.PopAsync(false);
            // Set before the page appears, because Appearing reads it to choose between the web
            // view and the label.
            Connectivity.NetworkAccess = access;
            Forms.Init(platform);
            CrossLatestVersion.Current.InstalledVersionNumber = installed;
            CrossLatestVersion.Current.StoreVersionNumber = store;
            // xUnit builds a new AppTests for each test, so each test starts with its own empty
            // writer.
            Console.SetOut(output);
            page = (MainPage)new App().MainPage;
            page.SendAppearing();
        }

        private bool Navigate(string url)
        {
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, url);
            ((IWebViewController)WebView).SendNavigating(navigating);
            // True means the page handled the link itself and kept it off the web view.
            return navigating.Cancel;
        }

        /// <summary>
        /// Single throws if no button, or more than one, has this text.
        /// </summary>
        private static void Tap(string text) =>
            TopPopup.Descendants().OfType<Button>().Single(b => b.Text == text).SendClicked();

        [Fact]
        public void StartShowsMainPageWithItsWebView()
        {
            // Skips Start, so no Appearing runs and no popup is checked.
            Forms.Init("Android");

            var mainPage = Assert.IsType<MainPage>(new App().MainPage);

            Assert.NotNull(mainPage.FindByName<WebView>("webView"));
        }

        [Fact]
        public void AppearingShowsLoginPageOnlineAndLabelOffline()
        {
            Start(access: NetworkAccess.None);
            Assert.False(WebView.IsVisible);
            Assert.True(LabelShown);

            Start();
            // The views are put in the wrong state between Disappearing and a second Appearing.
            // This shows that every Appearing sets them again, not only the first.
            page.SendDisappearing();
            WebView.IsVisible = false;
            LabelShown = true;
            page.SendAppearing();
            Assert.True(WebView.IsVisible);
            Assert.Equal(LoginUrl, ((UrlWebViewSource)WebView.Source).Url);
            Assert.False(LabelShown);
        }

        [Theory]
        [InlineData("Android", "1.0", "1.1", true)]
        [InlineData("Android", "1.0", "1.0", false)]
        [InlineData("iOS", "1", "2", true)]
        [InlineData("iOS", "1.9", "1.10", true)]
        [InlineData("iOS", "1.10", "1.10", false)]
        public void UpdatePopupShowsWhenStoreHasNewerVersion(string platform, string installed, string store, bool shown)
        {
            Start(platform, installed, store);

            Assert.Equal(shown, TopPopup is UpdateAppPopUp);
            // A count of exactly one also proves the popup was not pushed twice.
            Assert.Equal(shown ? 1 : 0, PopupNavigation.Instance.PopupStack.Count);
        }

        [Fact]
        public void UpdateButtonOpensStorePage()
        {
            Start(store: "1.1");

            Tap("update");

            // Tapping update prints nothing but the store's line.
            Assert.Equal(new[] { "store: the app's page opened" }, Lines);
        }

        [Fact]
        public void LosingConnectionShowsLabelAndRegainingItReloadsLoginPage()
        {
            Start();

            Connectivity.NetworkAccess = NetworkAccess.None;
            Assert.True(LabelShown);
            Assert.False(WebView.IsVisible);

            // The source is cleared so that the next check proves regaining the connection reloads
            // the login page.
            WebView.Source = null;
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Assert.False(LabelShown);
            Assert.True(WebView.IsVisible);
            Assert.Equal(LoginUrl, ((UrlWebViewSource)WebView.Source).Url);
        }

        [Fact]
        public void TelLinkGoesToDialerUnlessItHasNoNumber()
        {
            Start();

            Assert.True(Navigate("tel:+15551234"));
            // A tel link with no number is still kept off the web view, but it opens no dialer and
            // prints no line.
            Assert.True(Navigate("tel:"));

            Assert.Equal(new[] { "dialer: +15551234" }, Lines);
        }

        [Fact]
        public void MailtoLinkComposesMailToLatestAddress()
        {
            Start();

            Assert.True(Navigate("mailto:a@b.example"));
            Assert.True(Navigate("mailto:c@d.example"));

            // Only the latest address is kept; it is not added to the earlier ones.
            Assert.Equal(new[] { "c@d.example" }, page.MailRecipients);
            // A link with no subject or body gets the page's default text.
            Assert.Equal("mail to c@d.example: Test From StartUpManager App / test", Lines.Last());

            Assert.True(Navigate("mailto:e@f.example?subject=Hi%20there&body=See%20you"));
            // %20 in the query is decoded to a space in both the subject and the body.
            Assert.Equal("mail to e@f.example: Hi there / See you", Lines.Last());
        }

        [Fact]
        public void SmsLinkComposesSms()
        {
            Start();

            Assert.True(Navigate("sms:+15550000"));
            Assert.True(Navigate("sms:+15550001?body=See%20you"));

            // With no body in the link, the page's default "Hello" is used.
            Assert.Equal(new[] { "sms to +15550000: Hello", "sms to +15550001: See you" }, Lines);
        }

        [Fact]
        public void OtherLinksAndLinksOfflineLoadInWebView()
        {
            Start(access: NetworkAccess.None);
            WebView.IsVisible = true;
            LabelShown = false;
            // While offline, even a tel link is not cancelled; loading it hides the web view and
            // shows the label.
            Assert.False(Navigate("tel:+15551234"));
            Assert.False(WebView.IsVisible);
            Assert.True(LabelShown);

            Start();
            WebView.IsVisible = false;
            LabelShown = true;
            Assert.False(Navigate("https://portal.example/page2"));
            Assert.True(WebView.IsVisible);
            Assert.False(LabelShown);
            // No link reached the dialer, mail or sms.
            Assert.Empty(Lines);
        }

        [Fact]
        public void BackGoesBackInWebViewOrAsksToExit()
        {
            Start();
            var wentBack = false;
            WebView.GoBackRequested += (sender, e) => wentBack = true;

            ((IWebViewController)WebView).CanGoBack = true;
            // True means the back press was used up, both when going back and when asking to exit.
            Assert.True(page.SendBackButtonPressed());
            Assert.True(wentBack);
            Assert.Null(TopPopup);

            ((IWebViewController)WebView).CanGoBack = false;
            Assert.True(page.SendBackButtonPressed());
            Assert.IsType<CloseApp>(TopPopup);
            // "no" pops CloseApp and leaves the app running.
            Tap("no");
            Assert.Null(TopPopup);
        }

        [Fact]
        public void ExitYesEndsProcessAtOnce()
        {
            // This runs the example program in its own process, because "yes" ends that process.
            // "back" opens CloseApp, "yes" taps it, and the URL after them must never be read.
            var example = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "StartUpManager.Example.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            example.StandardInput.Write("back\nyes\nhttps://portal.example/after\n");
            example.StandardInput.Close();
            // Output is read to its end before waiting, so the child cannot block on a full pipe.
            var printed = example.StandardOutput.ReadToEnd();
            example.WaitForExit();

            Assert.NotEqual(0, example.ExitCode);
            Assert.Contains("CloseApp", printed);
            // "not cancelled" also contains "cancelled", so this check fails if the third line was
            // ever handled.
            Assert.DoesNotContain("cancelled", printed);
        }
    }
}
