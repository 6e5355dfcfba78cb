// Does the phone's part: starts the app, shows its MainPage, and passes on the user's links,
// back presses and popup taps read from standard input, one a line.
using System;
using System.Linq;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Services;
using StartUpManager;
using Xamarin.Essentials;
using Xamarin.Forms;

// Arguments are positional: platform, installed version, store version, then "offline". For
// example, "iOS 1.0 1.1" starts as iOS with an older install.
Forms.Init(args.Length > 0 ? args[0] : "Android");
CrossLatestVersion.Current.InstalledVersionNumber = args.Length > 1 ? args[1] : "1.0";
CrossLatestVersion.Current.StoreVersionNumber = args.Length > 2 ? args[2] : "1.0";
if (args.Length > 3 && args[3] == "offline")
    Connectivity.NetworkAccess = NetworkAccess.None;

var page = (MainPage)new App().MainPage;
var webView = page.FindByName<WebView>("webView");
var controller = (IWebViewController)webView;
// The page stands in for the browser's history here. This counts the links loaded after the first,
// and CanGoBack stays true while the count is above zero. For example, two loads give 2; one back
// gives 1, so CanGoBack is still true.
var pagesLoaded = 0;
webView.GoBackRequested += (sender, e) =>
{
    controller.CanGoBack = --pagesLoaded > 0;
    Console.WriteLine("went back one page");
};
page.SendAppearing();
PrintState();

string line;
while ((line = Console.ReadLine()) != null)
{
    // The checks run in this order, so a line that matches a button on the top popup is tapped
    // rather than loaded. For example, "yes" taps a button while CloseApp is showing.
    if (line == "offline" || line == "online")
        Connectivity.NetworkAccess = line == "offline" ? NetworkAccess.None : NetworkAccess.Internet;
    else if (line == "back")
        page.SendBackButtonPressed();
    else if (PopupNavigation.Instance.PopupStack.LastOrDefault()?.Descendants().OfType<Button>()
        .FirstOrDefault(b => b.Text == line) is Button button)
        button.SendClicked();
    else
    {
        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, line);
        controller.SendNavigating(navigating);
        // A cancelled link was handled by the page itself, so it adds no history.
        if (!navigating.Cancel)
            controller.CanGoBack = ++pagesLoaded > 0;
        Console.WriteLine(navigating.Cancel ? "cancelled" : "not cancelled");
    }
    PrintState();
}

void PrintState() =>
    Console.WriteLine($"webView {(webView.IsVisible ? "shown" : "hidden")} {(webView.Source as UrlWebViewSource)?.Url}"
        + $" | label {(page.FindByName<Label>("connection").IsVisible ? "shown" : "hidden")}"
        + $" | popups: {string.Join(", ", PopupNavigation.Instance.PopupStack.Select(p => p.GetType().Name))}");
