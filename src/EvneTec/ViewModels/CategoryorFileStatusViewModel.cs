/*
 * Fetches the sections for the stored mobile number from the online store. It labels each section
 * with its code and name and publishes the sections into a bindable collection. The first time the
 * local database has no files, it also seeds it with the pending files.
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
	public class CategoryorFileStatusViewModel: BaseViewModel
	{
		public ObservableRangeCollection<Section> Sections
		{
			get;
			set;
		}

		public Section SelectedSection
		{
			get;
			set;
		}

		public Command LoadItemsCommand
		{
			get;
			set;
		}

		public CategoryorFileStatusViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			Sections = new ObservableRangeCollection<Section>();
			SelectedSection = new Section();

			LoadItemsCommand = new Command(async () =>
			{
				await GetSectionDetails();
			});
		}
		/// <summary>
		/// The mobile number is stored as a JSON string and is read outside the try block. The
		/// response is set to "success" before the file seeding runs, but an exception during
		/// seeding still changes it to "error".
		/// </summary>
		public async Task<string> GetSectionDetails()
		{
			var mobileNumber = JsonConvert.DeserializeObject<string>(Application.Current.Properties["mobileNumber"].ToString());
			string response = string.Empty;
			ShowLoading();
			try
			{
				List<Section> sections = await DataStore.GetSectionDetails(mobileNumber);
				foreach (Section section in sections)
				{
					// For example, code "A1" and name "North" give "A1-North".
					section.SectionCodeAndName = section.SectionCodeField + "-" + section.SectionNameField;
				}
				Sections.ReplaceRange(sections);

				await Application.Current.SavePropertiesAsync();
				response = "success";


				// The download runs only while the local list is empty, so later loads keep the
				// stored files. The tuple's second item is ignored.
				if ((await App.Database.GetFilesList()).Count == 0)
				{
					Tuple<List<PendingFiles>,string> tuple = await DataStore.GetFiles(mobileNumber);
					await App.Database.SaveFilesList(tuple.Item1);
				}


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
