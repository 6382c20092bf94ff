/*
 * Code-behind for the category list page. Each time the page appears, a user with no stored mobile
 * number is pushed to Login; anyone else gets the categories reloaded through the view model.
 * Picking a category stores its code as JSON under the categoryId property, saves the properties
 * and opens PendingFilesListPage. Logout clears the properties, their saved copy and the offline
 * tables, then reruns the appearance check, which now pushes Login.
 */
using System;
using Acr.UserDialogs;
using EvneTec.Models;
using EvneTec.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class CategoryPage : ContentPage
    {
        CategoryViewModel viewModel;

        public CategoryPage()
        {
            InitializeComponent();
            viewModel = new CategoryViewModel(UserDialogs.Instance);
            BindingContext = viewModel;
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

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as MobileAppCategoryCount;
            if (item == null)
                return;

            // The code goes in as JSON text rather than the raw value. Saving before navigating
            // makes it persist along with the other properties.
            Application.Current.Properties["categoryId"] = JsonConvert.SerializeObject(item.CategoryCodeField);
            await Application.Current.SavePropertiesAsync();
            await Navigation.PushAsync(new PendingFilesListPage());

            // Clearing the selection only after the push lets the same category be picked again on
            // return. The event this clear raises carries a null item, and the check above makes
            // the handler return early.
            ItemsListView.SelectedItem = null;
        }

        async void Logout_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Logout?", "Are you sure", "Yes", "No"))
            {
                Application.Current.Properties.Clear();
                await Application.Current.SavePropertiesAsync();
                await viewModel.OfflineDataStore.ClearAllTableData(true);
                // Calling OnAppearing directly reruns the login check. With Properties now empty,
                // it pushes Login and loads nothing.
                OnAppearing();
            }
        }
    }
}
