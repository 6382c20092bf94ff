/*
 * Looks up a file number's status and shows it on the page, or shows an alert when the lookup
 * returns nothing. Each time the page appears, it pushes the login page if the app properties are
 * empty or lack the mobile number key. Logout clears and saves those properties and wipes the
 * offline tables, then reruns the appearing check so the login page is pushed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EvneTec.Services;
using EvneTec.Models;
using System.Net.Http;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class FileStatusPage : ContentPage
    {
        public IDataStore DataStore;
        public IOfflineDataStore _offlineDataStore;
        public FileStatusPage()
        {
            InitializeComponent();
            DataStore = new DataStore();
            _offlineDataStore = new OfflineDataStore();
            // XAML bindings resolve against this page's own public members.
            this.BindingContext = this;
        }
        protected override async void OnAppearing()
        {
            if (Xamarin.Forms.Application.Current.Properties.Count == 0 || Xamarin.Forms.Application.Current.Properties.ContainsKey("mobileNumber") == false)
                await Navigation.PushAsync(new EvneTec.Views.Login());
            base.OnAppearing();
        }
        async void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            bool answer = await DisplayAlert("Logout?", "Are you sure", "Yes", "No");
            if (answer)
            {
                App.Current.Properties.Clear();
                await App.Current.SavePropertiesAsync();
                await _offlineDataStore.ClearAllTableData(true);
                // With the properties now cleared, the login check fails and the login page is
                // pushed.
                OnAppearing();
            }
        }
        async void btnCheckStatus_Clicked(System.Object sender, System.EventArgs e)
        {
            if (String.IsNullOrEmpty(txtfileNumber.Text))
            {
                // A null or empty number only reveals the required-field marker, and no lookup
                // runs.
                reqField.IsVisible = true;
            }
            else
            {
                reqField.IsVisible = false;
                List<PendingConnApp> connApps = await DataStore.GetFileStatus(txtfileNumber.Text);
                if (connApps.Count != 0)
                {
                    // When several entries come back, only the first one's description is shown.
                    lblFileStatus.Text = connApps[0].ConnStatusDescField;
                    Status.IsVisible = true;
                }
                else
                {
                    lblFileStatus.Text = "";
                    Status.IsVisible = false;
                    await ShowMessage("No file details found with this file number", "Feasibility", "Ok", () =>
                    {
                    });

                }
            }
        }
        public async System.Threading.Tasks.Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            await DisplayAlert(title, message, buttonText);
            // Runs only after the alert is dismissed, and a null callback is skipped.
            afterHideCallback?.Invoke();
        }
    }
}
