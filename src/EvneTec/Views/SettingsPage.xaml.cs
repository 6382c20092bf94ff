using Acr.UserDialogs;
using EvneTec.Services;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        readonly IDataStore _dataStore;

        readonly string mobileNumber;
        public IUserDialogs _dialogs;
        readonly IOfflineDataStore _offlineDataStore;

        public SettingsPage()
        {
            InitializeComponent();
            // The stored value is JSON-encoded, so it is deserialized back to a plain string. The
            // indexer throws if "mobileNumber" was never saved.
            mobileNumber = JsonConvert.DeserializeObject<string>((string)Xamarin.Forms.Application.Current.Properties["mobileNumber"]);
            _dataStore = new DataStore();
            _offlineDataStore = new OfflineDataStore();
            _dialogs = UserDialogs.Instance;


            //default showing that offline mode is activated if is already set to true in properties.
            if (Application.Current.Properties.ContainsKey("OfflineStorage"))
            {
                // Setting IsToggled to true raises btnSwitch_Toggled, which writes and saves the
                // same value again.
                btnSwitch.IsToggled = (Application.Current.Properties["OfflineStorage"].ToString() == "true") ? true : false;
            }


        }

        /// <summary>
        /// first time to set offline storage will be false or default
        /// the user can switch it on or off and the choice is saved in the properties.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void btnSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // Stored as the strings "true"/"false" so the constructor's string comparison matches.
            if (e.Value) Application.Current.Properties["OfflineStorage"] = "true";
            else Application.Current.Properties["OfflineStorage"] = "false";

            // Persists the choice immediately rather than waiting for the app to sleep.
            await Application.Current.SavePropertiesAsync();
        }
    }
}
