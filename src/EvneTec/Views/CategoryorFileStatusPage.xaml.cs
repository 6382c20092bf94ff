/*
 * Lets a signed-in user pick a section and then open the feasibility, file status or offline data
 * pages, refresh the offline store, or log out. The three navigation buttons start disabled (and
 * grey on iOS) and are enabled only once the view model's Sections collection holds items, via the
 * CollectionChanged handler. The chosen section is kept as JSON under the "sectionDetails"
 * application property: the picker handler writes or removes it, and both the collection handler
 * and OnAppearing read it back to restore the picker index by matching SectionCodeField.
 * OnAppearing sends the user to Login when no "mobileNumber" property exists; otherwise it checks
 * for an app update and loads sections if none are held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using EvneTec.Models;
using EvneTec.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class CategoryorFileStatusPage : ContentPage
    {
        /// <summary>
        /// Shared by every handler; its Sections collection drives both the picker contents and
        /// whether the buttons are usable.
        /// </summary>
        CategoryorFileStatusViewModel viewModel;
        public CategoryorFileStatusPage()
        {
            InitializeComponent();

            if(Device.RuntimePlatform == Device.iOS)
            {
                btnFeasibility.BackgroundColor = Color.FromHex("#CFCECF");
                btnFileStatus.BackgroundColor = Color.FromHex("#CFCECF");
                btnOfflineFiles.BackgroundColor = Color.FromHex("#CFCECF");
            }
            // Buttons stay disabled until Sections_CollectionChanged sees a non-empty Sections
            // list.
            btnFeasibility.IsEnabled = false;
            btnFileStatus.IsEnabled = false;
            btnOfflineFiles.IsEnabled = false;
            viewModel = new CategoryorFileStatusViewModel(UserDialogs.Instance);
            BindingContext = viewModel;

            // Subscribed in the constructor, before OnAppearing runs LoadItemsCommand, so the
            // first fill of Sections restores the picker selection and enables the buttons.
            viewModel.Sections.CollectionChanged += Sections_CollectionChanged;

            // Not awaited; the count arrives later and is written into the offline button's text.
            SetOfflineFilesCount();
        }


        private async void SetOfflineFilesCount()
        {
            try
            {
                
                // Any failure here is swallowed, leaving the button text as it was.
                int count = await App.Database.GetRoadCuttingListCount();
                btnOfflineFiles.Text = "OFFLINE FILES (" + count + ")";

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs on every change to Sections, so it may run several times while the list fills,
        /// reapplying the selection each time.
        /// </summary>
        private void Sections_CollectionChanged(object sender, EventArgs e)
        {
            if (viewModel.Sections != null && viewModel.Sections.Count != 0)
            {
                if (Application.Current.Properties.ContainsKey("sectionDetails"))
                {
                    // Setting SelectedIndex below raises Picker_Sections_OnSelectedIndexChanged,
                    // which rewrites "sectionDetails" from the view model's SelectedSection.
                    var savedSection = JsonConvert.DeserializeObject<Section>((string)Application.Current.Properties["sectionDetails"]);

                    // A null result leaves the picker untouched, but the buttons below are still
                    // enabled.
                    if (savedSection != null)
                    {

                        // Example: if the saved code matches the third section, index 2 is
                        // selected; if no section matches, the first one is chosen instead.
                        int index = Array.FindIndex(viewModel.Sections.ToArray(), row => row.SectionCodeField == savedSection.SectionCodeField);

                        if (index != -1)
                        {
                            Picker_Sections.SelectedIndex = index;

                        }
                        else
                        {
                            Picker_Sections.SelectedIndex = 0;
                        }
                    }
                }
                else
                {
                    Picker_Sections.SelectedIndex = 0;
                }
                btnFeasibility.IsEnabled = true;
                btnFileStatus.IsEnabled = true;
                btnOfflineFiles.IsEnabled = true;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    btnFeasibility.BackgroundColor = Color.Blue;
                    btnFileStatus.BackgroundColor = Color.Blue;
                    btnOfflineFiles.BackgroundColor = Color.Blue;
                }

            }
            else
            {
                // A null or emptied Sections list greys out and disables the buttons again.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    btnFeasibility.BackgroundColor = Color.FromHex("#CFCECF");
                    btnFileStatus.BackgroundColor = Color.FromHex("#CFCECF");
                    btnOfflineFiles.BackgroundColor = Color.FromHex("#CFCECF");

                }
                btnFeasibility.IsEnabled = false;
                btnFileStatus.IsEnabled = false;
                btnOfflineFiles.IsEnabled = false;

            }
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetOfflineFilesCount();
                // With no stored properties or no mobile number, Login is pushed and nothing else
                // in this method runs.
                if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
                {
                    try
                    {
                        await Navigation.PushAsync(new Login());
                    }
                    catch (Exception)
                    {

                    }
                    return;
                }
               // Awaited so the update check finishes before any section loading or selection.
               await viewModel.CheckIsAppUpdated();
               
                



                // An empty list triggers a load, and the selection is then restored by
                // Sections_CollectionChanged; a list already held is restored right here.
                if (viewModel.Sections.Count == 0)
                {
                    viewModel.LoadItemsCommand.Execute(null);
                }
                else
                {


                    if (Application.Current.Properties.ContainsKey("sectionDetails"))
                    {
                        var savedSection = JsonConvert.DeserializeObject<Section>((string)Application.Current.Properties["sectionDetails"]);

                        if (savedSection != null)
                        {

                            int index = Array.FindIndex(viewModel.Sections.ToArray(), row => row.SectionCodeField == savedSection.SectionCodeField);

                            if (index != -1)
                            {
                                Picker_Sections.SelectedIndex = index;
                                return;
                            }
                            else
                            {
                                Picker_Sections.SelectedIndex = 0;
                                return;
                            }
                        }
                    }
                    else
                    {
                        Picker_Sections.SelectedIndex = 0;
                    }

                }


            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Clears all stored properties (mobile number and saved section included), persists that,
        /// wipes the offline tables and returns to Login; if any step throws, the later steps are
        /// skipped silently.
        /// </summary>
        async void Logout_Clicked(object sender, EventArgs e)
        {
            try
            {
                bool answer = await DisplayAlert("Logout?", "Are you sure", "Yes", "No");
                if (answer)
                {
                    Application.Current.Properties.Clear();
                    await Application.Current.SavePropertiesAsync();
					await this.viewModel.OfflineDataStore.ClearAllTableData(true);
                    await Navigation.PushAsync(new Login());


                }

            }
            catch (Exception)
            {

            }

        }

        private async void btnFeasibility_Clicked(object sender, EventArgs e)
        {
            // Both this and the file status button need a saved section, which exists only after
            // the picker has a selection.
            if ((Application.Current.Properties.ContainsKey("sectionDetails")) == false)
            {
                await ShowMessage("SectionDetails", "Select section code to proceed", "Ok", async () =>
                  {
                      return;
                  });
                return;
            }
            await Navigation.PushAsync(new CategoryPage());
        }

        private async void btnFileStatus_Clicked(object sender, EventArgs e)
        {
            if ((Application.Current.Properties.ContainsKey("sectionDetails")) == false)
            {
                await ShowMessage("SectionDetails", "Select section code to proceed", "Ok", async () =>
                {
                    return;
                });
                return;
            }
            // Device.OnPlatform supplies the tab icon on iOS and null on Android and Windows
            // Phone.
            await Navigation.PushAsync(new FileStatusPage() { Icon = (FileImageSource)Device.OnPlatform("tab_feed.png", null, null) });
        }

        private async void btnOffline_Clicked(object sender, EventArgs e)
        {
            // Offline files need no saved section, so no check is made here.
            await Navigation.PushAsync(new OfflineDataPage() { Icon = (FileImageSource)Device.OnPlatform("tab_feed.png", null, null) });
        }

        void Picker_Sections_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            // An index of -1 means nothing is selected, so the key is removed and the
            // section-dependent buttons will prompt instead of navigating.
            if (picker.SelectedIndex != -1)
            {
                Application.Current.Properties["sectionDetails"] = JsonConvert.SerializeObject(viewModel.SelectedSection);
            }
            else
            {
                Application.Current.Properties.Remove("sectionDetails");

            }
        }

        /// <summary>
        /// Takes the message before the title, while DisplayAlert takes the title first; the
        /// callback, if not null, runs after the alert is dismissed.
        /// </summary>
        public async Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            await DisplayAlert(title, message, buttonText);
            if (afterHideCallback != null)
                afterHideCallback();
        }


        async void refreshData_Clicked(object sender, EventArgs e)
        {
            // Without a connection the view model reports it and no refresh is attempted.
            if (!CrossConnectivity.Current.IsConnected)
            {
                viewModel.NoInternet();
                return;

            }

            // The mobile number is stored as a JSON string, so it is deserialized back to a plain
            // string.
            var number = JsonConvert.DeserializeObject<string>((string)Application.Current.Properties["mobileNumber"]);


            try
            {
                viewModel.ShowLoading();
                var status = await viewModel.OfflineDataStore.RefreshData(number);
                // A status of 0 is treated as a failed refresh; any other value passes without a
                // message.
                if (status == 0)
                {
                    await DisplayAlert("Error", "error in storing offline data, please check the internet connection and try again!", "Ok");

                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs even when RefreshData throws, so the loading indicator never stays up.
                viewModel.HideLoading();
            }
        }
    }
}
