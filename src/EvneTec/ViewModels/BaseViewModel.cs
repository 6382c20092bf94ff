/*
 * Shared base for the view models. It wraps the Dialogs member of the base class for loading
 * indicators, error alerts, confirmations and a no-connection alert, and it holds an online and an
 * offline data store. At construction it resolves platform services through DependencyService for
 * reading, saving and deleting image files, and its image methods pass calls straight to them. A
 * version check asks DataStore for the server version and, on a mismatch, clears stored properties
 * and opens the app's store page.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using EvneTec.Helpers;
using EvneTec.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace EvneTec.ViewModels
{
	[Preserve(AllMembers = true)]
	public class BaseViewModel: AbstractViewModel
	{
		public IUserDialogs dialogs;
		public IDataStore DataStore = new DataStore();
		public IOfflineDataStore OfflineDataStore = new OfflineDataStore();
		private IDeleteFromDevice deleteFromDevice;
		private IReadImageFromDevice readImageFromDevice;
		private ISaveImageInDevice saveImageInDevice;

		private bool isBusy;
		public bool IsBusy
		{
			get;
			set;

		}

		public string Title
		{
			get;
			set;
		}

		private string title = string.Empty;

		public IFileHelper _fileHelper;

		/// <summary>
		/// The platform services are resolved once here, so each image method uses the
		/// implementation registered when the view model was built.
		/// </summary>
		public BaseViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			saveImageInDevice = DependencyService.Get<ISaveImageInDevice>();
			readImageFromDevice = DependencyService.Get<IReadImageFromDevice>();
			deleteFromDevice = DependencyService.Get<IDeleteFromDevice>();
			_fileHelper = DependencyService.Get<IFileHelper>();
		}

		public void ShowLoading()
		{
			Dialogs.ShowLoading();

		}

		public void HideLoading()
		{
			Dialogs.HideLoading();
		}

		/// <summary>
		/// The method is async void, so the caller does not wait for the user to dismiss the alert.
		/// </summary>
		public async void ShowError(String errorMessage)
		{
			await Dialogs.AlertAsync(errorMessage, "Error");
		}

		public async Task<bool> ConfirmDialog(string message, string okText, string cancelText)
		{
			return await Dialogs.ConfirmAsync(new ConfirmConfig()
			{
				Message = message,
				OkText = okText,
				CancelText = cancelText,

			});
		}

		public async void NoInternet()
		{
			try
			{
				await Dialogs.AlertAsync("No Internet Connection!", "Connection Failed");
			}
			catch (Exception ex)
			{
			}

		}
 
		/// <summary>
		/// Returns true only when the server's version string exactly equals the fixed literal. Any
		/// other value, or an exception from the store, returns false. The confirm result is not
		/// checked, so the redirect follows whichever button is tapped.
		/// </summary>
		public async Task<bool> CheckIsAppUpdated()
		{
			bool isUpdated = false;
			try
			{
				string versionName = await DataStore.GetAppVersionCode();
				isUpdated = versionName.Equals("2.3") ? true : false;
				if (!isUpdated )
				{ 
					await ConfirmDialog("Update app to latest version to proceed", "Update", null);
					RedirectToStore();
				}
			}
			catch (Exception ex)
			{
				 
			}
			return isUpdated;
		}
  
		/// <summary>
		/// Clears every persisted application property, so saved session values are gone after
		/// leaving. The save is started without being awaited. On platforms other than Android,
		/// only the properties are cleared.
		/// </summary>
		private void RedirectToStore()
		{
			Xamarin.Forms.Application.Current.Properties.Clear();
			Xamarin.Forms.Application.Current.SavePropertiesAsync();

			if (Device.RuntimePlatform == "Android")
			{
				Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.evnetec.swc"));
			}
		}

		public async Task<byte[]> ReadImageFromDevice(string imgFile)
		{
			var byteArray = await readImageFromDevice.ReadFile(imgFile);
			return byteArray;
		}

		/// <summary>
		/// Returns a new tuple that holds the same two strings the platform service returned.
		/// </summary>
		public async Task<Tuple<string, string>> SaveImageToDevice(string source, string imgName)
		{
			Tuple<string, string> tuple = await saveImageInDevice.SaveFile(source, imgName);
			return Tuple.Create(tuple.Item1, tuple.Item2);
		}

		public void DeleteFromDevice(string imgFile)
		{
			deleteFromDevice.DeleteFile(imgFile);
		}
	}
}
