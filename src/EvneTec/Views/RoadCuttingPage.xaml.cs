/*
 * Collects one road cutting record (road type, cut width, length, depth or layer count, and a
 * geotagged photo), validates it, stores a computed volume per file number in application
 * properties and submits it through the view model. A capture tap runs TakePicture, or on Android
 * the XLabs picker path, and either one fills viewModel.RoadCutting with the photo path, resized
 * base64 bytes and coordinates taken from the shared GetLocation instance. Clicked_Save then reads
 * the text entries together with that record, and it falls back to the local database when the
 * server reply is not accepted. The page needs "mobileNumber" in application properties or it
 * pushes the login page, and saving also reads "sectionDetails" and "fileNumber" from them.
 */
using EvneTec.Helpers;
using EvneTec.Models;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using EvneTec.ViewModels;
using System.Text.RegularExpressions;

using System.Net.Http;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;

using Plugin.Media.Abstractions;
using Plugin.Media;
using XLabs;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Media;
using XLabs.Ioc;
using Plugin.ImageResizer;

namespace EvneTec.Views
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class RoadCuttingPage : ContentPage
    {
        /// <summary>
        /// Resolves an IMediaPicker on first access and caches it in a static field, so every page
        /// instance shares one picker; DependencyService is tried first, then the XLabs device's
        /// picker, and a NullReferenceException is thrown when neither supplies one.
        /// </summary>
        public static class Media
        {
            static IMediaPicker mediaPicker;
            public static IMediaPicker MediaPicker
            {
                get
                {
                    if (mediaPicker == null)
                    {
                        var device = Resolver.Resolve<IDevice>();
                        mediaPicker = DependencyService.Get<IMediaPicker>() ?? device.MediaPicker;

                        if (mediaPicker == null)
                            throw new NullReferenceException("MediaPicker DependencyService.Get error");
                    }

                    return mediaPicker;
                }
            }
        }

        private IMediaPicker mediaPicker;
        /// <summary>
        /// Created in the constructor and also used as the BindingContext; every handler reads or
        /// writes the shared viewModel.RoadCutting record.
        /// </summary>
        private RoadCuttingViewModel viewModel;
        /// <summary>
        /// Shared by both capture paths: GetLatLong fills PositionLatitude and PositionLongitude,
        /// and the capture code reads them right after the call.
        /// </summary>
        GetLocation location;       
        public RoadCuttingPage()
        {
            location = new GetLocation();
            InitializeComponent();
            try
            {
                // Assigning both in one expression makes the XAML bindings and the handlers work
                // on the same view model instance.
                this.BindingContext = viewModel = new RoadCuttingViewModel(UserDialogs.Instance);
                // Width starts at 0.3, so the save check for width passes unless the user clears
                // or zeroes this entry.
                TxtCuttingWidth.Text = "0.3";
            }
            catch(Exception ex)
            {
                
            }           
           
        }

        /// <summary>
        /// Pushes the list page on top of this one, so back navigation returns here with the form
        /// state kept.
        /// </summary>
        async void Clicked_GoToRaodCuttingList(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new RoadCuttingListPage());
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Either an empty property set or a missing "mobileNumber" key pushes the login page
            // over this page each time it appears.
            if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                await Navigation.PushAsync(new Login());
            }
        }

        async void Logout_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Logout?", "Are you sure", "Yes", "No"))
            {
                // Properties are cleared and persisted before the offline tables are wiped, and
                // OnAppearing is then called directly so the now-missing "mobileNumber" key pushes
                // the login page at once.
                Application.Current.Properties.Clear();
                await Application.Current.SavePropertiesAsync();
                await viewModel.OfflineDataStore.ClearAllTableData(true);
                OnAppearing();
            }
        }

        public void Picker_roadType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // SelectedIndex is -1 when nothing is chosen, for example after Cancel resets the
            // picker; the road type is then left unchanged and the else branch below shows the
            // depth label.
            if (selectedIndex != -1)
            {
                viewModel.RoadCutting.RoadType = picker.ItemsSource[selectedIndex] as string;
                ReqroadType.IsVisible = false;
            }

            // Index 1 switches the depth entry to layer count mode: the layer label shows, the
            // stored depth is zeroed and the entry is cleared so a depth value is not read as a
            // layer count.
            if (selectedIndex == 1)
            {
                lblLayers.IsVisible = true;
                lblDepth.IsVisible = false;
                viewModel.RoadCutting.CuttingDepth = 0;
                TxtCuttingDepth.Text = "";
            }
            else
            {
                lblLayers.IsVisible = false;
                lblDepth.IsVisible = true;
            }
        }

        /// <summary>
        /// Any exception from GetLatLong is swallowed so the photo is still accepted; callers then
        /// treat a zero latitude or longitude as a failed fix.
        /// </summary>
        async Task getLocation()
        {
            try
            {
                await location.GetLatLong();
            }
            catch (Exception)
            {
            }
        }

        async Task TakePicture(Image img)
        {
            try
            {
                // Initialize must finish before the availability checks; when no camera is
                // available or photos are unsupported, the method ends without any message.
                await Plugin.Media.CrossMedia.Current.Initialize();

                if (Plugin.Media.CrossMedia.Current.IsCameraAvailable && Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                {
                    // Save stays disabled while a capture is in progress, and the finally block
                    // re-enables it on every exit, including the Android return and failures.
                    btnSave.IsEnabled = false;

                    var storecameraMediaOptions = new StoreCameraMediaOptions
                    {
                        DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                        Directory = "TORLAVIA",
                        Name = string.Format("TORLAVIA_{0}", "RoadCutting_" + DateTime.Now.ToString("yyMMddhhmmss"))
                    };
                    // Android uses the XLabs picker path instead, and the options built above are
                    // not used there; the early return still runs the finally block below.
                    if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
                    {

                        await AndroidSpecificCameraCode(img);
                        return;
                    }
                    var file = await CrossMedia.Current.TakePhotoAsync(storecameraMediaOptions);

                    if (file != null && !string.IsNullOrEmpty(file.Path))
                    {
                        // The full file is read and then resized to fit 500 by 1000 with its
                        // aspect ratio kept; only the resized bytes become the base64 Image, while
                        // ImagePath keeps the original file.
                        var fileBytes = viewModel._fileHelper.GetFileBytes(file.Path);

                        viewModel.ShowLoading();
                        byte[] resizedImage = await CrossImageResizer.Current.ResizeImageWithAspectRatioAsync(fileBytes, 500, 1000);
                        await getLocation();
                        // Either coordinate equal to zero counts as a failed fix: latitude 12.5
                        // with longitude 0 shows the warning, yet the photo is kept and "12.5" and
                        // "0" are stored.
                        if (location.PositionLatitude == 0 || location.PositionLongitude == 0)
                        {
                            await ShowMessage("Please make sure to enable location access for this app", "Unable To Capture Location,Try again",
                                                            "Ok",
                                                            async () =>
                                                            {
                                                            });
                        }

                        viewModel.HideLoading();
                        img.Source = file.Path;
                        viewModel.RoadCutting.ImageLatitude = location.PositionLatitude.ToString();
                        viewModel.RoadCutting.ImageLongitude = location.PositionLongitude.ToString();
                        viewModel.RoadCutting.ImagePath = file.Path;
                        // The name is the last '/' segment of the path, so "/storage/pics/a.jpg"
                        // gives "a.jpg".
                        viewModel.RoadCutting.UploadedImageName = file.Path.Split('/').Last();
                        var base64 = Convert.ToBase64String(resizedImage, 0, resizedImage.Length);

                        viewModel.RoadCutting.Image = base64;
                        // The capture button is swapped for the recapture button and the
                        // missing-image marker is hidden, so Save validation sees a photo.
                        BtnReCaptureImage.IsVisible = true;
                        BtnCaptureImage.IsVisible = false;
                        btnSave.IsEnabled = true;
                        ReqImgRoadCutting.IsVisible = false;
                    }
                }
            }
            catch (TaskCanceledException taskCancelException)
            {
                 
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                viewModel.HideLoading();
                btnSave.IsEnabled = true;
            }
        }

        ///////[ANDROID_SPECIFIC]
        public async Task<bool> AndroidSpecificCameraCode(Image img)
        {
            // The XLabs options limit the captured image to 1024 pixels at 85 percent quality, and
            // the result is then resized and recorded in the same way as in TakePicture. The
            // method returns false when no camera is available or an exception occurs, and true
            // otherwise, including when no photo comes back. TakePicture awaits it but does not
            // read the result.
            string base64="";

            CameraMediaStorageOptions cameraStorageOption = new CameraMediaStorageOptions
            {
                DefaultCamera = XLabs.Platform.Services.Media.CameraDevice.Rear,
                SaveMediaOnCapture=true,                             
                Directory = "TORLAVIA",
                Name = string.Format("TORLAVIA_{0}", "RoadCutting_" + DateTime.Now.ToString("yyMMddhhmmss")),
                MaxPixelDimension = 1024,
                PercentQuality = 85
            };

            try
            {
                // Reading Media.MediaPicker can throw when no picker resolves; the catch below
                // shows that message in an alert and returns false.
                if (Media.MediaPicker.IsCameraAvailable)
                {
                    var media = await Media.MediaPicker.TakePhotoAsync(cameraStorageOption);

                    if (media != null && !string.IsNullOrEmpty(media.Path))
                    {
                        var fileBytes = viewModel._fileHelper.GetFileBytes(media.Path);

                        viewModel.ShowLoading();
                        byte[] resizedImage = await CrossImageResizer.Current.ResizeImageWithAspectRatioAsync(fileBytes, 500, 1000);
                        await getLocation();
                        if (location.PositionLatitude == 0 || location.PositionLongitude == 0)
                        {
                            await ShowMessage("Please make sure to enable location access for this app", "Unable To Capture Location,Try again",
                                                            "Ok",
                                                            async () =>
                                                            {
                                                            });
                        }

                        viewModel.HideLoading();

                        img.Source = media.Path;
                        viewModel.RoadCutting.ImageLatitude = location.PositionLatitude.ToString();
                        viewModel.RoadCutting.ImageLongitude = location.PositionLongitude.ToString();
                        viewModel.RoadCutting.ImagePath = media.Path;
                        viewModel.RoadCutting.UploadedImageName = media.Path.Split('/').Last();
                        base64 = Convert.ToBase64String(resizedImage, 0, resizedImage.Length);
                        viewModel.RoadCutting.Image = base64;
                        BtnReCaptureImage.IsVisible = true;
                        BtnCaptureImage.IsVisible = false;
                        btnSave.IsEnabled = true;
                        ReqImgRoadCutting.IsVisible = false;
                        return true;
                    }

                }
                else
                {
                    await DisplayAlert("No Camera", ":( No camera available.", "OK");
                    return false;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                return false;
            }
            return true;
        }


        public void Clicked_ImgRoadCutting(object sender, EventArgs e)
        {
            // TakePicture is started without being awaited; its own catch blocks show any errors.
            TakePicture(ImgRoadCutting);
        }

        public async void Clicked_Save(object sender, EventArgs e)
        {

            try
            {
                // Every check runs before returning, so all missing fields are marked at once
                // rather than one at a time.
                Boolean isValid = true;
                if (string.IsNullOrEmpty(viewModel.RoadCutting.RoadType))
                {
                    ReqroadType.IsVisible = true;
                    isValid = false;
                }
                // Convert.ToDecimal throws on text that is not a number, such as "abc"; the outer
                // catch then reports it through ShowError and nothing is saved.
                if (string.IsNullOrEmpty(TxtCuttingWidth.Text) || Convert.ToDecimal(TxtCuttingWidth.Text) == 0)
                {
                    ReqCuttingWidth.IsVisible = true;
                    isValid = false;
                }
                if (string.IsNullOrEmpty(TxtCuttingLength.Text) || Convert.ToDecimal(TxtCuttingLength.Text) == 0)
                {
                    ReqCuttingLength.IsVisible = true;
                    isValid = false;
                }

                // The same entry holds layers or depth; a road type of "BT" marks the layers
                // requirement and any other type marks the depth requirement.
                if (string.IsNullOrEmpty(TxtCuttingDepth.Text) || Convert.ToDecimal(TxtCuttingDepth.Text) == 0)
                {
                   
                    if (viewModel.RoadCutting.RoadType=="BT")
                    {
                        ReqLayers.IsVisible = true;
                        ReqDepth.IsVisible = false;
                    }
                    else
                    {
                        ReqLayers.IsVisible = false;
                        ReqDepth.IsVisible = true;
                    }
                    isValid = false;
                }
                if(string.IsNullOrEmpty(viewModel.RoadCutting.ImagePath))
                {
                    ReqImgRoadCutting.IsVisible = true;
                    isValid = false;
                }
                 if(!isValid)
                {
                    return;
                }
                // "ORDINARY" is shortened to "ORD" before the volume branches, so the ORD branch
                // below matches it; the shortened value stays in the record that is submitted or
                // stored offline.
                if (viewModel.RoadCutting.RoadType == "ORDINARY")
                {
                    viewModel.RoadCutting.RoadType = "ORD";
                }
                // "sectionDetails" holds JSON for a Section and supplies the employee id; if the
                // key is missing, the exception is caught below.
                var employeeDetails = JsonConvert.DeserializeObject<Section>(Application.Current.Properties["sectionDetails"].ToString());
                viewModel.RoadCutting.EmpId = employeeDetails.EmpIdField;
                // "fileNumber" is stored as a JSON string, so deserializing removes the
                // surrounding quotes before use.
                viewModel.RoadCutting.FileNo = JsonConvert.DeserializeObject<String>((string)Application.Current.Properties["fileNumber"]);
                viewModel.RoadCutting.ImageType = 4;

                // In layer mode this field holds the layer count typed into the depth entry.
                viewModel.RoadCutting.CuttingDepth = Convert.ToDecimal(TxtCuttingDepth.Text);
                viewModel.RoadCutting.CuttingWidth = Convert.ToDecimal(TxtCuttingWidth.Text);
                viewModel.RoadCutting.CuttingLength = Convert.ToDecimal(TxtCuttingLength.Text);


                // Depth times width times length is computed in decimal and then converted to
                // double; for example 0.5 × 0.3 × 10 gives 1.5. That value is stored as JSON under
                // a prefix for the road type plus the file number, so each file keeps one value
                // per type, and a later save overwrites it.
                double btLength = 0;
                double ccLength = 0;
                double orLength = 0;    
                string fileNumber = JsonConvert.DeserializeObject<string>((string)App.Current.Properties["fileNumber"]);
                if (viewModel.RoadCutting.RoadType == "CC")
                {
                    ccLength = Convert.ToDouble((viewModel.RoadCutting.CuttingDepth) * viewModel.RoadCutting.CuttingWidth *viewModel.RoadCutting.CuttingLength);
                    Application.Current.Properties ["ccroadLength_"+ fileNumber] = JsonConvert.SerializeObject(ccLength);
                }
                
                if (viewModel.RoadCutting.RoadType == "BT")
                {
                    btLength = Convert.ToDouble((viewModel.RoadCutting.CuttingDepth) * viewModel.RoadCutting.CuttingWidth * viewModel.RoadCutting.CuttingLength);
                    Application.Current.Properties["btroadLength_" + fileNumber] = JsonConvert.SerializeObject(btLength);
                }
                if (viewModel.RoadCutting.RoadType == "ORD")
                {
                    orLength = Convert.ToDouble((viewModel.RoadCutting.CuttingDepth) * viewModel.RoadCutting.CuttingWidth * viewModel.RoadCutting.CuttingLength);
                    Application.Current.Properties["orroadLength_" + fileNumber] = JsonConvert.SerializeObject(orLength);
                }
                // The computed values are persisted before the network call, so they are kept even
                // when submission fails.
                await Application.Current.SavePropertiesAsync(); 
                viewModel.RoadCutting.DataType = ActivityDataTypes.RoadCutting.ToString();
                // An empty reply counts as failure; a reply containing "successfully" or
                // "already", checked case-insensitively and in that order, counts as success; any
                // other text counts as failure and is shown to the user.
                String responseMsg = await viewModel.SaveRoadCuttingCharge(viewModel.RoadCutting);
                if (String.IsNullOrEmpty(responseMsg))
                {
                    viewModel.RoadCutting.IsResponseSuccess = false;
                    await ShowMessage("An error has occured in saving, Data has been saved in offline mode, Please check internet connection and submit from Offline Page", "Road Cutting Details",
                                                "Ok",
                                                async () =>
                                                {
                                                });
                }
                else if (responseMsg.ToLower().Contains("successfully"))
                {
                    viewModel.RoadCutting.IsResponseSuccess = true;
                    await ShowMessage("Saved connection Feasibility road cutting charges successfully", "Road Cutting Details",
                                                "Ok",
                                                async () =>
                                                {
                                                });

                }
                else if (responseMsg.ToLower().Contains("already"))
                {
                    viewModel.RoadCutting.IsResponseSuccess = true;
                    await ShowMessage(responseMsg, "Road Cutting Details",
                                               "Ok",
                                               async () =>
                                               {
                                               });
                }
                else 
                {
                    viewModel.RoadCutting.IsResponseSuccess = false;
                    await ShowMessage(responseMsg, "Road Cutting Details",
                                               "Ok",
                                               async () =>
                                               {
                                               });
                }
                 
                    // On success the local photo file is deleted; on failure the whole record,
                    // including the base64 image and path, is inserted into the local database for
                    // later submission. The page is popped in both cases.
                    if (viewModel.RoadCutting.IsResponseSuccess)
                {
                    viewModel.DeleteFromDevice(viewModel.RoadCutting.ImagePath);
                }
                else
                {
                    await App.Database.InsertRoadCuttingItemAsync(viewModel.RoadCutting);
                }

                await Navigation.PopAsync();
            }
            catch(Exception ex)
            {
                // Any error in validation parsing, property lookup or submission ends up here, so
                // the page stays open with the entered values kept.
                viewModel.ShowError(ex.Message);
            }
           
        }

        /// <summary>
        /// Waits for the alert to be dismissed before running the callback; every caller in this
        /// page passes an empty lambda.
        /// </summary>
        public async Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            await DisplayAlert(title, message, buttonText);
            afterHideCallback?.Invoke();
        }

        public void Clicked_Cancel(object sender, EventArgs e)
        {
            // A new record replaces viewModel.RoadCutting and also becomes the BindingContext, so
            // after Cancel the page binds to the record rather than to the view model.
            this.BindingContext = viewModel.RoadCutting = new RoadCutting();

            BtnCaptureImage.IsVisible = true;
            BtnReCaptureImage.IsVisible = false;
            ImgRoadCutting.Source = "image_upload_icon.png";
            // Setting SelectedIndex to -1 runs the picker handler with no selection, which
            // restores the depth label.
            roadType.SelectedIndex = -1;
            ReqLayers.IsVisible = false;
            ReqDepth.IsVisible = false;
            ReqImgRoadCutting.IsVisible = false;
            ReqCuttingLength.IsVisible = false;
            ReqCuttingWidth.IsVisible = false;
            ReqroadType.IsVisible = false;               
        }

        public string StreamToString(Stream stream)
        {
            // The stream is rewound so it is read from the start whatever its position was, which
            // needs a seekable stream; disposing the reader also closes the stream.
            stream.Position = 0;
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void TxtCuttingDepth_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            // The marker that is cleared depends on which label is visible, so only the active
            // requirement (depth or layers) is hidden once text is present.
            if (lblDepth.IsVisible && !string.IsNullOrEmpty(entry.Text))
            {
                ReqDepth.IsVisible = false;
            }
            else if (lblLayers.IsVisible && !string.IsNullOrEmpty(entry.Text))
            {
                ReqLayers.IsVisible = false;
            }
            if (lblLayers.IsVisible)
            {
                if(!string.IsNullOrEmpty(e.NewTextValue))
                {
                    // A layer count must be whole: typing "3." restores "3" and stores 3 as
                    // CuttingDepth. The restored text fires this handler again, but it has no '.',
                    // so it stops there.
                    if (e.NewTextValue.Contains("."))
                    {
                        viewModel.RoadCutting.CuttingDepth = string.IsNullOrEmpty(e.OldTextValue) ? 0 : Convert.ToInt32(e.OldTextValue);
                        TxtCuttingDepth.Text = e.OldTextValue;
                    }
                }
            }
        }

        private void TxtCuttingWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            // Any non-empty text hides the width marker; whether the text is a number is checked
            // only in Clicked_Save.
            if (!string.IsNullOrEmpty(entry.Text))
            {
                ReqCuttingWidth.IsVisible = false;
            }
        }

        private void TxtCuttingLength_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            // As with width, any non-empty text hides the length marker, and the number check is
            // left to Clicked_Save.
            if (!string.IsNullOrEmpty(entry.Text))
            {
                ReqCuttingLength.IsVisible = false;
            }
        }
    }
}
