/*
 * Hosts a master-detail shell whose drawer lists two menu entries that swap the detail pane. The
 * constructor builds that menu, then either pushes the login page when no stored "mobileNumber"
 * property exists or shows the home page. OnAppearing repeats the same login check, but only while
 * a connection is reported. Logout clears the persisted properties and the offline tables, then
 * calls OnAppearing so the missing number brings up login.
 */
using EvneTec.Models;
using EvneTec.Services;
using EvneTec.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;

namespace EvneTec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        public List<EvneTec.Models.MenuItems> menuList
        {
            get;
            set;
        }
        public IOfflineDataStore _offlineDataStore;

        public MainPage()
        {
            InitializeComponent();
            // Each TargetType needs a parameterless constructor, because selecting an entry
            // creates the page through Activator.
            menuList = new List<MenuItems>();
            menuList.Add(new MenuItems() { Title = "Home", Icon = "home.png", TargetType = typeof(CategoryorFileStatusPage) });
            menuList.Add(new MenuItems() { Title = "Settings", Icon = "settings.png", TargetType = typeof(SettingsPage) });
            navigationDrawerList.ItemsSource = menuList;
            _offlineDataStore = new OfflineDataStore();
            if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                Navigation.PushAsync(new Login());
            }
            else
            {
                Detail = new NavigationPage(new CategoryorFileStatusPage());
            }

            
        }

        async void OnMenuItemSelected(object sender,SelectedItemChangedEventArgs e)
        {
            var item = ((MenuItems)e.SelectedItem);
            Type page = item.TargetType;

            // A fresh NavigationPage discards the previous detail's back stack; IsPresented =
            // false then closes the drawer.
            Detail = new NavigationPage(Activator.CreateInstance(page) as Page);
            IsPresented = false;


        }

        async Task Logout_Clicked(object sender,EventArgs e)
        {
            var answer = await DisplayAlert("Logout?", "Are you sure","Yes","No");
            if (answer)
            {
                Application.Current.Properties.Clear();
                // Saving after Clear persists the empty store, so the next launch also starts at
                // login.
                await Application.Current.SavePropertiesAsync();
                await _offlineDataStore.ClearAllTableData(true);
                OnAppearing();
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // With no connection the method returns before the login check, so no login page is
            // pushed offline.
            if(CrossConnectivity.Current.IsConnected == false)
            {
                return;
            }
            if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                await Navigation.PushAsync(new Login());
            }
        }

    }
}
