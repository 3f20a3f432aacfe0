/*
 * Downloads a catalogue from the URL typed into txturl, runs the work on a background task while
 * an activity indicator spins, then reports how many records were processed or that it failed.
 */
using System;
using System.Threading.Tasks;
using ElvaLin.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaLin
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DownloadCatalogue : ContentPage
	{
		public DownloadCatalogue ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// The whole body sits in try/catch, because an exception escaping an async void handler
        /// has no caller to receive it.
        /// </summary>
        private async void OnDescargarClicked(object sender, System.EventArgs e)
        {
            try
            {
                loader.IsVisible = true;
                loader.IsEnabled = true;
                loader.IsRunning = true;

                CatalogueService bll = new CatalogueService();
                // The download runs off the main thread, so the indicator shows and the page answers.
                var resultado=await Task.Run(() => bll.DownloadCatalogue(txturl.Text));

                // An exception from the download skips these lines, so the catch block hides the
                // indicator itself.
                loader.IsVisible = false;
                loader.IsEnabled = false;
                loader.IsRunning = false;

                // Only a positive count counts as success; a result of 0 or below shows the
                // failure alert and the user stays on this page.
                if (resultado>0)
                {
                    await DisplayAlert("Descarga Biblioteca", $"Se procesaron {resultado}  registros con éxito", "Ok");
                    // After success the page returns to the navigation root, and return skips the
                    // failure alert.
                    await Navigation.PopToRootAsync();
                    return;
                    
                }

                await DisplayAlert("Descarga Biblioteca", "Ops, no fue posible procesar el archivo verifique que se encuentre disponible", "Ok");

            }
            catch (Exception ex)
            {
                loader.IsVisible = false;
                loader.IsEnabled = false;
                loader.IsRunning = false;

                // The exception details are not shown, so the user only sees a generic retry
                // message.
                await DisplayAlert("Biblioteca", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
           


        }
    }
}
