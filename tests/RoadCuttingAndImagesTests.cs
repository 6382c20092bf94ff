/*
 * Drives the app on a simulated phone against a local API to check road cutting charges, the saved
 * road cutting list, the three feasibility photos and the resending of data kept offline. Each
 * test starts its own API and phone, logs in, and opens a file by category index and file index
 * with a button on that file's detail page. The helpers return to home, list the captured photos,
 * read whether a named element is visible, fill the road cutting form, and capture the three
 * photos with their depths. Results are checked through alerts, application properties, the local
 * database, the photo folder and what the API returns afterwards.
 */
using System.IO;
using System.Linq;
using EvneTec.Models;
using EvneTec.Services;
using EvneTec.Views;
using Xamarin.Forms;
using Xunit;

namespace EvneTec.Tests
{
    // Jobs 15, 16, 17, 18: road cutting, saved road cuttings, upload images, offline files (category 0001's files 0: FN1001, 1: FN1002).
    public class RoadCuttingAndImagesTests
    {
        /// <summary>
        /// Position given to the phone through the position setting; the capture tests set it, and
        /// UploadImages_RequiredMessages_AndNoPosition shows that capturing without it raises a
        /// location alert.
        /// </summary>
        const string Position = "17.4,78.4";

        /// <summary>
        /// Backs out one page at a time until home is current, so callers use it only from pages
        /// that lie under home.
        /// </summary>
        static void Home(Phone phone)
        {
            while (!(phone.App.CurrentPage is CategoryorFileStatusPage))
                phone.App.Back();
        }

        /// <summary>
        /// Photos land as files in this folder under the phone's data folder; an absent folder
        /// yields an empty array, so emptiness can be asserted before the first capture and after
        /// the photos are deleted.
        /// </summary>
        static string[] Photos(Phone phone)
        {
            var folder = Path.Combine(phone.DataFolder, "TORLAVIA");
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        static bool Visible(Phone phone, string name) => phone.App.Find<VisualElement>(name).IsVisible;

        /// <summary>
        /// Leaves the width at its default, which the first test shows is 0.3; the caller answers
        /// the alert that follows the save.
        /// </summary>
        static void RoadCutting(Phone phone, int roadType, string length, string depth)
        {
            phone.App.Pick("roadType", roadType);
            phone.App.Type("TxtCuttingLength", length);
            phone.App.Type("TxtCuttingDepth", depth);
            phone.App.Tap("BtnCaptureImage");
            phone.App.Tap("btnSave");
        }

        /// <summary>
        /// Each photo is followed by its depth, and Next is tapped only after all three; ".8" is
        /// typed without a leading zero, which the page turns into "0.8" as the ".5" case shows.
        /// </summary>
        static void ThreeImages(Phone phone)
        {
            phone.App.Tap("BtnCaptureImage");
            phone.App.Type("ImgCapturePremisisDepth", "3");
            phone.App.Tap("BtnTappingPoint");
            phone.App.Type("ImgTappingPointDepth", "1.2");
            phone.App.Tap("BtnReceivingPoint");
            phone.App.Type("ImgReceivingPointDepth", ".8");
            phone.App.Tap("btnNext");
        }

        /// <summary>
        /// Reads the logged-in number's files from the API, takes the one with this file number,
        /// and returns the road types of its road cutting charges; Single throws if that file is
        /// missing or listed twice.
        /// </summary>
        static string[] ApiRoadTypes(string fileNumber) =>
            new DataStore().GetFiles("9876543210").Result.Item1.Single(f => f.FileNumber == fileNumber).RoadCuttingChargeses.Select(c => c.RoadType).ToArray();

        [Fact]
        public void RoadCutting_PhotoWithPosition_Save_StoresTheVolume_SendsIt_AndDeletesThePhoto()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            using var position = new Setting("EVNETEC_POSITION", Position);
            phone.LogIn(api);
            phone.OpenFile(0, 0, "btnRoadCutting");
            // Width is filled in before the user enters anything.
            Assert.Equal("0.3", phone.App.Find<Entry>("TxtCuttingWidth").Text);

            // Picker index 2 is saved as road type ORD, as the check of the API's road types below
            // shows.
            phone.App.Pick("roadType", 2);
            phone.App.Type("TxtCuttingLength", "4");
            phone.App.Type("TxtCuttingDepth", "1.5");
            phone.App.Tap("BtnCaptureImage");
            // No alert means the capture worked with the position set; the recapture button then
            // shows and exactly one photo is on disk.
            Assert.Null(phone.App.WaitingAlert);
            Assert.True(Visible(phone, "BtnReCaptureImage"));
            Assert.Single(Photos(phone));

            phone.App.Tap("btnSave");
            Assert.Equal("Saved connection Feasibility road cutting charges successfully", phone.App.WaitingAlert.Message);
            phone.App.Answer("ok");
            Assert.IsType<PendingFilesDetailPage>(phone.App.CurrentPage);
            // Stored value is length × width × depth: 4 × 0.3 × 1.5 = 1.8, under a key that ends
            // in the file number.
            Assert.Equal("1.8", Application.Current.Properties["orroadLength_FN1001"]);
            Assert.Contains("ORD", ApiRoadTypes("FN1001"));
            // Once the charges reach the API, the photo is deleted and no row is kept in the local
            // road cutting table.
            Assert.Empty(Photos(phone));
            Assert.Empty(App.Database.GetRoadCuttingListAsync().Result);
        }

