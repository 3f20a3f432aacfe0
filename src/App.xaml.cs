using System;
using System.IO;
using ElvaLin.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// The Personal folder with its separator at the end, so file names join by concatenation.
        /// </summary>
        public static string ImagesFolderPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The value just saved on DomainPage or CataloguePage, for NewBook to select.
        /// </summary>
        public static Model.Domain domain;
        public static Model.Catalogue catalogue;

        /// <summary>
        /// LoanPage shows its interstitial ad once and clears this.
        /// </summary>
        public static bool firstPedaleoAdmob = true;

        public App()
        {
            InitializeComponent();

            new DomainService().FillDomainsFirstUse();
            new BookService().ApplyPatch001();

            MainPage = new NavigationPage(new MainPage());
        }
    }
}
