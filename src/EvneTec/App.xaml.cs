/*
 * Opens the shared SQLite database at EvneTecSQLite.db3 in the folder IFileHelper names, then
 * shows MainPage inside a NavigationPage.
 */
using Xamarin.Forms;

namespace EvneTec
{
    public partial class App : Application
    {
        public static Database Database { get; private set; }

        public App()
        {
            InitializeComponent();

            Database = new Database(DependencyService.Get<IFileHelper>().GetLocalFilePath("EvneTecSQLite.db3"));
            MainPage = new NavigationPage(new MainPage());
        }
    }
}
