using Xamarin.Forms;
using Xunit;

namespace StartUpManager.Tests
{
    public class AppTests
    {
        [Fact]
        public void StartShowsMainPageWithItsWebView()
        {
            Forms.Init("Android");

            var page = Assert.IsType<MainPage>(new App().MainPage);

            Assert.NotNull(page.FindByName<WebView>("webView"));
        }
    }
}
