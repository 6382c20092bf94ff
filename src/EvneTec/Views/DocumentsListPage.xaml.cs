/*
 * Shows feasibility documents, sends the user to a login page when no mobile number is stored, and
 * supports opening, searching and logging out. The page creates and binds its view model and
 * watches its document collection to show either the list or a no-files message. Each appearance
 * reloads items through the view model's command. Search filters DocumentsListDuplicate by
 * document type and applies the same visibility switch itself.
 */
using System;
using EvneTec.ViewModels;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EvneTec.Helpers;
using EvneTec.Models;

namespace EvneTec.Views
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentsListPage : ContentPage
    {
        DocumentsListViewModel viewModel;

        public DocumentsListPage()
        {
            InitializeComponent();
            
            viewModel = new DocumentsListViewModel(Acr.UserDialogs.UserDialogs.Instance);
            BindingContext = viewModel;
            // Every change to the collection flips between the list view and the empty message.
            viewModel.DocumentsList.CollectionChanged += FilesList_CollectionChanged;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Login is pushed when no properties exist or "mobileNumber" is absent; loading below
            // still runs after the push completes.
            if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                await Navigation.PushAsync(new Login());
            }
            viewModel.LoadItemsCommand.Execute(null);
            if (Device.RuntimePlatform == Device.Android)
            {
                this.searchbar.HeightRequest = 40;
            }
        }

        async void Logout_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Logout?", "Are you sure", "Yes", "No"))
            {
                // Stored properties are cleared and saved first, so the mobile number check run by
                // OnAppearing below finds no key.
                Application.Current.Properties.Clear();
                await Application.Current.SavePropertiesAsync();
                await viewModel.OfflineDataStore.ClearAllTableData(true);
                OnAppearing();
            }
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            try
            {
                var clickedObj = args.SelectedItem as FeasibilityDocumentDetails;
                if (clickedObj == null)
                    return;
                // A FilePath that isn't an absolute URI makes the Uri constructor throw, which
                // lands in the alert below.
                Device.OpenUri(new Uri(clickedObj.FilePath));

            }
            catch (Exception)
            {
                DisplayAlert("error", "Invalid Document url", "Ok");
            }
        }
        
        void FilesList_CollectionChanged(object sender, EventArgs e)
        {
            if (this.viewModel.DocumentsList != null && this.viewModel.DocumentsList.Count != 0)
            {
                this.ItemsListView.IsVisible = true;
                this.NoFilesMessage.IsVisible = false;
            }
            else
            {
                this.ItemsListView.IsVisible = false;
                this.NoFilesMessage.IsVisible = true;
            }
        }

        void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var isEmpty = false;
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                this.ItemsListView.ItemsSource =  this.viewModel.DocumentsListDuplicate;
            }
            else
            {
                var searchresult =
                    this.viewModel.DocumentsListDuplicate.Where(
                        i => (i.DocumentType).Contains(e.NewTextValue));
                this.ItemsListView.ItemsSource = searchresult;
                // Only a non-blank search can set isEmpty, so blank text always shows the list
                // view.
                isEmpty = searchresult.ToList().Count == 0 ? true : false;
            }
            if (isEmpty)
            {
                this.ItemsListView.IsVisible = false;
                this.NoFilesMessage.IsVisible = true;
            }
            else
            {
                this.ItemsListView.IsVisible = true;
                this.NoFilesMessage.IsVisible = false;
            }
        }

        }
    }
