/*
 * Shows the catalogue list, reloading it from CatalogueService each time the page appears. It
 * opens CataloguePage bound to a tapped catalogue, or empty from the add menu. A load failure
 * shows an alert instead of throwing.
 */
using ElvaLin.BLL;
using ElvaLin.Model;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogueList : ContentPage
    {
        CatalogueService catalogueService;
        public CatalogueList()
        {
            InitializeComponent();
            catalogueService = new CatalogueService();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading here rather than in the constructor lets the list pick up changes after
            // returning from CataloguePage.
            LoadCatalogues();
        }

        async void LoadCatalogues()
        {
            try
            {
                // If GetCatalogues throws, this assignment never happens, so the previous
                // ItemsSource stays in place.
                LstCatalogues.ItemsSource = catalogueService.GetCatalogues();
            }
            catch
            {
                await DisplayAlert("Biblioteca", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }

        void OnLstCataloguesItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Catalogue catalogue = (Catalogue)LstCatalogues.SelectedItem;
            // A cleared selection opens nothing; the add button opens the empty page.
            if (catalogue == null)
            {
                return;
            }
            CataloguePage pantalla = new CataloguePage();
            // The page's bindings read the selected catalogue's values.
            pantalla.BindingContext = catalogue;
            Navigation.PushAsync(pantalla);
        }
        void OnEdit(object sender, EventArgs e)
        {

        }
        void OnMnuAddActivated(object sender, EventArgs e)//boton de agregar de catalago
        {
            // No BindingContext is set here, unlike the selection handler.
            CataloguePage pantalla = new CataloguePage();
            Navigation.PushAsync(pantalla);
        }

    }
}
