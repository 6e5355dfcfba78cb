/*
 * Popup page whose update button opens the app's store page through CrossLatestVersion. A failure
 * in that call is caught and dropped, so the async void handler cannot crash the app.
 */
using Plugin.LatestVersion;
using Xamarin.Forms.Xaml;

namespace StartUpManager
{
    [XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class UpdateAppPopUp : Rg.Plugins.Popup.Pages.PopupPage
    {
        public UpdateAppPopUp()
        {
            InitializeComponent();
        }

        private async void UpdateClicked(object sender, System.EventArgs e)
        {
            try
            {
                await CrossLatestVersion.Current.OpenAppInStore();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