        [Fact]
        public void RoadCutting_SavedWhileTheApiIsDown_IsKeptOnThePhone_AndCountedOnHome()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            using var position = new Setting("EVNETEC_POSITION", Position);
            phone.LogIn(api);
            // Stopping the API after login makes the save fail to send, so the charges are kept on
            // the phone instead.
            api.Dispose();
            phone.OpenFile(0, 1, "btnRoadCutting");
            RoadCutting(phone, 0, "5", "0.2");
            Assert.Contains("Data has been saved in offline mode", phone.App.WaitingAlert.Message);
            phone.App.Answer("ok");

            var kept = Assert.Single(App.Database.GetRoadCuttingListAsync().Result);
            // File index 1 is FN1002, picker index 0 is saved as CC, and the length is stored as a
            // decimal.
            Assert.Equal(("FN1002", "CC", 5m, "RoadCutting"), (kept.FileNo, kept.RoadType, kept.CuttingLength, kept.DataType));
            // The photo stays on disk so it can be sent later from offline files.
            Assert.True(File.Exists(kept.ImagePath));
            // 5 × 0.3 × 0.2 = 0.3; the key's prefix differs from the ORD case, so it follows the
            // road type.
            Assert.Equal("0.3", Application.Current.Properties["ccroadLength_FN1002"]);
            Home(phone);
            // Home's offline button shows how many rows are kept, here the one road cutting.
            Assert.Equal("OFFLINE FILES (1)", phone.App.Find<Button>("btnOfflineFiles").Text);
        }

        [Fact]
        public void RoadCutting_RequiredMessages_BtLayersRule_AndCancel()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            using var position = new Setting("EVNETEC_POSITION", Position);
            phone.LogIn(api);
            phone.OpenFile(0, 0, "btnRoadCutting");
            // A plain file where the photo folder should be makes capturing fail with an Error
            // alert, while Save stays enabled.
            File.WriteAllText(Path.Combine(phone.DataFolder, "TORLAVIA"), "");
            phone.App.Tap("BtnCaptureImage");
            Assert.Equal("Error", phone.App.WaitingAlert.Title);
            phone.App.Answer("ok");
            Assert.True(phone.App.Find<Button>("btnSave").IsEnabled);
            // Removing that file lets later captures create the folder.
            File.Delete(Path.Combine(phone.DataFolder, "TORLAVIA"));
            // With the width cleared, saving shows a required marker for every empty field, but
            // not the layers one while depth is in use.
            phone.App.Type("TxtCuttingWidth", "");
            phone.App.Tap("btnSave");
            foreach (var required in new[] { "ReqroadType", "ReqCuttingLength", "ReqCuttingWidth", "ReqDepth", "ReqImgRoadCutting" })
                Assert.True(Visible(phone, required), required);
            Assert.False(Visible(phone, "ReqLayers"));

            phone.App.Type("TxtCuttingWidth", "0.3");
            phone.App.Type("TxtCuttingDepth", "0.5");
            // Picker index 1 swaps the depth field for layers: the layers label shows, depth is
            // cleared, and typing into depth is ignored, so 2.5 leaves it empty.
            phone.App.Pick("roadType", 1);
            Assert.True(Visible(phone, "lblLayers"));
            Assert.False(Visible(phone, "lblDepth"));
            Assert.Equal("", phone.App.Find<Entry>("TxtCuttingDepth").Text);
            phone.App.Type("TxtCuttingDepth", "2.5");
            Assert.Equal("", phone.App.Find<Entry>("TxtCuttingDepth").Text);
            // Saving now asks for layers instead of depth and stays on the road cutting page.
            phone.App.Tap("btnSave");
            Assert.True(Visible(phone, "ReqLayers"));
            Assert.False(Visible(phone, "ReqDepth"));
            Assert.IsType<RoadCuttingPage>(phone.App.CurrentPage);

