/*
 * Edits, creates or deletes one domain entry (a language, publisher or genre), read from the
 * page's BindingContext when the page appears. OnAppearing must run before either handler, because
 * both read the domainUpdate field it sets. Saving builds a fresh Model.Domain from the typed text
 * and passes it to DomainService. It then stores the object in App.domain and navigates back.
 * Deleting asks for confirmation and navigates back only when the service reports success, and
 * either handler shows a generic alert if anything throws.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DomainPage : ContentPage
    {
        private Model.Domain domainUpdate;
        private BLL.DomainService domainService;

        public DomainPage()
        {
            InitializeComponent();
            domainService = new BLL.DomainService();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Precondition: the caller must set BindingContext to a Model.Domain, because a null
            // value makes the switch below throw.
            domainUpdate = (Model.Domain)BindingContext;

            // A Type other than these three leaves Title and lblTitle unchanged.
            switch (domainUpdate.Type)
            {
                case "Language":
                    Title = "Idiomas";
                    lblTitle.Text = "Idioma";
                    break;
                case "Editorial":
                    Title = "Editoriales";
                    lblTitle.Text = "Editorial";
                    break;
                case "Genre":
                    Title = "Géneros Literarios";
                    lblTitle.Text = "Género Literario";
                    break;
            }
        }

        private async void GuardarDominio(object sender, EventArgs e)
        {
            try
            {
                Model.Domain domainSave = new Model.Domain();

                // A null Name marks a new entry, so -1 is sent as the Id instead of the existing
                // one.
                if (domainUpdate.Name == null)
                {
                    domainSave.Id = -1;
                }
                else
                {
                    domainSave.Id = domainUpdate.Id;
                }
                domainSave.Type = domainUpdate.Type;
                // Name and Value both receive the same typed text.
                domainSave.Name = DomainValue.Text;
                domainSave.Value = DomainValue.Text;

                domainService.SaveDomain(domainSave);
                App.domain = domainSave;

                await Navigation.PopAsync();
            }
            catch
            {
                await DisplayAlert("Configuración", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }

        async void OnMnuDelActivated(object sender, EventArgs e)
        {
            string title = string.Empty;
            StringBuilder message = new StringBuilder();
            StringBuilder messageError = new StringBuilder();

            message.Append("Estás seguro de eliminar ");
            messageError.Append("No es posible eliminar ");

            // With an unknown Type the title stays empty and both messages lack the noun, for
            // example "Estás seguro de eliminar " followed by nothing.
            switch (domainUpdate.Type)
            {
                case "Language":
                    title = "Idioma";
                    message.Append("el idioma?");
                    messageError.Append("el idioma ");
                    break;
                case "Editorial":
                    title = "Editorial";
                    message.Append("la editorial?");
                    messageError.Append("la editorial ");
                    break;
                case "Genre":
                    title = "Género Literario";
                    message.Append("el género literario?");
                    messageError.Append("el género literario ");
                    break;
            }
            messageError.Append("porque tiene libros asociados");

            try
            {
                var answer = await DisplayAlert(title, message.ToString(), "Seguro", "No");

                if (answer)
                {
                    // A false result keeps the user on this page and shows the associated-books
                    // message.
                    if ( !domainService.Delete(domainUpdate))
                    {
                        await DisplayAlert(title, messageError.ToString(), "Ok");
                        return;
                    }
                    await Navigation.PopAsync();
                }
            }
            catch
            {
                await DisplayAlert("Configuración", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }
    }
}
