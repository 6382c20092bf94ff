/*
 * Holds the section, a location helper and three empty image records for the upload page, and
 * passes a given record to DataStore.
 */
using System;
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
	public class UploadImageViewModel : BaseViewModel
	{
		public GetLocation location
		{
			get;
			set;
		}

		public Section section
		{
			get;
			set;
		}

		public FeasibilityImageDetail ImgCapturePremisisModel
		{
			get;
			set;
		}

		public FeasibilityImageDetail ImgTappingPointModel
		{
			get;
			set;
		}

		public FeasibilityImageDetail ImgReceivingPointModel
		{
			get;
			set;
		}

		public UploadImageViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			Title = "Upload Images";
			location = new GetLocation();
			// A missing sectionDetails key gives an empty Section rather than throwing as in the
			// other view models; a present key with bad JSON still throws from the constructor.
			section = Application.Current.Properties.ContainsKey("sectionDetails")
				? JsonConvert.DeserializeObject<Section>(Application.Current.Properties["sectionDetails"].ToString())
				: new Section();
			ImgCapturePremisisModel = new FeasibilityImageDetail();
			ImgTappingPointModel = new FeasibilityImageDetail();
			ImgReceivingPointModel = new FeasibilityImageDetail();
		}

		public async Task<string> UploadImage(FeasibilityImageDetail feasibilityImageDetail)
		{
			string response = string.Empty;
			ShowLoading();
			try
			{
				// The reply comes back unchanged; an empty string means the upload threw, and no
				// error dialog is shown.
				response = await DataStore.UploadImage(feasibilityImageDetail);
			}
			catch (Exception)
			{
				// the API cannot be reached: an empty answer, the page keeps the image offline
				response = string.Empty;
			}
			finally { HideLoading(); }
			return response;
		}
	}
}
