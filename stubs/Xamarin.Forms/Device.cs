// Stand-in for Xamarin.Forms (not served by any registry here): Device.
using System;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";
        public static string RuntimePlatform { get; internal set; }

        public static T OnPlatform<T>(T iOS, T Android, T WinPhone) =>
            RuntimePlatform == Device.iOS ? iOS : RuntimePlatform == Device.Android ? Android : WinPhone;

        /// <summary>The platform records the address (and the action that opened it prints it); nothing is opened.</summary>
        public static void OpenUri(Uri uri) => FormsApplicationActivity.Platform.OpenUri(uri);
    }
}
