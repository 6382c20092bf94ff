/*
 * Code-behind for a file's detail page, bound to a view model the caller passes in. Each of the
 * four buttons first awaits SaveFileDetails and only then pushes its page: feasibility, road
 * cutting, image upload or documents. Appearing without a stored mobile number pushes Login.
 * Logout clears the properties and offline tables, then reruns that check.
 */
using System;
using EvneTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class PendingFilesDetailPage : ContentPage
    {
        PendingFilesDetailViewModel viewModel;

        public PendingFilesDetailPage(PendingFilesDetailViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Nothing is loaded here, so no return follows the push; the page's data comes
            // entirely from the view model given at construction.
            if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                await Navigation.PushAsync(new Login());
            }
        }

        async void btnFeasibility_Clicked(object sender, EventArgs e)
        {
            // The save is awaited first, so the next page opens only once the details are saved.
            await viewModel.SaveFileDetails();
            await Navigation.PushAsync(new FeasibilityPage());
        }

        async void btnRoadCutting_Clicked(object sender, EventArgs e)
        {
            await viewModel.SaveFileDetails();
            await Navigation.PushAsync(new RoadCuttingPage());
        }

        async void btnUploadImages_Clicked(object sender, EventArgs e)
        {
            await viewModel.SaveFileDetails();
            await Navigation.PushAsync(new UploadImagesPage());
        }

        async void btnDocuments_Clicked(object sender, EventArgs e)
        {
            await viewModel.SaveFileDetails();
            await Navigation.PushAsync(new DocumentsListPage());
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
    }
}
