namespace ElvaLin {
    
    
    /// <summary>
    /// InfoBook
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InfoBook : global::Xamarin.Forms.ContentPage {
        private global::ElvaLin.Model.Book book;
        private ElvaLin.BLL.BookService bookService;
        private ElvaLin.BLL.LoanService loanService;
        
        public InfoBook() {
            InitializeComponent();
            this.bookService = new ElvaLin.BLL.BookService();
            this.loanService = new ElvaLin.BLL.LoanService();
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            // A use is counted when the book is opened, not each time the page shows again.
            bool opening = this.book == null;
            // BindingContext must hold a Book by the time the page first appears; anything else
            // fails this cast.
            this.book = (ElvaLin.Model.Book)this.BindingContext;
            // A book without a picture shows the bundled placeholder; otherwise the stored file
            // name is joined to App.ImagesFolderPath.
            this.Picture.Source = global::Xamarin.Forms.ImageSource.FromFile(this.book.Picture == null ? "addiportada.png" : App.ImagesFolderPath + this.book.Picture);
            if (this.book.IsBorrowed) {
                // Index 2 is the item that toggles between lending and returning, so the toolbar
                // must keep it third. Nothing here sets it back to Prestar, which is why the
                // return path below does.
                this.ToolbarItems[2].Text = "Devolver";
            }
            if (opening) {
                this.bookService.IncrementUses(this.book);
            }
        }
        
        private void OnEditarActivated(object sender, global::System.EventArgs e) {
            NewBook insertPage = new NewBook();
            insertPage.BindingContext = this.book;
            this.Navigation.PushAsync(insertPage);
        }
        
        /// <summary>
        /// In async void handlers a failure in a service or in navigation has no caller to reach,
        /// so each one ends in one generic alert.
        /// </summary>
        private async void OnLendActivated(object sender, global::System.EventArgs e) {
            try {
                if (this.book.IsBorrowed) {
                    bool answer = await this.DisplayAlert("Devolución", "Estás seguro de devolver el libro a la biblioteca?", "Seguro", "No");
                    if (answer) {
                        this.loanService.RecoveryBook(this.book);
                        // The page stays open after a return, so the label is reset here;
                        // OnAppearing only ever sets it to Devolver.
                        this.ToolbarItems[2].Text = "Prestar";
                    }
                }
                else {
                    LoanPage insertPage = new LoanPage();
                    insertPage.BindingContext = this.book;
                    await this.Navigation.PushAsync(insertPage);
                }
            }
            catch (global::System.Exception) {
                await DisplayAlert("Configuración", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }
        
        private async void OnEliminarActivated(object sender, global::System.EventArgs e) {
            try {
                // A lent book is never deleted; the user must return it first.
                if (!this.book.IsBorrowed) {
                    bool answer = await this.DisplayAlert("Libro", "Estás seguro de eliminar el libro de la biblioteca?", "Seguro", "No");
                    if (answer) {
                        this.bookService.DeleteBook(this.book);
                        // All pages above the root are popped so that none is left showing the
                        // deleted book.
                        await this.Navigation.PopToRootAsync();
                    }
                }
                else {
                    await DisplayAlert("Libro", "No es posible eliminar el libro porque se encuentra prestado, antes debes recuperarlo", "Ok");
                }
            }
            catch (global::System.Exception) {
                await DisplayAlert("Configuración", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }
    }
}
