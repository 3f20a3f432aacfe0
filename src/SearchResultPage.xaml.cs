/*
 * Lists the books passed in as the page's binding context, giving a default cover to any book
 * without a picture, and opens a detail page for the book that is tapped.
 */
using ElvaLin.Model;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaLin
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchResultPage : ContentPage
	{
		public SearchResultPage ()
		{
			InitializeComponent ();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The caller must set BindingContext to a List<Book> before the page appears, or this
            // cast fails.
            List<Book> listabook = (List<Book>)this.BindingContext;
            foreach (Book libro in listabook) {
                if (libro.Picture == null) {
                    libro.Picture = "addiportada.png";
                }
            }
            lstbooks.ItemsSource = listabook;

        }

        void OnlstbooksItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            var selectedBook = (Book)e.SelectedItem;
            // Setting SelectedItem to null below raises this handler again with no item, which
            // stops here.
            if (selectedBook == null)
            {
                return;
            }
            InfoBook infoBook = new InfoBook();
            infoBook.BindingContext = selectedBook;
            Navigation.PushAsync(infoBook);
            // The list keeps its books on return, so the selection is cleared for the same book to
            // open again.
            lstbooks.SelectedItem = null;
        }
    }

}
