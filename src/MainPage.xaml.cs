/*
 * Builds the library's home screen and routes its actions. Each time the page appears it clears
 * and redraws a shelf per genre: a title label, a horizontal strip of up to 20 book cards and a
 * shelf image, where tapping a cover opens that book's detail page. The other handlers open the
 * new-book, configuration and statistics pages, list books lent out for recovery, and run a
 * search. Typed text and scanned barcodes both go through SearchBooks, which opens a result page
 * or shows an alert. The three services are created once in the constructor and shared by every
 * method.
 */
using ElvaLin.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        #region Attributes
        /// <summary>
        /// Created once per page instance and reused by the shelf rebuild and by every event
        /// handler.
        /// </summary>
        private BLL.DomainService domainService;
        private BLL.BookService bookService;
        private BLL.LoanService loanService;
        #endregion
        public MainPage()
        {
            InitializeComponent();
            domainService = new BLL.DomainService();
            bookService = new BLL.BookService();
            loanService = new BLL.LoanService();
          
        }
        #region Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returns from pushed pages, so the shelves
            // reflect books added or changed there.
            LoadLibrary();
        }
        /// <summary>
        /// Async void, so callers cannot await it. Any exception while building is caught and shown
        /// as an alert, and controls added before the failure stay on screen.
        /// </summary>
        public async void LoadLibrary()
        {
            try
            {
                // Needed because the method runs on each appearance. Without clearing, every genre
                // would be appended again below the old ones.
                stackbooks.Children.Clear();
                stackbooks.Margin = new Thickness(0, 0, 0, 0);
                stackbooks.Padding = new Thickness(0, 0, 0, 0);
                stackbooks.Spacing = 0;
                // Adds three children to stackbooks per genre, in order: the name label, the
                // scroll of cards, then the shelf image.
                foreach (var domain in domainService.GetGenresWithBooks())
                {
                    Label label = new Label();                                            
                    label.Text = domain.Name;
                    label.FontSize = 18;
                    label.FontAttributes = FontAttributes.Bold;
                    label.TextColor = Color.FromHex("#634E42");

                    label.FontFamily = "Verdana";
                    label.HorizontalOptions = LayoutOptions.Center;
                    stackbooks.Children.Add(label);
                    var scroll = new ScrollView();                    
                    scroll.Orientation = ScrollOrientation.Horizontal;
                    scroll.Margin = new Thickness(20, 2, 20, 0);
                    scroll.Padding = new Thickness(0, 0, 0, 0);
                    var stackBooks = new StackLayout();
                    stackBooks.Orientation = StackOrientation.Horizontal;
                    int elementos = 20;
                    int actual = 0;                                      
                    // The counter is raised before the check, so the loop stops past 20 and at most
                    // 20 books are shown per genre.
                    foreach (var book in bookService.GetBooksForGenre(domain.Value))
                    {
                        actual++;
                        if (actual > elementos)
                        {
                            break;
                        }
                        Frame frame = new Frame();                        
                        frame.BackgroundColor = Color.White;
                        frame.BorderColor = Color.FromHex("#634E42");
                        frame.Margin = new Thickness(0, 0, 0, 0);
                        frame.Padding = new Thickness(0, 0, 0, 0);
                        frame.CornerRadius = 5;                      
                        var stackLayout = new StackLayout();
                        stackLayout.Spacing = 0;
                        stackLayout.Orientation = StackOrientation.Vertical;
                        Image imagetitle = new Image();
                        imagetitle.HeightRequest = 120;
                        imagetitle.WidthRequest = 80;
                        imagetitle.Margin = new Thickness(2, 2, 2, 0);                       
                        var PictureTapGestureRecognizer = new TapGestureRecognizer();                       
                        // The lambda captures the foreach variable, which C# scopes to each
                        // iteration, so each cover opens its own book rather than the last one.
                        PictureTapGestureRecognizer.Tapped += (s, e) =>
                        {
                            var nav = new InfoBook();                            
                            nav.BindingContext = book;
                            // The push is not awaited, so the tap handler returns at once.
                            Navigation.PushAsync(nav);
                        };
                        imagetitle.GestureRecognizers.Add(PictureTapGestureRecognizer);
                        // A null picture falls back to the bundled placeholder. Otherwise the file
                        // name is joined to App.ImagesFolderPath by plain concatenation, with no
                        // separator added.
                        imagetitle.Source = ImageSource.FromFile(book.Picture == null ? "addiportada.png" : App.ImagesFolderPath + book.Picture);
                        stackLayout.Children.Add(imagetitle);                        
                        Label lab1 = new Label();
                        // Lowercases first so ToTitleCase, which leaves all-caps words alone, can
                        // recase them, e.g. "CIEN AÑOS" becomes "Cien Años". A null title throws
                        // here and lands in the catch.
                        string title = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(book.Title.ToLower());
                        // Titles of 50 characters or more are cut to 50 plus "...". A 60-character
                        // title shows 53 characters, and one of exactly 50 also gets the ellipsis.
                        if (title.Length >= 50)
                        {
                            lab1.Text = title.Substring(0, 50) + "...";
                        }
                        else
                        {
                            lab1.Text = title;
                        }
                        
                        lab1.TextColor = Color.Black;
                        lab1.FontSize = 12;
                        lab1.Margin = new Thickness(4, 0, 0, 0);
                        lab1.FontAttributes = FontAttributes.Bold;
                        lab1.WidthRequest = 70;
                        stackLayout.Children.Add(lab1);                        
                        Label lab2 = new Label();                        
                        // Author has no null guard, unlike Catalogue below, so a null author
                        // throws and ends the rebuild through the catch.
                        lab2.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(book.Author.ToLower());
                        lab2.TextColor = Color.Black;
                        lab2.FontSize = 10;
                        lab2.WidthRequest = 70;
                        lab2.Margin = new Thickness(4, 0, 0, 0);
                        stackLayout.Children.Add(lab2);                       
                        Label lab3 = new Label();
                        // Writes the empty string back into the book object itself, so the detail
                        // page bound to this book also sees "" instead of null.
                        if (book.Catalogue == null)
                        {
                            book.Catalogue = string.Empty;
                        }
                        lab3.Text =CultureInfo.CurrentCulture.TextInfo.ToTitleCase( book.Catalogue.ToLower());
                        lab3.TextColor = Color.Black;
                        lab3.FontSize = 10;
                        lab3.WidthRequest = 70;
                        lab3.Margin = new Thickness(4, 0, 0, 2);
                        stackLayout.Children.Add(lab3);
                        frame.Content = stackLayout;                        
                        stackBooks.Children.Add(frame);
                    }

                    // The card strip goes into the horizontal scroll only after the loop, so a
                    // genre with no books still gets an empty scroll and a shelf image.
                    scroll.Content = stackBooks;
                    stackbooks.Children.Add(scroll);                   
                    Image imag = new Image();
                    imag.Source = ImageSource.FromFile("estante.png");
                    stackbooks.Children.Add(imag);
                
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Biblioteca", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }
        #endregion
        #region OnEvents
        private void OnNewBookTap(object sender, EventArgs e)
        {
            Navigation.PushAsync(new NewBook());
        }
        private void OnConfigurationTap(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ConfigurationPage());
        }
        /// <summary>
        /// Fetches loans with an empty-string argument and opens RecoveryBook only when at least
        /// one loan exists. Otherwise an alert says no friend owes books.
        /// </summary>
        private async void OnRecoveryBookTap(object sender, EventArgs e)
        {
            try
            {
                List<BookLoan> books = loanService.GetBorrowedBooks(string.Empty);
                foreach (var book in books)
                {
                    if (book.Picture == null)
                    {
                        // The placeholder name is set on the loan object itself. Unlike the shelf,
                        // no folder path is prefixed for stored pictures here.
                        book.Picture = "addiportada.png";
                    }
                }
                if (books.Count > 0)
                {
                    var addbooks = new RecoveryBook();
                    addbooks.BindingContext = books;
                    await Navigation.PushAsync(addbooks);
                }
                else
                {
                    await DisplayAlert("Recuperar Libros", "Ningun amigo te debe libros", "Ok");
                }
            }
            catch
            {
                await DisplayAlert("Recuperar Libros", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok"); 
            }
        }
        private void OnSearchButtonPressed(object sender, EventArgs e)
        {
            // Passing null tells SearchBooks to read the search bar instead of a scanned code.
            SearchBooks(null);
        }
        /// <summary>
        /// A non-null criteria, such as a scanned barcode, is used as given. Null reads the search
        /// bar text, trimmed, and a null bar text makes Trim throw into the catch. A null list and
        /// an empty list give the same no-results alert.
        /// </summary>
        private async void SearchBooks(string criteria)
        {
            try
            {
                List<Book> books;
                if (criteria != null)
                {
                    books = bookService.GetBooks(criteria);
                }
                else
                {
                    books = bookService.GetBooks(SearchBarBook.Text.Trim());
                }
                if (books != null)
                {
                    if (books.Count > 0)
                    {
                        // The list of books becomes the binding context of the result page.
                        var result = new SearchResultPage();
                        result.BindingContext = books;
                        await Navigation.PushAsync(result);
                    }
                    else
                    {
                        await DisplayAlert("Búsqueda", "No existen resultados para la búsqueda", "Ok");
                    }
                }
                else {
                    await DisplayAlert("Búsqueda", "No existen resultados para la búsqueda", "Ok");
                }
            }
            catch
            {
                await DisplayAlert("Búsqueda", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }
        private void OnSearchBarBookTextChanged(object sender, TextChangedEventArgs e)
        {            
        }
        private async void OnScan(object sender, EventArgs e)
        {
            try
            {
                
                // The page is pushed before the result handler is attached. A result raised in
                // between would not reach the handler.
                var scanPage = new ZXing.Net.Mobile.Forms.ZXingScannerPage();
                await Navigation.PushAsync(scanPage);
                scanPage.OnScanResult += (result) =>
                {
                    // The scanner can raise several results before it stops; only the first
                    // pops the page and searches.
                    if (!scanPage.IsScanning)
                    {
                        return;
                    }
                    // Libera la cámara para otros usos
                    scanPage.IsScanning = false;
                    // The result event is not assumed to be on the UI thread, so navigation is
                    // marshalled there. Popping first makes the search result page push onto the
                    // main page's stack rather than above the scanner.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Regresa a la página anterior
                        await Navigation.PopAsync();
                        // SearchBooks has its own catch, so failures in the search show its alert.
                        // This method's catch only covers creating and pushing the scanner.
                        SearchBooks(result.Text);
                    });
                };
            }
            catch
            {
                await DisplayAlert("Libro", "Opps!! no fue posible capturar el código de barras", "Ok");
            }
        }
        private void OnDashBoardTap(object sender, EventArgs e)
        {
            // Not awaited, like the other simple navigation taps, so the handler returns before
            // the page is shown.
            Navigation.PushAsync(new StadisticsPage());
        }
        #endregion


    }
}
