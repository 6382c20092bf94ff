// Stand-in for Acr.UserDialogs (not served by any registry here): the dialogs the app calls, answered through the
// platform as DisplayAlert is (on Application.Current.MainPage).
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title = null);
        void HideLoading();
        Task AlertAsync(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(ConfirmConfig config);
    }

    /// <summary>The head sets Instance (a Xamarin Android head calls UserDialogs.Init(activity); here: new UserDialogsImpl()).</summary>
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    public class UserDialogsImpl : IUserDialogs
    {
        /// <summary>Whether the loading indicator shows (nothing is drawn).</summary>
        public bool IsLoading { get; private set; }

        public void ShowLoading(string title = null) => IsLoading = true;

        public void HideLoading() => IsLoading = false;

        public Task AlertAsync(string message, string title = null, string okText = null) =>
            Application.Current.MainPage.DisplayAlert(title, message, okText ?? "Ok");

        public async Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            if (string.IsNullOrEmpty(config.CancelText)) // a confirm without a cancel button: one button
            {
                await Application.Current.MainPage.DisplayAlert(config.Title, config.Message, config.OkText ?? "Ok");
                return true;
            }
            return await Application.Current.MainPage.DisplayAlert(config.Title, config.Message, config.OkText ?? "Ok", config.CancelText);
        }
    }
}
