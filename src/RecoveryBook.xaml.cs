/*
 * Lists borrowed books and lets the user return them. OnAppearing shows a list passed in as the
 * BindingContext. Searching, scanning and returning a book all reload the list through LoadLoans,
 * which filters the loans by a scanned code, by the trimmed search text or by an empty query.
 * Picking a row asks for confirmation, maps the loan and records the return, then reloads the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElvaLin.BLL;
using ElvaLin.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace ElvaLin
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RecoveryBook : ContentPage
	{
		LoanService loanService;
		BookService bookService;

		public RecoveryBook()
		{
			InitializeComponent();

			loanService = new LoanService();
			bookService = new BookService();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (BindingContext != null)
			{
				// The BindingContext must be a List<BookLoan>, because any other type makes this
				// cast throw.
				lstbooks.ItemsSource = (List<BookLoan>)this.BindingContext;
			}
		}

		async void LoadLoans(string isbn)
		{
			try
			{
				// A non-null isbn takes precedence over the search bar. Missing or whitespace-only
				// text leaves the query empty, which later counts as an unfiltered search.
				string query = string.Empty;
				if (isbn != null)
				{
					query = isbn;
				}
				else
				{
					if (SearchRecovery != null)
					{
						if (SearchRecovery.Text != null && SearchRecovery.Text.Trim().Length > 0)
						{
							query = SearchRecovery.Text.Trim();
						}
					}
				}

				List<BookLoan> bookLoans = this.loanService.GetBorrowedBooks(query);

				foreach (BookLoan bookloan in bookLoans)
				{
					// Loans without a picture get a placeholder image name, so every cell has an
					// image to show.
					if (bookloan.Picture == null)
					{
						bookloan.Picture = "addiportada.png";
					}
				}
				lstbooks.ItemsSource = bookLoans;
				// An empty result for an empty query means nothing is on loan, so the page alerts
				// and returns to the root. With a query, it only reports that nothing matched.
				if (bookLoans.Count < 1 && query.Length < 1)
				{
					await DisplayAlert("Devolución", "Todos tus libros estan en tu biblioteca", "Ok");
					await Navigation.PopToRootAsync();
				}
				else
				{
					if (bookLoans.Count < 1)
					{
						await DisplayAlert("Devolución", "No existen resultados para tu búsqueda", "Ok");
					}
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Devolución", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
			}
		}

		void OnSearchRecoverySearchButtonPressed(object sender, EventArgs e)
		{
			 LoadLoans(null);
		}

		async void OnlstbooksItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			BookLoan bookLoan = (BookLoan)e.SelectedItem;
			// The selected item is null when the selection is cleared, so there is no book to
			// return.
			if (bookLoan == null)
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("Estás seguro de devolver el libro ");
			sb.Append(bookLoan.Title);
			sb.Append(" a la biblioteca?");
			try
			{
				var action = await DisplayAlert("Devolución", sb.ToString(), "Seguro", "No");
				if (action)
				{
					this.loanService.RecoveryBook(Utilities.Mapper.Map(bookLoan));
					// This reload uses the search bar text, so it can pop to the root if no loans
					// remain.
					LoadLoans(null);
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Devolucion", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
			}
		}

		async void OnScan(object sender, EventArgs e)
		{
			try
			{
				var scanPage = new ZXingScannerPage();
				await Navigation.PushAsync(scanPage);

				// The scanner can raise several results before IsScanning takes effect, so it is
				// switched off at the first and the later ones are ignored; the pop and reload run
				// on the main thread because the event arrives off it.
				scanPage.OnScanResult += (result) =>
				  {
					  if (!scanPage.IsScanning)
					  {
						  return;
					  }
					  scanPage.IsScanning = false;

					  Device.BeginInvokeOnMainThread(async () =>
					  {
						  await Navigation.PopAsync();

						  // The scanned text becomes the query directly and ignores the search
						  // bar.
						  LoadLoans(result.Text);

					  });
				  };
			}
			catch (Exception ex)
			{
				await DisplayAlert("Libro", "Opps!! no fue posible capturar el código de barras", "Ok");
			}
		}
	}
}
