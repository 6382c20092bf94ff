/*
 * Shows the road cutting list held by RoadCuttingListViewModel and sends the user to the Login
 * page when no "mobileNumber" is stored in the application properties. Changes to the view model's
 * RoadCuttingList switch between the list view and an empty-state message. Search text rebinds the
 * list view to a filtered view of RoadCuttingListDuplicate. Logout clears the stored properties
 * and the offline tables, then reruns OnAppearing so the login redirect fires.
 */
using EvneTec.Models;
using EvneTec.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoadCuttingListPage : ContentPage
    {
        RoadCuttingListViewModel viewModel;

        public RoadCuttingListPage()
        {
            InitializeComponent();
            viewModel = new RoadCuttingListViewModel(Acr.UserDialogs.UserDialogs.Instance);
            BindingContext = this.viewModel;
            // Subscribing here means each load or change of the list updates which of the list and
            // the empty message is shown.
            viewModel.RoadCuttingList.CollectionChanged += RoadCuttingList_CollectionChanged;
        }

        async void Logout_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Logout?", "Are you sure", "Yes", "No"))
            {
                Application.Current.Properties.Clear();
                await Application.Current.SavePropertiesAsync();
                await viewModel.OfflineDataStore.ClearAllTableData(true);
                // Calling OnAppearing directly reuses its check: the properties are now empty, so
                // it pushes the Login page.
                OnAppearing();
            }
        }
        void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // Resetting the selection lets the same row fire ItemSelected again when it is tapped
            // later.
            ItemsListView.SelectedItem = null;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if(Application.Current.Properties.Count==0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                // Execution continues after the push, so the list below still loads behind the
                // login page.
                await Navigation.PushAsync(new Login());
            }
            // Items load only when the list is empty, so returning to the page keeps the current
            // entries.
            if (viewModel.RoadCuttingList.Count == 0)
            {
                viewModel.LoadItemsCommand.Execute(null);
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                searchbar.HeightRequest = 40;
            }
        }

        private void RoadCuttingList_CollectionChanged(object sender, EventArgs e)
        {
            if (viewModel.RoadCuttingList != null && viewModel.RoadCuttingList.Count != 0)
            {
                ItemsListView.IsVisible = true;
                NoRoadCuttingMessage.IsVisible = false;
            }
            else
            {
                ItemsListView.IsVisible = false;
                NoRoadCuttingMessage.IsVisible = true;
            }
        }
        private void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            bool isEmpty = false;
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                ItemsListView.ItemsSource = viewModel.RoadCuttingListDuplicate;
            }
            else
            {
                // The match is case-sensitive, so typing "tar" does not match a RoadType of "Tar".
                var roadCuttingList = viewModel.RoadCuttingListDuplicate.Where(i => i.RoadType.Contains(e.NewTextValue));
                ItemsListView.ItemsSource = roadCuttingList;
                isEmpty = roadCuttingList.ToList().Count == 0 ? true : false;
            }
            // Blank search text leaves isEmpty false, so the full list is shown even if
            // RoadCuttingListDuplicate has no items.
            if (isEmpty)
            {
                ItemsListView.IsVisible = false;
                NoRoadCuttingMessage.IsVisible = true;
            }
            else
            {
                ItemsListView.IsVisible = true;
                NoRoadCuttingMessage.IsVisible = false;
            }
        }
    }
}
