// Stand-in for Xam.Plugin.LatestVersion, which is not served here: the app store and the
// phone's record of the installed version. The host sets both version numbers.
using System;
using System.Threading.Tasks;

namespace Plugin.LatestVersion
{
    public class CrossLatestVersion
    {
        public static CrossLatestVersion Current { get; } = new CrossLatestVersion();

        public string InstalledVersionNumber { get; set; }

        public string StoreVersionNumber { get; set; }

        public Task<string> GetLatestVersionNumber() => Task.FromResult(StoreVersionNumber);

        public Task<bool> IsUsingLatestVersion() =>
            Task.FromResult(new Version(InstalledVersionNumber) >= new Version(StoreVersionNumber));

        public Task OpenAppInStore()
        {
            Console.WriteLine("store: the app's page opened");
            return Task.CompletedTask;
        }
    }
}
