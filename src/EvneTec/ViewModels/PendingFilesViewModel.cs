/*
 * Loads the pending files of the stored section and category from the offline store into
 * PendingFiles and an identical PendingFilesDuplicate, answering "success" or "error".
 */
using System;
using System.Collections.Generic;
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
	public class PendingFilesViewModel : BaseViewModel
	{
		public ObservableRangeCollection<PendingFiles> PendingFiles
		{
			get;
			set;
		}

		public ObservableRangeCollection<PendingFiles> PendingFilesDuplicate
		{
			get;
			set;
		}

		public Command LoadItemsCommand
		{
			get;
			set;
		}

		public PendingFilesViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			Title = "Pending Files";
			PendingFiles = new ObservableRangeCollection<PendingFiles>();
			PendingFilesDuplicate = new ObservableRangeCollection<PendingFiles>();

			LoadItemsCommand = new Command(async () =>
			{
				await GetPendingFiles();
			});
		}

		public async Task<string> GetPendingFiles()
		{
			string response = string.Empty;
			// Both keys must hold JSON, a Section and a string. They are read before the try, so a
			// missing key or bad value throws instead of returning "error".
			var sectionDetails = JsonConvert.DeserializeObject<Section>(Application.Current.Properties["sectionDetails"].ToString());
			var categoryId = JsonConvert.DeserializeObject<string>(Application.Current.Properties["categoryId"].ToString());
			ShowLoading();
			try
			{
				// Filtered by the section's SectionCodeField and the category id; on error neither
				// list changes.
				List<PendingFiles> files = await OfflineDataStore.GetPendingFiles(sectionDetails.SectionCodeField, categoryId);
				PendingFilesDuplicate.ReplaceRange(files);
				PendingFiles.ReplaceRange(files);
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
