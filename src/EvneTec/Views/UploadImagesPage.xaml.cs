/*
 * Lets a user photograph three sites for one file number, the premises, the tapping point and the
 * receiving point, tag each photo with GPS coordinates and a depth, and upload them. Each tap
 * gesture calls TakePicture, which on Android hands off to AndroidSpecificCameraCode and elsewhere
 * uses the CrossMedia plugin. Both paths resize the photo, read the location, and fill the
 * matching image model on the shared view model. They also keep the photo in
 * Application.Current.Properties as Base64. btnSave_Clicked then validates all three photos and
 * depths, uploads each model, and deletes the local file of each accepted upload or stores each
 * rejected one in the local database for a later offline retry.
 */
using EvneTec.ViewModels;
using Newtonsoft.Json;
using Plugin.ImageResizer;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Platform.Device;
using XLabs.Platform.Services.Media;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class UploadImagesPage : ContentPage
    {

        /// <summary>
        /// Built once in the constructor and also used as the BindingContext. It carries the three
        /// image models, the location helper, the file helper and the offline store that every
        /// handler below reads and writes.
        /// </summary>
        UploadImageViewModel viewModel;
        /// <summary>
        /// Lazily resolves one media picker and caches it in a static field, so every page instance
        /// shares the same picker after the first access.
        /// </summary>
        public static class Media
        {
            private static XLabs.Platform.Services.Media.IMediaPicker mediaPicker;

            public static IMediaPicker MediaPicker
            {
                get
                {
                    // Resolution happens only on the first access, because later reads return the
                    // cached instance.
                    if (mediaPicker == null)
                    {
                        // The XLabs device is resolved before the DependencyService lookup, but
                        // its MediaPicker is only used when DependencyService returns null.
                        var device = XLabs.Ioc.Resolver.Resolve<XLabs.Platform.Device.IDevice>();

                        mediaPicker = DependencyService.Get<IMediaPicker>()
                            ?? device.MediaPicker;

                        if (mediaPicker == null)
                        {
                            // Throwing here, instead of returning null, lets
                            // AndroidSpecificCameraCode catch the failure and show the message in
                            // an alert.
                            throw new NullReferenceException("MediaPicker DependencyService.Get error");
                        }
                    }

                    return mediaPicker;
                }
            }
        }
        public UploadImagesPage()
        {
            InitializeComponent();
            viewModel = new UploadImageViewModel(Acr.UserDialogs.UserDialogs.Instance);
            BindingContext = viewModel;
        }
        /// <summary>
        /// Acts as a login guard: if no properties are stored, or the "mobileNumber" key is absent,
        /// the Login page is pushed on top of this one.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                await Navigation.PushAsync(new Login());
            }
        }
        /// <summary>
        /// After confirmation, clears all stored properties and persists the now-empty set, then
        /// clears the offline tables. Calling OnAppearing by hand afterwards makes the login guard
        /// see the empty properties and push the Login page.
        /// </summary>
        private async void Logout_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Logout?", "Are you sure", "Yes", "No"))
            {
                Application.Current.Properties.Clear();
                await Application.Current.SavePropertiesAsync();
                 await viewModel.OfflineDataStore.ClearAllTableData(true);
                OnAppearing();
            }
        }
        /// <summary>
        /// Refreshes the view model's location and discards any exception. Callers detect a failed
        /// fix afterwards by a latitude or longitude of exactly 0.
        /// </summary>
        async Task getLocation()
        {
            try
            {
                await viewModel.location.GetLatLong();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Captures one photo into the given Image control; requestFrom picks the slot:
        /// "capturePremisis" gives type 1, "tappingPoint" gives type 2, and any other value is
        /// treated as the receiving point with type 3. All exceptions, including cancellation, are
        /// swallowed, so the tap handlers can discard the returned task.
        /// </summary>
        private async Task TakePicture(Image img, string requestFrom)
        {
            try
            {
                // CrossMedia must be initialized before its IsCameraAvailable and
                // IsTakePhotoSupported flags are read. When either flag is false the method
                // returns without any message.
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    return;
                }
                // The stamp is two-digit year, month, day, hour on the 12-hour clock, minute and
                // second, so two captures in the same second get the same name.
                var ImageName = "RoadCutting_" + DateTime.Now.ToString("yyMMddhhmmss");
                var mediaOptions = new StoreCameraMediaOptions
                {
                    DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                    Directory = "TORLAVIA",
                    Name = string.Format("TORLAVIA_{0}", ImageName)
                };
                // Android goes through the XLabs picker in AndroidSpecificCameraCode, and the
                // mediaOptions built above are used only on the other platforms.
                if (Device.RuntimePlatform == Device.Android)
                {
                    await AndroidSpecificCameraCode(requestFrom, img);
                    return;
                }
                else
                {
                    var file = await CrossMedia.Current.TakePhotoAsync(mediaOptions);
                    if (file != null)
                    {
                        if (!string.IsNullOrEmpty(file.Path))
                        {
                            var byteImage = viewModel._fileHelper.GetFileBytes(file.Path);
                            // Scales the photo to fit within 500 by 1000 while keeping its aspect
                            // ratio, so the stored Base64 and the upload stay small.
                            var resizedImage = await CrossImageResizer.Current.ResizeImageWithAspectRatioAsync(byteImage, 500, 1000);
                            await getLocation();
                            // A coordinate of exactly 0 is treated as no location. The photo is
                            // then dropped and the slot stays as it was, so the user must capture
                            // again.
                            if (viewModel.location.PositionLatitude == 0 || viewModel.location.PositionLongitude == 0)
                            {
                                await ShowMessage("Please make sure to enable location access for this app", "Unable To Capture Location,Try again", "Ok", async () =>
                                {

                                });
                                return;
                            }


                            var latitude = viewModel.location.PositionLatitude.ToString();
                            var longitude = viewModel.location.PositionLongitude.ToString();
                            // The factory returns a new MemoryStream on each call, so the control
                            // can read the image again whenever it reloads the source.
                            img.Source = ImageSource.FromStream(() =>
                            {
                                return new MemoryStream(resizedImage);
                            });
                            img.WidthRequest = 300;
                            img.HeightRequest = 300;
                            // Base64 turns every 3 bytes into 4 characters, so a 300,000-byte
                            // resized image becomes a 400,000-character string.
                            string imgToString = Convert.ToBase64String(resizedImage, 0, resizedImage.Length);

                            if (requestFrom == "capturePremisis")
                            {
                                // The photo is also persisted under its own property key, and is
                                // saved before the model is filled.
                                Application.Current.Properties["ImgCapturePremisis"] = imgToString;

                                await Application.Current.SavePropertiesAsync();
                                // "fileNumber" holds a JSON-serialized string, hence the
                                // deserialize step. If the key is missing the indexer throws, and
                                // the outer catch silently ends the capture after the image is
                                // already shown.
                                viewModel.ImgCapturePremisisModel.FileNumber = JsonConvert.DeserializeObject<string>(Application.Current.Properties["fileNumber"] as string);
                                viewModel.ImgCapturePremisisModel.EmpId = viewModel.section.EmpIdField;
                                viewModel.ImgCapturePremisisModel.ImageLatitude = latitude;
                                viewModel.ImgCapturePremisisModel.ImageLongitude = longitude;
                                viewModel.ImgCapturePremisisModel.ImagePath = file.Path;
                                // Keeps only the text after the last '/', so a path ending in
                                // "/dir/photo.jpg" gives "photo.jpg".
                                viewModel.ImgCapturePremisisModel.UploadedImageName = file.Path.Split('/').Last();
                                viewModel.ImgCapturePremisisModel.Image = imgToString;
                                viewModel.ImgCapturePremisisModel.ImageType = 1;
                                viewModel.ImgCapturePremisisModel.EmpId = viewModel.section.EmpIdField;

                                // Swaps the capture button for the recapture button and hides the
                                // required marker that btnSave_Clicked shows for a missing photo.
                                BtnCaptureImage.IsVisible = false;
                                BtnReCaptureImage.IsVisible = true;
                                ReqImgCapturePremisis.IsVisible = false;
                                return;
                            }
                            else if (requestFrom == "tappingPoint")
                            {
                                // Same steps as the premises branch, but with the tapping point
                                // property key, model, ImageType 2 and controls.
                                Application.Current.Properties["ImgTappingPoint"] = imgToString;

                                await Application.Current.SavePropertiesAsync();
                                viewModel.ImgTappingPointModel.FileNumber = JsonConvert.DeserializeObject<string>(Application.Current.Properties["fileNumber"] as string);
                                viewModel.ImgTappingPointModel.EmpId = viewModel.section.EmpIdField;
                                viewModel.ImgTappingPointModel.ImageLatitude = latitude;
                                viewModel.ImgTappingPointModel.ImageLongitude = longitude;
                                viewModel.ImgTappingPointModel.ImagePath = file.Path;
                                viewModel.ImgTappingPointModel.UploadedImageName = file.Path.Split('/').Last();
                                viewModel.ImgTappingPointModel.Image = imgToString;
                                viewModel.ImgTappingPointModel.ImageType = 2;
                                viewModel.ImgTappingPointModel.EmpId = viewModel.section.EmpIdField;
                                BtnTappingPoint.IsVisible = false;
                                BtnReTappingPoint.IsVisible = true;
                                ReqImgTappingPoint.IsVisible = false;
                                return;
                            }
                            else
                            {
                                // Fallback branch: any requestFrom other than the two names above
                                // lands here and fills the receiving point slot with ImageType 3.
                                Application.Current.Properties["ImgReceivingPoint"] = imgToString;

                                await Application.Current.SavePropertiesAsync();
                                viewModel.ImgReceivingPointModel.FileNumber = JsonConvert.DeserializeObject<string>(Application.Current.Properties["fileNumber"] as string);
                                viewModel.ImgReceivingPointModel.EmpId = viewModel.section.EmpIdField;
                                viewModel.ImgReceivingPointModel.ImageLatitude = latitude;
                                viewModel.ImgReceivingPointModel.ImageLongitude = longitude;
                                viewModel.ImgReceivingPointModel.ImagePath = file.Path;
                                viewModel.ImgReceivingPointModel.UploadedImageName = file.Path.Split('/').Last();
                                viewModel.ImgReceivingPointModel.Image = imgToString;
                                viewModel.ImgReceivingPointModel.ImageType = 3;
                                viewModel.ImgReceivingPointModel.EmpId = viewModel.section.EmpIdField;
                                BtnReceivingPoint.IsVisible = false;
                                BtnReReceivingPoint.IsVisible = true;
                                ReqImgReceivingPoint.IsVisible = false;
                            }
                        }
                    }
                }
            }
            catch (TaskCanceledException)
            {

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Android capture path built on the XLabs picker. It fills the same slot models and
        /// controls as TakePicture. It returns false when no camera is available, when no location
        /// fix is found, or when an exception is caught, and true once a slot has been filled.
        /// </summary>
        public async Task<bool> AndroidSpecificCameraCode(string requestFrom, Image img)
        {
            var ImageName = "RoadCutting_" + DateTime.Now.ToString("yyMMddhhmmss");
            var imgToString = "";
            // The picker itself limits the longest side to 1024 pixels at 85 percent quality and
            // saves the photo on capture. The result is then resized again below to fit within 500
            // by 1000.
            var options = new CameraMediaStorageOptions
            {
                DefaultCamera = XLabs.Platform.Services.Media.CameraDevice.Rear,
                SaveMediaOnCapture = true,
                Directory = "TORLAVIA",
                Name = string.Format("TORLAVIA_{0}", ImageName),
                MaxPixelDimension = 1024,
                PercentQuality = 85
            };
            try
            {
                // Reading Media.MediaPicker can throw when neither lookup yields a picker, and the
                // catch below turns that into an error alert.
                if (Media.MediaPicker.IsCameraAvailable)
                {
                    var file = await Media.MediaPicker.TakePhotoAsync(options);
                    // When the picker returns no file or an empty path, nothing on the page
                    // changes and the method reaches the final return true.
                    if (file != null && !string.IsNullOrEmpty(file.Path))
                    {
                        var byteImage = viewModel._fileHelper.GetFileBytes(file.Path);
                        var resizedImage = await CrossImageResizer.Current.ResizeImageWithAspectRatioAsync(byteImage, 500, 1000);
                        await getLocation();
                        // Same zero-coordinate rule as in TakePicture: the photo is discarded and
                        // the slot is left unfilled.
                        if (viewModel.location.PositionLatitude == 0 || viewModel.location.PositionLongitude == 0)
                        {
                            await ShowMessage("Please make sure to enable location access for this app", "Unable To Capture Location,Try again", "Ok", async () =>
                            {

                            });
                            return false;
                        }
                        var latitude = viewModel.location.PositionLatitude.ToString();
                        var longitude = viewModel.location.PositionLongitude.ToString();
                        img.Source = ImageSource.FromStream(() =>
                        {
                            return new MemoryStream(resizedImage);
                        });
                        img.WidthRequest = 300;
                        img.HeightRequest = 300;
                        imgToString = Convert.ToBase64String(resizedImage, 0, resizedImage.Length);

                        // The branch selection and field assignments match TakePicture, so a
                        // change to one slot's model must be made in both methods.
                        if (requestFrom == "capturePremisis")
                        {
                            Application.Current.Properties["ImgCapturePremisis"] = imgToString;

                            await Application.Current.SavePropertiesAsync();
                            viewModel.ImgCapturePremisisModel.FileNumber = JsonConvert.DeserializeObject<string>(Application.Current.Properties["fileNumber"] as string);
                            viewModel.ImgCapturePremisisModel.EmpId = viewModel.section.EmpIdField;
                            viewModel.ImgCapturePremisisModel.ImageLatitude = latitude;
                            viewModel.ImgCapturePremisisModel.ImageLongitude = longitude;
                            viewModel.ImgCapturePremisisModel.ImagePath = file.Path;
                            viewModel.ImgCapturePremisisModel.UploadedImageName = file.Path.Split('/').Last();
                            viewModel.ImgCapturePremisisModel.Image = imgToString;
                            viewModel.ImgCapturePremisisModel.ImageType = 1;
                            viewModel.ImgCapturePremisisModel.EmpId = viewModel.section.EmpIdField;
                            BtnCaptureImage.IsVisible = false;
                            BtnReCaptureImage.IsVisible = true;
                            ReqImgCapturePremisis.IsVisible = false;
                        }
                        else if (requestFrom == "tappingPoint")
                        {
                            Application.Current.Properties["ImgTappingPoint"] = imgToString;

                            await Application.Current.SavePropertiesAsync();
                            viewModel.ImgTappingPointModel.FileNumber = JsonConvert.DeserializeObject<string>(Application.Current.Properties["fileNumber"] as string);
                            viewModel.ImgTappingPointModel.EmpId = viewModel.section.EmpIdField;
                            viewModel.ImgTappingPointModel.ImageLatitude = latitude;
                            viewModel.ImgTappingPointModel.ImageLongitude = longitude;
                            viewModel.ImgTappingPointModel.ImagePath = file.Path;
                            viewModel.ImgTappingPointModel.UploadedImageName = file.Path.Split('/').Last();
                            viewModel.ImgTappingPointModel.Image = imgToString;
                            viewModel.ImgTappingPointModel.ImageType = 2;
                            viewModel.ImgTappingPointModel.EmpId = viewModel.section.EmpIdField;
                            BtnTappingPoint.IsVisible = false;
                            BtnReTappingPoint.IsVisible = true;
                            ReqImgTappingPoint.IsVisible = false;
                        }
                        else
                        {
                            Application.Current.Properties["ImgReceivingPoint"] = imgToString;

                            await Application.Current.SavePropertiesAsync();
                            viewModel.ImgReceivingPointModel.FileNumber = JsonConvert.DeserializeObject<string>(Application.Current.Properties["fileNumber"] as string);
                            viewModel.ImgReceivingPointModel.EmpId = viewModel.section.EmpIdField;
                            viewModel.ImgReceivingPointModel.ImageLatitude = latitude;
                            viewModel.ImgReceivingPointModel.ImageLongitude = longitude;
                            viewModel.ImgReceivingPointModel.ImagePath = file.Path;
                            viewModel.ImgReceivingPointModel.UploadedImageName = file.Path.Split('/').Last();
                            viewModel.ImgReceivingPointModel.Image = imgToString;
                            viewModel.ImgReceivingPointModel.ImageType = 3;
                            viewModel.ImgReceivingPointModel.EmpId = viewModel.section.EmpIdField;
                            BtnReceivingPoint.IsVisible = false;
                            BtnReReceivingPoint.IsVisible = true;
                            ReqImgReceivingPoint.IsVisible = false;
                        }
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
                // Unlike TakePicture, this path reports every exception to the user, including a
                // missing "fileNumber" property.
                await DisplayAlert("Error", ex.Message, "OK");
                return false;
            }
            return true;
        }
        /// <summary>
        /// The returned task is discarded. That works because TakePicture catches its own
        /// exceptions, so none escapes unobserved.
        /// </summary>
        protected void OnTapGestureImgCapturePremisis(System.Object sender, System.EventArgs args)
        {
            _ = TakePicture(ImgCapturePremisis, "capturePremisis");
        }
        protected void OnTapGestureImgTappingPoint(System.Object sender, System.EventArgs args)
        {
            _ = TakePicture(ImgTappingPoint, "tappingPoint");
        }
        protected void OnTapGestureImgReceivingPoint(System.Object sender, System.EventArgs args)
        {
            // Any string other than the two named slots selects the receiving point, so this exact
            // value is not itself checked anywhere.
            _ = TakePicture(ImgReceivingPoint, "receivingPoint");
        }

        /// <summary>
        /// Waits for the alert to close, then runs the callback. The callback is an Action, so an
        /// async lambda passed here starts but is not awaited, and ShowMessage returns while it is
        /// still running.
        /// </summary>
        public async Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            await DisplayAlert(title, message, buttonText);
            afterHideCallback?.Invoke(); //if not null call
        }
        /// <summary>
        /// Saves the three captures. It validates every photo and depth, refuses to go on if
        /// offline rows already exist for the file number, uploads each model, then keeps or
        /// discards local data according to each response.
        /// </summary>
        private async void btnSave_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // isInvalid lets every failing field show its required marker, while only the
                // first failure in page order is scrolled into view.
                bool isInvalid = false;
                // A slot counts as missing only when ImagePath equals the empty string. A capture
                // sets it to the file path.
                if (viewModel.ImgCapturePremisisModel.ImagePath == string.Empty)
                {
                    ReqImgCapturePremisis.IsVisible = true;
                    if (!isInvalid)
                    {
                        await scrollView.ScrollToAsync(lblCapturePremisis, ScrollToPosition.Center, true);
                    }
                    isInvalid = true;
                }

                // Both empty text and a value of 0 are rejected. Text that is not a decimal makes
                // Convert.ToDecimal throw, and the catch at the end reports it through ShowError.
                if (string.IsNullOrEmpty(ImgCapturePremisisDepth.Text) || Convert.ToDecimal(ImgCapturePremisisDepth.Text) == 0)
                {
                    ReqImgCapturePremisisDepth.IsVisible = true;
                    if (!isInvalid)
                    {
                        await scrollView.ScrollToAsync(ImgCapturePremisisDepth, ScrollToPosition.Center, true);
                    }
                    isInvalid = true;
                }
                if (viewModel.ImgTappingPointModel.ImagePath == string.Empty)
                {
                    ReqImgTappingPoint.IsVisible = true;
                    if (!isInvalid)
                    {
                        await scrollView.ScrollToAsync(lblImgTappingPoint, ScrollToPosition.Center, true);
                    }
                    isInvalid = true;
                }

                if (string.IsNullOrEmpty(ImgTappingPointDepth.Text) || Convert.ToDecimal(ImgTappingPointDepth.Text) == 0)
                {
                    ReqImgTappingPointDepth.IsVisible = true;
                    if (!isInvalid)
                    {
                        await scrollView.ScrollToAsync(ImgTappingPointDepth, ScrollToPosition.Center, true);
                    }
                    isInvalid = true;
                }

                if (viewModel.ImgReceivingPointModel.ImagePath == string.Empty)
                {
                    ReqImgReceivingPoint.IsVisible = true;
                    if (!isInvalid)
                    {
                        await scrollView.ScrollToAsync(lblImgReceivingPoint, ScrollToPosition.Center, true);
                    }
                    isInvalid = true;
                }

                if (string.IsNullOrEmpty(ImgReceivingPointDepth.Text) || Convert.ToDecimal(ImgReceivingPointDepth.Text) == 0)
                {
                    ReqImgReceivingPointDepth.IsVisible = true;
                    if (!isInvalid)
                    {
                        await scrollView.ScrollToAsync(ImgReceivingPointDepth, ScrollToPosition.Center, true);
                    }
                    isInvalid = true;
                }

                // Stops before any upload, so either all three uploads run or none do.
                if (isInvalid)
                {
                    return;
                }

                // The file number of the premises model is used to look up offline rows. If any
                // exist, the user is sent to the offline page after dismissing the alert, so the
                // same file is not uploaded twice.
                if ((await viewModel.OfflineDataStore.GetFeasibilityImgListByFileNumberAsync(viewModel.ImgCapturePremisisModel.FileNumber)).Count > 0)
                {

                    await ShowMessage("Tapping points already saved, please retry from offline mode.", "Offline Data Exists", "Ok", async () =>
                    {
                        await Navigation.PushAsync(new OfflineDataPage());
                    });
                    return;
                }
                //Save Data

                viewModel.ImgCapturePremisisModel.Depth = Convert.ToDecimal(ImgCapturePremisisDepth.Text);
                // The DataType string marks which slot the model belongs to. The depth is parsed
                // again here because validation only checked it.
                viewModel.ImgCapturePremisisModel.DataType = "ImgCapturePremisis";
                var responseMessageImgCapturePremisis = await viewModel.UploadImage(viewModel.ImgCapturePremisisModel);
                // Responses are sorted in this order: empty means failure kept offline, text
                // containing "already" counts as success, text containing "successfully" counts as
                // success, and any other text is shown to the user and counts as failure. A text
                // holding both words is therefore handled as "already".
                if (string.IsNullOrEmpty(responseMessageImgCapturePremisis))
                {
                    await ShowMessage("Unable to Save Tapping Point Image, Data has been saved in offline mode, Please check internet connection and submit from Offline Page.", "Images Capture", "Ok", async () =>
                    {

                    });
                    viewModel.ImgCapturePremisisModel.IsResponseSuccess = false;
                }
                else if (responseMessageImgCapturePremisis.ToLower().Contains("already"))
                {
                    viewModel.ImgCapturePremisisModel.IsResponseSuccess = true;
                    await ShowMessage("Capture Premisis Image already uploaded for this file No.", "Images Capture", "Ok", async () =>
                    {

                    });
                }
                else if (responseMessageImgCapturePremisis.ToLower().Contains("successfully"))
                {
                    viewModel.ImgCapturePremisisModel.IsResponseSuccess = true;
                }
                else
                {
                    await ShowMessage(responseMessageImgCapturePremisis, "Images Capture", "Ok", async () =>
                    {

                    });
                    viewModel.ImgCapturePremisisModel.IsResponseSuccess = false;
                }

                // Uploads run in the order premises, receiving point, tapping point, unlike the
                // validation order, and each result is handled before the next upload starts.
                viewModel.ImgReceivingPointModel.Depth = Convert.ToDecimal(ImgReceivingPointDepth.Text);
                viewModel.ImgReceivingPointModel.DataType = "ImgReceivingPoint";
                var responseMessageImgReceivingPoint = await viewModel.UploadImage(viewModel.ImgReceivingPointModel);

                if (string.IsNullOrEmpty(responseMessageImgReceivingPoint))
                {
                    await ShowMessage("Unable to Save Receiving Point Image, Data has been saved in offline mode, Please check internet connection and submit from Offline Page.", "Images Capture", "Ok", async () =>
                    {

                    });
                    viewModel.ImgReceivingPointModel.IsResponseSuccess = false;
                }
                else if (responseMessageImgReceivingPoint.ToLower().Contains("already"))
                {
                    viewModel.ImgReceivingPointModel.IsResponseSuccess = true;
                    await ShowMessage("Receiving Point Image already uploaded for this file No.", "Images Capture", "Ok", async () =>
                    {

                    });
                }
                else if (responseMessageImgReceivingPoint.ToLower().Contains("successfully"))
                {
                    viewModel.ImgReceivingPointModel.IsResponseSuccess = true;
                }
                else
                {
                    await ShowMessage(responseMessageImgReceivingPoint, "Images Capture", "Ok", async () =>
                    {

                    });
                    viewModel.ImgReceivingPointModel.IsResponseSuccess = false;
                }
                viewModel.ImgTappingPointModel.Depth = Convert.ToDecimal(ImgTappingPointDepth.Text);
                viewModel.ImgTappingPointModel.DataType = "ImgTappingPoint";
                var responseMessageImgTappingPoint = await viewModel.UploadImage(viewModel.ImgTappingPointModel);

                if (string.IsNullOrEmpty(responseMessageImgTappingPoint))
                {
                    await ShowMessage("Unable to Save Tapping Point Image, Data has been saved in offline mode, Please check internet connection and submit from Offline Page.", "Images Capture", "Ok", async () =>
                    {

                    });
                    viewModel.ImgTappingPointModel.IsResponseSuccess = false;
                }
                else if (responseMessageImgTappingPoint.ToLower().Contains("already"))
                {
                    viewModel.ImgTappingPointModel.IsResponseSuccess = true;
                    await ShowMessage("Tapping Point Image already uploaded for this file No.", "Images Capture", "Ok", async () =>
                    {

                    });
                }
                else if (responseMessageImgTappingPoint.ToLower().Contains("successfully"))
                {
                    viewModel.ImgTappingPointModel.IsResponseSuccess = true;
                }
                else
                {
                    await ShowMessage(responseMessageImgTappingPoint, "Images Capture", "Ok", async () =>
                    {

                    });
                    viewModel.ImgTappingPointModel.IsResponseSuccess = false;
                }
                // Marks this file number as captured under "caputreImages_" plus the number,
                // storing the JSON text "true". The flag is written whatever the upload outcome,
                // and it is persisted by the SavePropertiesAsync call at the end.
                Application.Current.Properties["caputreImages_" + JsonConvert.DeserializeObject<string>(Application.Current.Properties["fileNumber"] as string)] = JsonConvert.SerializeObject(true);

                // The success message appears only when all three uploads were accepted, but the
                // keep-or-delete steps below run per slot in either case.
                if (viewModel.ImgReceivingPointModel.IsResponseSuccess && viewModel.ImgCapturePremisisModel.IsResponseSuccess && viewModel.ImgTappingPointModel.IsResponseSuccess)
                {
                    await ShowMessage("Images Captured Successfully", "Images Capture", "Ok", async () =>
                    {
                    });
                }
                // An accepted upload no longer needs its photo file on the device. A rejected one
                // is stored in the local database instead, for a retry from the offline page, and
                // its file is kept.
                if (viewModel.ImgCapturePremisisModel.IsResponseSuccess)
                {
                    viewModel.DeleteFromDevice(viewModel.ImgCapturePremisisModel.ImagePath);
                }
                else
                {
                    await App.Database.InsertFeasibilityImgItemAsync(viewModel.ImgCapturePremisisModel);
                }
                if (viewModel.ImgReceivingPointModel.IsResponseSuccess)
                {
                    viewModel.DeleteFromDevice(viewModel.ImgReceivingPointModel.ImagePath);
                }
                else
                {
                    await App.Database.InsertFeasibilityImgItemAsync(viewModel.ImgReceivingPointModel);
                }
                if (viewModel.ImgTappingPointModel.IsResponseSuccess)
                {
                    viewModel.DeleteFromDevice(viewModel.ImgTappingPointModel.ImagePath);
                }
                else
                {
                    await App.Database.InsertFeasibilityImgItemAsync(viewModel.ImgTappingPointModel);
                }
                // The page is popped before the properties are saved, so the captured flag is
                // persisted only once PopAsync has finished.
                await Navigation.PopAsync();
                await Application.Current.SavePropertiesAsync();
            }
            catch (Exception ex)
            {
                // Any exception, from parsing, lookup, upload or storage, ends the save at that
                // point and is reported through the view model. Slots already handled stay as they
                // are.
                viewModel.ShowError(ex.Message);
            }
        }
        /// <summary>
        /// Rewinds to position 0 so the whole stream is read as UTF-8, which needs a seekable
        /// stream. Disposing the reader also closes the stream, so the caller cannot use it
        /// afterwards.
        /// </summary>
        public string StreamToString(Stream stream)
        {
            stream.Position = 0;
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
        /// <summary>
        /// Prepends "0" when the text starts with a dot, so ".5" becomes "0.5". Setting Text raises
        /// this event again, but the second pass sees "0.5" and changes nothing.
        /// </summary>
        private void ImgCapturePremisisDepth_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ImgCapturePremisisDepth.Text) && ImgCapturePremisisDepth.Text.IndexOf(".") == 0)
            {
                ImgCapturePremisisDepth.Text = "0" + ImgCapturePremisisDepth.Text;
            }
            // Hides the required marker as soon as any text is entered. Whether the value is
            // non-zero is checked again only on save.
            if (!string.IsNullOrEmpty(ImgCapturePremisisDepth.Text) && ReqImgCapturePremisisDepth.IsVisible)
            {
                ReqImgCapturePremisisDepth.IsVisible = false;
            }
        }

        /// <summary>
        /// Same dot-prefix and marker rules as the premises depth, applied to the tapping point
        /// depth field.
        /// </summary>
        private void ImgTappingPointDepth_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ImgTappingPointDepth.Text) && ImgTappingPointDepth.Text.IndexOf(".") == 0)
            {
                ImgTappingPointDepth.Text = "0" + ImgTappingPointDepth.Text;
            }
            if (!string.IsNullOrEmpty(ImgTappingPointDepth.Text) && ReqImgTappingPointDepth.IsVisible)
            {
                ReqImgTappingPointDepth.IsVisible = false;
            }
        }

        /// <summary>
        /// Same dot-prefix and marker rules as the premises depth, applied to the receiving point
        /// depth field.
        /// </summary>
        private void ImgReceivingPointDepth_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ImgReceivingPointDepth.Text) && ImgReceivingPointDepth.Text.IndexOf(".") == 0)
            {
                ImgReceivingPointDepth.Text = "0" + ImgReceivingPointDepth.Text;
            }
            if (!string.IsNullOrEmpty(ImgReceivingPointDepth.Text) && ReqImgReceivingPointDepth.IsVisible)
            {
                ReqImgReceivingPointDepth.IsVisible = false;
            }
        }
        /// <summary>
        /// Only defers to the base implementation, and adds no cleanup of its own.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

    }
}
