/*
 * Shows the view model's pending files in a list, filters them by file number from a search bar,
 * opens a detail page for a tapped file and handles logout. The constructor binds a
 * PendingFilesViewModel and watches its PendingFiles collection so the list and the "no files"
 * message switch as items change. OnAppearing sends the user to Login when no "mobileNumber"
 * property is stored, then reloads items. Logout clears the stored properties and table data, then
 * reruns OnAppearing so that same check opens Login.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using EvneTec.Models;
using EvneTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class PendingFilesListPage : ContentPage
    {
        readonly PendingFilesViewModel viewModel;
       
        public PendingFilesListPage()
        {
            InitializeComponent();
           viewModel = new PendingFilesViewModel(Acr.UserDialogs.UserDialogs.Instance);
            BindingContext = viewModel;
            // Without this handler the list and empty message would not follow items the load
            // command adds or removes.
            viewModel.PendingFiles.CollectionChanged += FilesList_CollectionChanged;

        }
        async void Logout_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayAlert("Logout?", "Are you sure", "Yes", "No");
            if(result == true)
            {
                Xamarin.Forms.Application.Current.Properties.Clear();
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                await viewModel.OfflineDataStore.ClearAllTableData(true);


                // Properties are now empty, so this direct call pushes Login and reloads the
                // now-cleared data.
                OnAppearing();
            }
            
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as PendingFiles;
            if (item == null)
                return;

            await Navigation.PushAsync(new PendingFilesDetailPage(new PendingFilesDetailViewModel(item,Acr.UserDialogs.UserDialogs.Instance)));

            // Manually deselect item
            ItemsListView.SelectedItem = null;

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if(Xamarin.Forms.Application.Current.Properties.Count == 0 || !Xamarin.Forms.Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                await Navigation.PushAsync(new Login());
            }
            // This still runs after Login is pushed, because the push does not return early from
            // this method.
            viewModel.LoadItemsCommand.Execute(null);
            if(Xamarin.Forms.Device.RuntimePlatform == Device.Android)
            {
                searchbar.HeightRequest = 40;
            }
           
        }

        private void FilesList_CollectionChanged(object sender, EventArgs e)
        {
            // A null collection is treated the same as an empty one.
            if(viewModel.PendingFiles != null)
            {
                if (viewModel.PendingFiles.Count > 0)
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
            else
            {
                ItemsListView.IsVisible = false;
                NoFilesMessage.IsVisible = true;
            }
      
        }

        void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Boolean isEmpty = false;
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                // Filtering reads PendingFilesDuplicate, so clearing the search restores every
                // item.
                ItemsListView.ItemsSource = viewModel.PendingFilesDuplicate;
            }
            else
            {
                // Contains is case-sensitive and matches anywhere, so "12" matches "A-123" but "a"
                // does not match "A".
                var filterlist = viewModel.PendingFilesDuplicate.Where(i => i.FileNumber.Contains(e.NewTextValue));

                ItemsListView.ItemsSource = filterlist;
                // The query runs again here, so an empty match hides the list and shows the
                // message.
                isEmpty = filterlist.ToList().Count==0 ? true : false;
            }

            if (isEmpty)
            {
                ItemsListView.IsVisible = false;
                NoFilesMessage.IsVisible = true;
            }
            else
            {
                ItemsListView.IsVisible = true;
                NoFilesMessage.IsVisible = false;
            }
        }

         
    }
}
