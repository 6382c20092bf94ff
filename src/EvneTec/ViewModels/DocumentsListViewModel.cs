/*
 * Loads the documents of the current file from the offline store into DocumentsList and
 * DocumentsListDuplicate, which receive the same items, and reports "success" or "error".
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
	public class DocumentsListViewModel : BaseViewModel
	{
		public ObservableRangeCollection<FeasibilityDocumentDetails> DocumentsList
		{
			get;
			set;
		}

		public ObservableRangeCollection<FeasibilityDocumentDetails> DocumentsListDuplicate
		{
			get;
			set;
		}

		public Command LoadItemsCommand
		{
			get;
			set;
		}

		public DocumentsListViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			Title = "Documents";
			DocumentsList = new ObservableRangeCollection<FeasibilityDocumentDetails>();
			DocumentsListDuplicate = new ObservableRangeCollection<FeasibilityDocumentDetails>();

			LoadItemsCommand = new Command(async () =>
			{
				await GetFileDocuments();
			});
		}

		public async Task<string> GetFileDocuments()
		{
			string response = string.Empty;
			// The number was stored as a JSON string, hence the deserialize. This read sits before
			// the try, so a missing key or bad JSON throws out of the method instead of returning
			// "error".
			var fileNumber = JsonConvert.DeserializeObject<string>(Application.Current.Properties["fileNumber"].ToString());
			ShowLoading();
			try
			{
				List<FeasibilityDocumentDetails> documents = await OfflineDataStore.GetFileDocuments(fileNumber);
				// On error both lists keep their previous items.
				DocumentsListDuplicate.ReplaceRange(documents);
				DocumentsList.ReplaceRange(documents);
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