            phone.App.Tap("BtnCaptureImage");
            // After Cancel, the form is reset: no road type is picked and every required marker is
            // hidden.
            phone.App.Tap("Cancel");
            Assert.Equal(-1, phone.App.Find<Picker>("roadType").SelectedIndex);
            foreach (var required in new[] { "ReqroadType", "ReqCuttingLength", "ReqCuttingWidth", "ReqDepth", "ReqLayers", "ReqImgRoadCutting" })
                Assert.False(Visible(phone, required), required);
            // Saving again flags the road type and the photo once more, and nothing reaches the
            // local table.
            phone.App.Tap("btnSave");
            Assert.True(Visible(phone, "ReqroadType"));
            Assert.True(Visible(phone, "ReqImgRoadCutting"));
            Assert.Empty(App.Database.GetRoadCuttingListAsync().Result);
        }

        [Fact]
        public void SavedRoadCuttings_ListTheFilesCharges_AndSearchByRoadType()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            phone.OpenFile(0, 0, "btnRoadCutting");
            // The list shows FN1001's charges as the API returns them, CC then BT.
            phone.App.Tap("Show Saved Road Cutting Details");
            Assert.IsType<RoadCuttingListPage>(phone.App.CurrentPage);
            // Reads the road types currently bound to the list, in display order.
            string[] Shown() => phone.App.Find<ListView>("ItemsListView").ItemsSource.Cast<ConnectionFeasibilityRoadCuttingCharges>().Select(c => c.RoadType).ToArray();
            Assert.Equal(new[] { "CC", "BT" }, Shown());
            // The rendered list text includes a Layers label for the charges.
            Assert.Contains("Layers:", phone.App.Show());

            // Search filters by road type; a type with no match hides the list and shows the empty
            // message, and clearing the search brings back both entries in their first order.
            phone.App.Type("searchbar", "BT");
            Assert.Equal(new[] { "BT" }, Shown());
            phone.App.Type("searchbar", "XX");
            Assert.True(Visible(phone, "NoRoadCuttingMessage"));
            Assert.False(Visible(phone, "ItemsListView"));
            phone.App.Type("searchbar", "");
            Assert.Equal(new[] { "CC", "BT" }, Shown());
        }

        [Fact]
        public void UploadImages_ThreePhotosWithTheirHeights_ReachTheApi_AndThePhotosAreDeleted()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            using var position = new Setting("EVNETEC_POSITION", Position);
            phone.LogIn(api);
            phone.OpenFile(0, 1, "btnUploadImages");
            ThreeImages(phone);
            Assert.Equal("Images Captured Successfully", phone.App.WaitingAlert.Message);
            phone.App.Answer("ok");
            Assert.IsType<PendingFilesDetailPage>(phone.App.CurrentPage);
            // The API answers with "already" for image types 1, 2 and 3 of FN1002, showing that
            // each photo reached it.
            foreach (var type in new[] { 1, 2, 3 })
                Assert.Contains("already", new DataStore().UploadImage(new FeasibilityImageDetail { FileNumber = "FN1002", ImageType = type }).Result);
            Assert.Empty(App.Database.GetFeasibilityImgListAsync().Result);
            Assert.Empty(Photos(phone));
            // what the app stored after the photos is still there after a restart
            phone.Dispose();
            using var again = new Phone(api, phone.DataFolder);
            Assert.True(Application.Current.Properties.ContainsKey("caputreImages_FN1002"));
        }

        [Fact]
        public void UploadImages_RequiredMessages_AndNoPosition()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            phone.OpenFile(0, 1, "btnUploadImages");
            // Next with nothing filled shows all six markers, a photo and a depth for each point.
            phone.App.Tap("btnNext");
            foreach (var required in new[] { "ReqImgCapturePremisis", "ReqImgCapturePremisisDepth", "ReqImgTappingPoint", "ReqImgTappingPointDepth", "ReqImgReceivingPoint", "ReqImgReceivingPointDepth" })
                Assert.True(Visible(phone, required), required);

            // Without the position setting, capturing raises the location alert, keeps the marker,
            // and shows no recapture button.
            phone.App.Tap("BtnCaptureImage");
            Assert.Equal("Please make sure to enable location access for this app", phone.App.WaitingAlert.Message);
            phone.App.Answer("ok");
            Assert.True(Visible(phone, "ReqImgCapturePremisis"));
            Assert.False(Visible(phone, "BtnReCaptureImage"));

            // The position is set only for this one tap, which is enough for the capture to
            // succeed.
            using (new Setting("EVNETEC_POSITION", Position))
                phone.App.Tap("BtnCaptureImage");
            Assert.Null(phone.App.WaitingAlert);
            Assert.False(Visible(phone, "ReqImgCapturePremisis"));
            Assert.True(Visible(phone, "BtnReCaptureImage"));
            // ".5" is shown as "0.5" and clears the premises depth marker.
            phone.App.Type("ImgCapturePremisisDepth", ".5");
            Assert.Equal("0.5", phone.App.Find<Entry>("ImgCapturePremisisDepth").Text);
            Assert.False(Visible(phone, "ReqImgCapturePremisisDepth"));
            // Next is still refused because the tapping point photo is missing.
            phone.App.Tap("btnNext");
            Assert.True(Visible(phone, "ReqImgTappingPoint"));
            Assert.IsType<UploadImagesPage>(phone.App.CurrentPage);
        }

        [Fact]
        public void OfflineFiles_WhatWasKeptWhileTheApiWasDown_IsSentAgain_AndTheCountDrops()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            using var position = new Setting("EVNETEC_POSITION", Position);
            phone.LogIn(api);
            // With the API down, the road cutting (picker index 2) and the three photos all fail
            // to send, and the loop below answers each alert they raise.
            api.Dispose();
            phone.OpenFile(0, 1, "btnRoadCutting");
            RoadCutting(phone, 2, "2", "1");
            phone.App.Answer("ok");
            phone.App.Tap("btnUploadImages");
            ThreeImages(phone);
            while (phone.App.WaitingAlert != null)
                phone.App.Answer("ok");
            Home(phone);
            // Four kept rows: one road cutting and three photos.
            Assert.Equal("OFFLINE FILES (4)", phone.App.Find<Button>("btnOfflineFiles").Text);
            phone.App.Tap("btnOfflineFiles");
            // Sending the first entry while the API is down shows the connection alert and keeps
            // the entry.
            phone.App.Choose("ItemsListView", 0);
            Assert.Equal("Unable to send, please check internet connection and try again", phone.App.WaitingAlert.Message);
            phone.App.Answer("ok");
            Home(phone);

            // A new API on the old port brings the service back for the rest of the test.
            using var again = new SwcApi(null, api.Port);
            phone.OpenFile(0, 1, "btnUploadImages");
            // With rows for this file still kept, uploading images again is refused and the
            // offline page opens instead.
            ThreeImages(phone);
            Assert.Equal("Tapping points already saved, please retry from offline mode.", phone.App.WaitingAlert.Message);
            phone.App.Answer("ok");
            Assert.IsType<OfflineDataPage>(phone.App.CurrentPage);
            string[] Shown() => phone.App.Find<ListView>("ItemsListView").ItemsSource.Cast<OfflineData>().Select(d => d.FileNumber + " " + d.DataType).ToArray();
            // Kept rows are listed as the road cutting, then premises, receiving point and tapping
            // point.
            Assert.Equal(new[] { "FN1002 RoadCutting", "FN1002 ImgCapturePremisis", "FN1002 ImgReceivingPoint", "FN1002 ImgTappingPoint" }, Shown());
            // Photo paths are collected before sending, so their deletion can be checked
            // afterwards.
            var keptPhotos = App.Database.GetRoadCuttingListAsync().Result.Select(r => r.ImagePath)
                .Concat(App.Database.GetFeasibilityImgListAsync().Result.Select(i => i.ImagePath)).ToList();
            Assert.All(keptPhotos, photo => Assert.True(File.Exists(photo)));
            // Each pass sends the first entry; the count goes 3, 2, 1, 0, so
            // GetRoadCuttingListCount counts all four kept rows, not only road cuttings.
            for (var left = 3; left >= 0; left--)
            {
                phone.App.Choose("ItemsListView", 0);
                Assert.Contains("successfully", phone.App.WaitingAlert.Message);
                phone.App.Answer("ok");
                Assert.Equal(left, App.Database.GetRoadCuttingListCount().Result);
            }
            Assert.True(Visible(phone, "NoFilesMessage"));
            // The road cutting sent from offline reaches the API as ORD, and every kept photo is
            // then deleted.
            Assert.Contains("ORD", ApiRoadTypes("FN1002"));
            Assert.All(keptPhotos, photo => Assert.False(File.Exists(photo)));
            Home(phone);
            Assert.Equal("OFFLINE FILES (0)", phone.App.Find<Button>("btnOfflineFiles").Text);
        }

        [Fact]
        public void RoadCutting_OnANonAndroidPlatform_TakesThePhotoThroughPluginMedia()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            using var position = new Setting("EVNETEC_POSITION", Position);
            phone.LogIn(api);
            // Init is called on the UI thread with iOS as the platform, so the capture below takes
            // the non-Android path; it still saves one photo with no alert.
            phone.App.OnUi(() => { Forms.Init(Device.iOS, phone.DataFolder); return 0; });
            phone.OpenFile(0, 0, "btnRoadCutting");
            phone.App.Tap("BtnCaptureImage");
            Assert.Null(phone.App.WaitingAlert);
            Assert.True(Visible(phone, "BtnReCaptureImage"));
            Assert.Single(Photos(phone));
        }
    }
}
