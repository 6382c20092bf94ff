/*
 * Code-behind for the list of offline records. On appearing it either pushes Login when no mobile
 * number is stored or loads the records through the view model. A collection-changed handler
 * switches between the list and a no-files message. Selecting a record sends it, shows the reply
 * or a connectivity hint, then reloads. Logout clears the properties and offline tables and reruns
 * the appearance check.
 */
using EvneTec.Models;
using EvneTec.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class OfflineDataPage : ContentPage
    {
        OfflineDataViewModel viewModel;

        public OfflineDataPage()
        {
            InitializeComponent();
            viewModel = new OfflineDataViewModel(Acr.UserDialogs.UserDialogs.Instance);
            BindingContext = viewModel;
            // Subscribed once, in the constructor, so visibility follows every later add, remove
            // or reset of this collection, including those a reload causes.
            viewModel.OfflineDataList.CollectionChanged += OfflineDataList_CollectionChanged;
        }

        async void Logout_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Logout?", "Are you sure", "Yes", "No"))
            {
                Application.Current.Properties.Clear();
                await Application.Current.SavePropertiesAsync();
                await viewModel.OfflineDataStore.ClearAllTableData(true);
                OnAppearing();
            }
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as OfflineData;
            if (item == null)
                return;

            // The selection is cleared before the send so the same row can be tapped again. The
            // resulting selection event has a null item and returns early.
            ItemsListView.SelectedItem = null;
            string responseMsg = await viewModel.SendOfflineData(item);
            // A null or empty reply is treated as a failed send, and the user sees a connectivity
            // message instead.
            if (string.IsNullOrEmpty(responseMsg))
            {
                responseMsg = "Unable to send, please check internet connection and try again";
            }
            await ShowMessage(responseMsg, "Offline Files", "Ok", null);
            // Runs only after the alert is dismissed, so the refreshed list appears once the
            // message is closed.
            await viewModel.GetOfflineData();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                await Navigation.PushAsync(new Login());
                return;
            }
            viewModel.LoadItemsCommand.Execute(null);
        }

        private void OfflineDataList_CollectionChanged(object sender, EventArgs e)
        {
            // Null and empty both show the message. For example, a reload that leaves Count at 0
            // hides the list and shows NoFilesMessage.
            if (viewModel.OfflineDataList != null && viewModel.OfflineDataList.Count != 0)
            {
                ItemsListView.IsVisible = true;
                NoFilesMessage.IsVisible = false;
            }
            else
            {
                ItemsListView.IsVisible = false;
                NoFilesMessage.IsVisible = true;
            }
        }

        /// <summary>
        /// Waits for the alert to be dismissed before running the callback; a null callback is
        /// skipped.
        /// </summary>
        public async Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            await DisplayAlert(title, message, buttonText);
            afterHideCallback?.Invoke();
        }
    }
}
