/*
 * Wraps one pending file, titled by its number, and stores its number and applicant name as JSON
 * strings in the app properties.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using EvneTec.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace EvneTec.ViewModels
{
	[Preserve(AllMembers = true)]
	public class PendingFilesDetailViewModel : BaseViewModel
	{
		public PendingFiles Item
		{
			get;
			set;
		}

		public PendingFilesDetailViewModel(PendingFiles item, IUserDialogs dialogs) : base(dialogs)
		{
			Title = item.FileNumber;
			Item = item;
		}

		public async Task SaveFileDetails()
		{
			// The documents and road-cutting list view models read "fileNumber" back and throw
			// without it, so this must run before their pages load.
			Application.Current.Properties["fileNumber"] = JsonConvert.SerializeObject(Item.FileNumber);
			Application.Current.Properties["customerName"] = JsonConvert.SerializeObject(Item.ApplicantName);
			await Application.Current.SavePropertiesAsync();
		}
	}
}
