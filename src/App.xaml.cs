using Xamarin.Forms.Xaml;

namespace StartUpManager
{
    public partial class App : Xamarin.Forms.Application
    {
        public App()
        {
            // If either step throws, the exception is caught and construction still finishes,
            // leaving MainPage unassigned.
            try
            {
                InitializeComponent();

                MainPage = new MainPage();
            }
            catch (System.Exception e)
            {
                _ = e.Message;
            }
           
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
