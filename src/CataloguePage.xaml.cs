/*
 * Edit form for a Catalogue. Each time the page appears, it copies the Catalogue set as
 * BindingContext into the Name, Description and Location entries. Saving builds a new Catalogue
 * from the entries, passes it to CatalogueService, stores it in App.catalogue and pops the page.
 * Deleting asks for confirmation and pops only when the service reports success. Both handlers
 * turn any exception into an alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElvaLin.Model;
using ElvaLin.BLL;


namespace ElvaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CataloguePage: ContentPage
    {
        private CatalogueService catalogueService;
        /// <summary>
        /// The Catalogue read from BindingContext on each appearance; null when the page was opened
        /// without one.
        /// </summary>
        private Catalogue catalogueUpdate;

        public CataloguePage()
        {
            InitializeComponent();
            catalogueService = new CatalogueService();

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadCatalogue();
        }

        private void LoadCatalogue()
        {
            catalogueUpdate = (Catalogue)this.BindingContext;
            if (catalogueUpdate != null)
            {
                Name.Text = catalogueUpdate.Name;
                Description.Text = catalogueUpdate.Description;
                Location.Text = catalogueUpdate.Location;
            }
        }

        async void OnSaveCatalogue(object sender, EventArgs e)
        {
            try
            {
                if (IsValid())
                {
                    Catalogue catalogueInfo = new Catalogue();

                    // An Id of -1 is used when nothing was bound; otherwise the bound catalogue's
                    // Id is carried over to the new object.
                    if (catalogueUpdate == null)
                        catalogueInfo.Id = -1;
                    else
                        catalogueInfo.Id = catalogueUpdate.Id;

                    catalogueInfo.Name = Name.Text;
                    catalogueInfo.Description = Description.Text;
                    catalogueInfo.Location = Location.Text;

                    catalogueService.Save(catalogueInfo);
                    // Set only after Save returns, so a throwing Save leaves App.catalogue
                    // unchanged and the page open.
                    App.catalogue = catalogueInfo;
                    await Navigation.PopAsync();
                }
                else
                    await DisplayAlert("Bibliotecas", "La Biblioteca debe tener al menos un nombre", "Ok");
            }
            catch
            {
                await DisplayAlert("Biblioteca", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }

        bool IsValid()
        {
            // The trimmed name needs at least two characters: " A " trims to "A" (length 1) and is
            // rejected, while "Ab" passes.
            if (Name.Text != null && Name.Text.Trim().Length > 1)
                return true;

            return false;
        }

        async void OnMnuDelActivated(object sender, EventArgs e)
        {

            try
            {
                bool response = await DisplayAlert("Bibliotecas", "¿Estás seguro de eliminar la biblioteca?", "Seguro", "No");

                if (response)
                {
                    // A false result shows the reason and returns before PopAsync, so the page
                    // stays open.
                    if (!catalogueService.Delete(catalogueUpdate))
                    {
                        await DisplayAlert("Bibliotecas", "No es posible eliminar la biblioteca porque tiene libros almacenados en ella", "Ok");
                        return;
                    }

                    await Navigation.PopAsync();
                }
            }
            catch
            {
                await DisplayAlert("Biblioteca", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }
    }
}
