using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElvaLin.BLL;
using ElvaLin.Model;
using Plugin.Media;
using System.IO;
using ElvaLin.Utilities;
using Plugin.Media.Abstractions;
using ZXing.Net.Mobile.Forms;
using ZXing;

namespace ElvaLin
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewBook : ContentPage
    {
		/// <summary>
		/// The book being edited, read from BindingContext on each appearance; null means the form
		/// creates a new book.
		/// </summary>
		Book bookupdate;
		string pictureId = string.Empty;
		/// <summary>
		/// File name of a cover picked in this session, empty until one is chosen; SaveBook falls
		/// back to the stored cover while it stays empty.
		/// </summary>
		string pathpicturebook = string.Empty;

		/// <summary>
		/// Each flag tells Reload whether to refill its picker. All start true so the first Reload
		/// fills every picker; the handlers that open another page clear all but the one that page
		/// can add to, so the other selections survive the return.
		/// </summary>
		bool reloadEditorials = true;
		bool reloadLanguages = true;
		bool reloadCatalogues = true;
		bool reloadGenres = true;

		/// <summary>
		/// Set once the existing book has been copied into the form, so later appearances after a
		/// child page don't overwrite the user's edits.
		/// </summary>
		bool wasLoaded = false;

		CatalogueService catalogueService;

		public NewBook()
        {
            InitializeComponent();
			catalogueService = new CatalogueService();
			LoadPage();
        }

		/// <summary>
		/// Exceptions from the image setup, the year list or Reload end in an alert rather than
		/// escaping this async void method.
		/// </summary>
		public async void LoadPage()
		{
			try
			{
				Picture.Source = ImageSource.FromFile("addiportada.png");
				IsbnImg.Source = ImageSource.FromFile("barcode.png");

				var years = new List<string>();
				// Years run from the current year down to 1950 inclusive, so in year Y the picker
				// has Y - 1949 entries.
				for (int i = DateTime.Now.Year; i >= 1950; i--)
				{
					years.Add(i.ToString());
				}
				Published.ItemsSource = years;

				// All flags are still true here, and OnAppearing calls Reload again, so the first
				// display queries every list twice.
				Reload();
			}catch
			{
				await DisplayAlert("Libro", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
			}
		}

		public void LoadExistingBook()
		{
			if(bookupdate!=null)
			{
				wasLoaded = true;

				Author.Text = bookupdate.Author;
				Description.Text = bookupdate.Description;
				Pages.Text = bookupdate.Pages;
				Language.SelectedItem = bookupdate.Language;				
				LiteraryGenre.SelectedItem = bookupdate.LiteraryGenre;
				Editorial.SelectedItem = bookupdate.Editorial;
				Published.SelectedItem = bookupdate.Published;
				Pages.Text = bookupdate.Pages;
				Isbn.Text = bookupdate.Isbn;
				Title.Text = bookupdate.Title;
				Catalogue.SelectedItem = bookupdate.Catalogue;

				// A stored cover is a file name appended to App.ImagesFolderPath; a null cover
				// shows the placeholder image.
				Picture.Source = ImageSource.FromFile(bookupdate.Picture == null ? "addiportada.png" : App.ImagesFolderPath + bookupdate.Picture);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Reload runs before the binding context is read, so the pickers already hold their
			// items when LoadExistingBook selects values in them.
			Reload();

			// The caller sets BindingContext; a context that is not a Book makes this cast throw.
			bookupdate = (Book)BindingContext;
			if (!wasLoaded)
			{
				LoadExistingBook();
			}
		}

		/// <summary>
		/// Refills each flagged picker from its service. It then selects the value a child page
		/// left in the shared App.domain or App.catalogue, and nulls that value so it is applied
		/// once.
		/// </summary>
		void Reload()
		{
			var domainService = new DomainService();

			if(reloadEditorials){ 
				var editorialList = new List<string>();
				foreach (var item in domainService.GetAllEditorials())
				{
					editorialList.Add(item.Value);
				}
				Editorial.ItemsSource = editorialList;

				try
				{
					// App.domain is shared by the editorial, genre and language pickers; the first
					// flagged picker to find it takes it and clears it. Failures while selecting
					// are ignored, and the refilled list stays.
					if (App.domain != null && App.domain.Value != null)
					{
						Editorial.SelectedItem = App.domain.Value;
						App.domain = null;
					}
				}
				catch { }
			}

			var catalogueList = new List<string>();
			// Catalogues come from the page's CatalogueService field, while the other lists use a
			// DomainService created per call.
			if (reloadCatalogues){ 
				foreach (var item in catalogueService.GetCatalogues())
				{
					catalogueList.Add(item.Name);
				}
				Catalogue.ItemsSource = catalogueList;

				try
				{
					if (App.catalogue != null && App.catalogue.Name != null)
					{
						Catalogue.SelectedItem = App.catalogue.Name;
						App.catalogue = null;
					}
				}
				catch { }
			}

			var genreList = new List<string>();
			if (reloadGenres){ 
				foreach (var item in domainService.GetAllGenres())
				{
					genreList.Add(item.Value);
				}
				LiteraryGenre.ItemsSource = genreList;

				try
				{
					if (App.domain != null && App.domain.Value != null)
					{
						LiteraryGenre.SelectedItem = App.domain.Value;
						App.domain = null;
					}
				}
				catch { }
			}

			var languagesList = new List<string>();
			if(reloadLanguages){ 
				foreach (var item in domainService.GetAllLanguages())
				{
					languagesList.Add(item.Value);
				}
				Language.ItemsSource = languagesList;
				try
				{
					if (App.domain != null && App.domain.Value != null)
					{
						Language.SelectedItem = App.domain.Value;
						App.domain = null;
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Only the editorial picker is refilled on return, where it can pick up the new entry
		/// through App.domain.
		/// </summary>
		void OnNewEditorial(object sender, EventArgs e)
		{
			reloadEditorials = true;
			reloadLanguages = false;
			reloadCatalogues = false;
			reloadGenres = false;

			var domain = new Domain();
			domain.Type = "Editorial";
			domain.Avatar = "Editorial.png";
			var page = new DomainPage
			{
				BindingContext = domain
			};
			Navigation.PushAsync(page);
		}

		void OnNewCatalogue(object sender, EventArgs e)
		{
			reloadEditorials = false;
			reloadLanguages = false;
			reloadCatalogues = true;
			reloadGenres = false;

			var page = new CataloguePage();
			Navigation.PushAsync(page);
		}

		void OnNewLanguage(object sender, EventArgs e)
		{
			reloadEditorials = false;
			reloadLanguages = true;
			reloadCatalogues = false;
			reloadGenres = false;

			var domain = new Domain();
			domain.Type = "Language";
			domain.Avatar = "language.png";
			var page = new DomainPage
			{
				BindingContext = domain
			};
			Navigation.PushAsync(page);
		}

		void OnNewGenre(object sender, EventArgs e)
		{
			reloadEditorials = false;
			reloadLanguages = false;
			reloadCatalogues = false;
			reloadGenres = true;

			var domain = new Domain();
			domain.Type = "Genre";
			domain.Avatar = "addiportada.png";
			var page = new DomainPage
			{
				BindingContext = domain
			};
			Navigation.PushAsync(page);
		}

	   async void OnScan(object sender, EventArgs e)
		{
			// Clearing every flag keeps returning from the scanner from refilling any picker.
			reloadEditorials = false;
			reloadLanguages = false;
			reloadCatalogues = false;
			reloadGenres = false;

			try
			{
				var scanPage = new ZXingScannerPage();
				await Navigation.PushAsync(scanPage);
				// The handler is attached after PushAsync has completed; scanning is stopped at the
				// first result and any result after it is ignored, so a second read of the same
				// barcode does not pop the page twice.
				scanPage.OnScanResult += (result) =>
				{
					if (!scanPage.IsScanning)
					{
						return;
					}
					scanPage.IsScanning = false;

					// Popping the scanner and setting the ISBN are UI work, so they run through
					// Device.BeginInvokeOnMainThread; the text is set after the pop completes.
					Device.BeginInvokeOnMainThread(async () =>
					{
						await Navigation.PopAsync();
						Isbn.Text = result.Text;
					});
				};
			}
			catch
			{
				await DisplayAlert("Libro", "Opps!! no fue posible capturar el código de barras", "Ok");
			}
		}

		async void OnAddPicture(object sender, EventArgs e)
		{
			// Clearing every flag keeps returning from the photo picker from refilling any picker.
			reloadEditorials = false;
			reloadLanguages = false;
			reloadCatalogues = false;
			reloadGenres = false;

			try
			{
				await CrossMedia.Current.Initialize();

				var pathFileManager = string.Empty;				

				if (CrossMedia.Current.IsPickPhotoSupported)
				{
					// A cancelled pick gives null, and the cover and pathpicturebook stay
					// unchanged.
					MediaFile file = await CrossMedia.Current.PickPhotoAsync();

					if (file != null)
					{
						// Keeps the text after the last "/", so "/a/b/IMG_1.jpg" becomes
						// "IMG_1.jpg"; with no "/", LastIndexOf gives -1 and the whole path is
						// kept.
						pathFileManager = file.Path.Substring(file.Path.LastIndexOf("/") + 1);

						var pictureMan = new PictureMan();
						pictureMan.SavePictureToDisk(file.GetStream(), pathFileManager);

						pathpicturebook = pathFileManager;
						Picture.Source = ImageSource.FromFile(App.ImagesFolderPath + pathpicturebook);
					}
				}
			}
			catch
			{
				await DisplayAlert("Libro", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
			}
		}

		/// <summary>
		/// Requires a trimmed title of at least 2 characters, a trimmed author of at least 3 and a
		/// selected genre; a null title or author fails before Trim.
		/// </summary>
		bool ValidateBook()
		{
			if (Title.Text != null && Author.Text != null)
			{
				if (Title.Text.Trim().Length > 1 && Author.Text.Trim().Length > 2 && LiteraryGenre.SelectedItem != null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		async void SaveBook(object sender, EventArgs e)
		{
			try
			{
				if (ValidateBook())
				{
					var bookService = new BookService();

					// Id -1 marks a new book; an edit replaces it with the stored Id.
					var book = new Book
					{
						Id = -1
					};

					// Existing book
					if (bookupdate != null)
					{
						book.Id = bookupdate.Id;
						// The form does not show the loan state or the use count, so an edit keeps them.
						book.IsBorrowed = bookupdate.IsBorrowed;
						book.Uses = bookupdate.Uses;
						// A newly picked cover wins, otherwise the stored cover is kept, otherwise
						// it is an empty string that becomes null below.
						pathpicturebook = (pathpicturebook.Length > 0) ? pathpicturebook : (bookupdate.Picture == null) ? "" : bookupdate.Picture;
					}

					book.Author = Author.Text;
					book.Description = Description.Text;
					book.Pages = Pages.Text;
					if (Language.SelectedItem != null)
					{
						book.Language = Language.SelectedItem.ToString();
					}
					if (LiteraryGenre.SelectedItem != null)
					{
						book.LiteraryGenre = LiteraryGenre.SelectedItem.ToString();
					}
					if (Editorial.SelectedItem != null)
					{
						book.Editorial = Editorial.SelectedItem.ToString();
					}
					if (Published.SelectedItem != null)
					{
						book.Published = Published.SelectedItem.ToString();
					}
					// Pages is assigned a second time from the same field, so the value doesn't
					// change.
					book.Pages = Pages.Text;
					book.Isbn = Isbn.Text;
					book.Title = Title.Text;
					if (Catalogue.SelectedItem != null)
					{
						book.Catalogue = Catalogue.SelectedItem.ToString();
					}
					book.Picture = (pathpicturebook.Length > 0) ? pathpicturebook : null;

					try
					{
						bookService.SaveBook(book);

						// The page returns to the root only after the save succeeds; a failed save
						// leaves the form open with its entries.
						await Navigation.PopToRootAsync();
					}
					catch
					{
						await DisplayAlert("Opps", "No fue posible guardar el libro", "Ok");
					}
				}
				else
				{
					await DisplayAlert("Opps!!", "El libro al menos debe tener, título, autor y Género", "Ok");
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Libro", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
			}
		}
	}
}
