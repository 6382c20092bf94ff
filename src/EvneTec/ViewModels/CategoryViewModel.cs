/*
 * Loads the per-category file counts for the current section from the offline store into a
 * bindable collection. A loading indicator is shown while the load runs. LoadItemsCommand runs
 * this load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using EvneTec.Helpers;
using EvneTec.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace EvneTec.ViewModels
{
	[Preserve(AllMembers = true)]
	public class CategoryViewModel : BaseViewModel
	{
		public ObservableRangeCollection<MobileAppCategoryCount> MobileAppCategoryCountList
		{
			get;
			set;
		}

		public Command LoadItemsCommand
		{
			get;
			set;
		}
		public CategoryViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			MobileAppCategoryCountList = new ObservableRangeCollection<MobileAppCategoryCount>();

			LoadItemsCommand = new Command(async () =>
			{
				await GetCategoryFileCountBasedonSection();
			});
		}

		/// <summary>
		/// Needs a "sectionDetails" property that holds Section JSON. The property is read before
		/// the try block, so a missing key throws to the caller before any indicator appears.
		/// Returns "success" or "error", and shows errors in an alert.
		/// </summary>
		public async Task<string> GetCategoryFileCountBasedonSection()
		{
			string response = string.Empty;
			var sectionDetails = JsonConvert.DeserializeObject<Section>(Application.Current.Properties["sectionDetails"].ToString());
			ShowLoading();
			try
			{
				List<MobileAppCategoryCount> fileStatusList = await OfflineDataStore.GetCategoryFileCountBasedonSection(sectionDetails.SectionCodeField);
				// ReplaceRange swaps the whole contents at once, so a bound list refreshes in a
				// single update.
				MobileAppCategoryCountList.ReplaceRange(fileStatusList);
				await Application.Current.SavePropertiesAsync();
				response = "success";
			}
			catch (Exception ex)
			{
				response = "error";
				ShowError(ex.Message);
			}
			finally { HideLoading(); }
			return response;
		}
	}
}
