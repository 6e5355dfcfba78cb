/*
 * A confirmation popup: "No" closes it with an animated pop, while "OK" ends the whole app by
 * killing its own process; both handlers swallow any exception.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace StartUpManager
{
    [XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CloseApp : Rg.Plugins.Popup.Pages.PopupPage
    {
        public CloseApp()
        {
            InitializeComponent();
        }

        private void NoClicked(object sender, System.EventArgs e)
        {
            try
            {
                PopupNavigation.Instance.PopAsync(true);

            }
            catch (System.Exception)
            {


            }
        
        }

        private void OkClicked(object sender, System.EventArgs e)
        {
            try
            {
                // Killing the process stops it at once, without a normal shutdown of the app.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            catch (System.Exception)
            {


            }




        }




    }
}
