/*
 * Lists languages, editorials or literary genres, depending on the Type of the Domain set as the
 * page's BindingContext, and opens DomainPage to add or edit a record. Every time the page
 * appears, LoadDomain reads that Domain, fetches the matching list from DomainService, sets the
 * title and the avatar, and binds the list. The add menu passes that same Domain object on, while
 * selecting a row passes the row's item.
 */
using System;
using System.Collections.Generic;
using ElvaLin.BLL;
using ElvaLin.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DomainListPage : ContentPage
    {
        private DomainService domainService;
        /// <summary>
        /// Holds the context Domain read on the last appearance, so it stays null until the page
        /// has appeared with a context set.
        /// </summary>
        Domain domainSelected = null;
        public DomainListPage()
        {
            InitializeComponent();
            domainService = new DomainService();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadDomain();
        }

        /// <summary>
        /// Cargar los Géneros Literarios, editoriales e Idiomas.
        /// </summary>
        private void LoadDomain()
        {
            // The caller must set a Domain as BindingContext before showing the page; a null
            // context leaves the list as it was.
            domainSelected = (Domain)BindingContext;
            List<Domain> lstDomain = new List<Domain>();
            if (domainSelected != null) {
                // Clears Value on the shared object that the add page later receives, keeping its
                // Type.
                domainSelected.Value = null;
                switch (domainSelected.Type)
                {
                    case "Language":
                        lstDomain = domainService.GetAllLanguages();
                        Title = "Idiomas";
                        domainSelected.Avatar = "language.png";
                        break;
                    case "Editorial":
                        lstDomain = domainService.GetAllEditorials();
                        Title = "Editoriales";
                        domainSelected.Avatar = "Editorial.png";
                        break;
                    case "Genre":
                        lstDomain = domainService.GetAllGenres();
                        Title = "Géneros Literarios";
                        domainSelected.Avatar = "addiportada.png";
                        break;
                    default:
                        break;
                }

                // An unknown Type binds an empty list and leaves the title unchanged.
                LstDomain.ItemsSource = lstDomain;
            }
        }

        /// <summary>
        /// Nuevo Registro
        /// </summary>
        private void OnMnuAddActivated(object sender, EventArgs e)
        {
            DomainPage domainPage = new DomainPage();
            domainPage.BindingContext = domainSelected;
            Navigation.PushAsync(domainPage);
        }

        /// <summary>
        /// Permite seleccionar un registro para su edición
        /// </summary>
        private void OnLstDomainItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A cleared selection comes with no item and opens nothing.
            if (e.SelectedItem == null)
            {
                return;
            }
            DomainPage domainPage = new DomainPage();
            // Because OnAppearing reloads, returning from the edit page refreshes the list.
            domainPage.BindingContext = e.SelectedItem;
            Navigation.PushAsync(domainPage);
        }
    }
}
