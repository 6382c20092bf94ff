// Stand-in for Xamarin.Forms (not served by any registry here): Forms.Init, as a platform head calls it.
namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The folder the platform keeps the app's files in (Properties, photos).</summary>
        public static string DataFolder { get; private set; }

        public static void Init(string runtimePlatform, string dataFolder)
        {
            Device.RuntimePlatform = runtimePlatform;
            DataFolder = dataFolder;
            System.IO.Directory.CreateDirectory(dataFolder);
        }
    }
}
