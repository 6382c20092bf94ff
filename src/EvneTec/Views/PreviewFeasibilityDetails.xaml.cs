/*
 * Shows a feasibility record for review and sends it through the data store. The page binds to
 * itself and shows up to three photos kept as base64 strings in Application.Current.Properties.
 * Appearing without a "mobileNumber" property pushes the Login page. Logging out clears those
 * properties and the local tables, then runs that same check again.
 */
using EvneTec.Models;
using EvneTec.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace EvneTec.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
	public partial class PreviewFeasibilityDetails : ContentPage {
		public IDataStore DataStore;

		public IOfflineDataStore _offlineDataStore;

		public FeasibilityDetails details { get; set; }

		public Image ImgCapturePremisis;

		public Image ImgTappingPoint;

		public Image ImgReceivingPoint;

		protected async override void OnAppearing() {
			base.OnAppearing();
			// The Count test short-circuits, so an empty property bag goes straight to Login
			// without the key lookup.
			if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber")) {
				await Navigation.PushAsync(new Login());
			}
		}

		private async void Logout_Clicked(object sender, EventArgs e) {
			if (await DisplayAlert("Logout?", "Are you sure", "Yes", "No")) {
				Application.Current.Properties.Clear();
				await Application.Current.SavePropertiesAsync();
				await _offlineDataStore.ClearAllTableData(true);
				// Called directly so that the now-empty properties fail the check and Login is
				// pushed.
				OnAppearing();
			}
		}

		public PreviewFeasibilityDetails() {
			_offlineDataStore = new OfflineDataStore();
			InitializeComponent();
		}

		public PreviewFeasibilityDetails(FeasibilityDetails feasibilityDetails) {
			DataStore = new DataStore();
			_offlineDataStore = new OfflineDataStore();
			InitializeComponent();
			details = feasibilityDetails;
			// XAML bindings resolve against the page itself, so they reach the record through the
			// details property.
			BindingContext = this;
			if (Application.Current.Properties.ContainsKey("ImgCapturePremisis")) {
				// The stream factory runs when the image loads, so the base64 text is decoded then
				// rather than here.
				ImgCapturePremisis = new Image { Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String((string)Application.Current.Properties["ImgCapturePremisis"]))) };
				PreImgCapturePremisis.Source = ImgCapturePremisis.Source;
			}
			if (Application.Current.Properties.ContainsKey("ImgTappingPoint")) {
				ImgTappingPoint = new Image { Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String((string)Application.Current.Properties["ImgTappingPoint"]))) };
				PreImgTappingPoint.Source = ImgTappingPoint.Source;
			}
			if (Application.Current.Properties.ContainsKey("ImgReceivingPoint")) {
				ImgReceivingPoint = new Image { Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String((string)Application.Current.Properties["ImgReceivingPoint"]))) };
				PreImgReceivingPoint.Source = ImgReceivingPoint.Source;
			}
		}

		private async void Button_Clicked(object sender, EventArgs e) {
			try {
				await DataStore.Submit(details);
			}
			catch (Exception ex) {
				await DisplayAlert("Error", ex.Message, "OK");
			}
		}
	}
}
