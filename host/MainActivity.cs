/*
 * Prepares the platform and hands it the App. The data folder chosen here goes both to Forms.Init
 * and to FileHelper, which places the SQLite file under it.
 */
using System;
using System.IO;
using Acr.UserDialogs;
using EvneTec.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace EvneTec.Host
{
    // The host's part, as a Xamarin Android head's MainActivity does it: start the platform, register the
    // platform services the app calls, the XLabs device with its camera and the dialogs, then load the app.
    public class MainActivity : FormsApplicationActivity
    {
        readonly string dataFolder;

        public MainActivity(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        /// <summary>
        /// EVNETEC_DATA wins when it is set; otherwise the EvneTec folder under local application
        /// data is used. SpecialFolderOption.Create makes only that parent folder, not EvneTec
        /// itself.
        /// </summary>
        public static string DataFolder => Environment.GetEnvironmentVariable("EVNETEC_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "EvneTec");

        protected override void OnCreate()
        {
            Forms.Init("Android", dataFolder);
            // Registered before LoadApplication because the App constructor fetches IFileHelper at
            // once to place its database.
            DependencyService.RegisterSingleton<IFileHelper>(new FileHelper(dataFolder));
            DependencyService.RegisterSingleton<IDeleteFromDevice>(new DeleteFromDevice());
            var container = new SimpleContainer();
            container.Register<IDevice>(AndroidDevice.CurrentDevice);
            Resolver.SetResolver(container.GetResolver());
            UserDialogs.Instance = new UserDialogsImpl();
            LoadApplication(new App());
        }
    }

    public class FileHelper : IFileHelper
    {
        readonly string folder;

        public FileHelper(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Only joins the two paths, e.g. "EvneTecSQLite.db3" becomes dataFolder/EvneTecSQLite.db3;
        /// nothing is created or checked.
        /// </summary>
        public string GetLocalFilePath(string filename) => Path.Combine(folder, filename);

        public byte[] GetFileBytes(string filePath) => File.ReadAllBytes(filePath);
    }

    public class DeleteFromDevice : IDeleteFromDevice
    {
        /// <summary>
        /// File.Delete does not throw when the file is already gone.
        /// </summary>
        public void DeleteFile(string source) => File.Delete(source);
    }
}
