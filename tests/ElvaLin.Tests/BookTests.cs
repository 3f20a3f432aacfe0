/*
 * Drives the book screens end to end through the AppTest helpers. Each test seeds data with
 * AddBook, Lend or BookService, then works the UI by tapping labels and filling entries with Use.
 * It then checks both what Screen or Things show and what BookService reads back from storage. The
 * tests cover the genre shelves on the main page, search by text or scanned barcode, and opening,
 * creating, editing and deleting a book. They also cover cover pictures and the pickers that
 * NewBook fills through its add buttons.
 */
using System.IO;
using System.Linq;
using ElvaLin.BLL;
using ElvaLin.Model;
using Xunit;

namespace ElvaLin.Tests
{
    public class BookTests : AppTest
    {
        [Fact]
        public void ShelvesShowEachGenreWithBooksMostUsedFirstUpToTwenty()
        {
            var service = new BookService();
            // Twenty-one books share one genre with use counts 1 to 21, one more than the twenty
            // the shelf is expected to hold, so exactly one book (the least used) must be left
            // out.
            for (var i = 1; i <= 21; i++)
            {
                // Titles are stored in odd case on purpose; the assertions below expect them on
                // screen with each word capitalised, so 'libro NÚMERO 5' must appear as 'Libro
                // Número 5'.
                var book = AddBook("libro NÚMERO " + i, "ana pérez", "Juvenil");
                // Uses is set on the returned object and only reaches storage through SaveBook,
                // which is what the shelf order reads.
                book.Uses = i;
                service.SaveBook(book);
            }
            // A second genre gives the first shelf an end: its heading marks where the Juvenil
            // lines stop.
            AddBook("rayuela", "julio cortázar", "Romance");
            Start();

            var lines = Screen.Split('\n').ToList();
            var juvenil = lines.IndexOf("Juvenil");
            var romance = lines.IndexOf("Romance");
            // Slices the lines from the Juvenil heading up to the Romance heading and keeps only
            // the title lines, so other lines in that section are ignored.
            var titles = lines.Skip(juvenil).Take(romance - juvenil).Where(l => l.StartsWith("Libro Número")).ToList();
            Assert.Equal(20, titles.Count);
            // Ordered by Uses descending, the shelf runs 21, 20, … 2: twenty titles, with number 1
            // dropped.
            Assert.Equal(("Libro Número 21", "Libro Número 2"), (titles[0], titles[19]));
            // The title sits two lines below the heading; the line in between is not checked.
            Assert.Equal("Rayuela", lines[romance + 2]);
            // A genre that has no books gets no heading at all.
            Assert.DoesNotContain("Misterio", lines);
        }

        /// <summary>
        /// Searches from the main page search bar and keeps only the first ' | '-separated column
        /// (the title) of each result row. It then goes back, so the next call starts from the main
        /// page again.
        /// </summary>
        string[] Search(string text)
        {
            Use("SearchBarBook", text);
            var found = Things.Select(row => row.Split(" | ")[0]).ToArray();
            Back();
            return found;
        }

        [Fact]
        public void SearchFindsTitleAuthorIsbnOrLibraryInAnyCase()
        {
            AddBook("Rayuela", "Julio Cortázar", "Romance", "Casa Playa", "111");
            AddBook("Ficciones", "Jorge Luis Borges", "Misterio", "Oficina", "222");
            // A null library checks that a book without one is still found by its other fields.
            AddBook("El Aleph", "Jorge Luis Borges", "Misterio", null);

            // Mixed-case text still matches the author, and the results keep the order in which
            // the books were added.
            Assert.Equal(new[] { "Ficciones", "El Aleph" }, Search("bORGES"));
            // 'playa' only matches the library name 'Casa Playa', so the library field is searched
            // too.
            Assert.Equal(new[] { "Rayuela" }, Search("playa"));
            Assert.Equal(new[] { "Ficciones" }, Search("222"));
            Assert.Equal(new[] { "El Aleph" }, Search("aleph"));

            // Both names occur, but in different books, and no single field holds the whole text.
            // The search therefore ends in an alert, and the main page stays on top instead of a
            // result page.
            Use("SearchBarBook", "Cortázar y Borges");
            AssertAlert("No existen resultados para la búsqueda");
            Assert.IsType<MainPage>(Phone.Top);
        }

        [Fact]
        public void ScanningABarcodeOnTheMainPageSearchesItsCode()
        {
            AddBook("Cien años de soledad", "Gabriel García Márquez", "Romance", isbn: "9780306406157");
            AddBook("Rayuela", "Julio Cortázar", "Romance", isbn: "9788437604572");

            // Tapping the barcode icon asks for a picture; the picture supplied encodes the first
            // book's ISBN, and that code is then searched as text.
            Use("barcode.png");
            Use("Imagen del código de barras", BarcodePicture("9780306406157"));

            Assert.IsType<SearchResultPage>(Phone.Top);
            // Result rows read title | author | library; the expected library is Casa even though
            // no library was passed to AddBook here.
            Assert.Equal(new[] { "Cien años de soledad | Gabriel García Márquez | Casa" }, Things);
        }

        [Fact]
        public void OpeningABookShowsItAndCountsAUse()
        {
            var book = AddBook("Rayuela", "Julio Cortázar", "Romance", isbn: "111");
            Start();

            Use("addiportada.png");
            Assert.IsType<InfoBook>(Phone.Top);
            // Fields without a value show only their label, which is why Idioma is followed
            // directly by Editorial.
            Assert.Contains("Rayuela\nJulio Cortázar\nIdioma\nEditorial\nPublicado\nPáginas\nGénero\nRomance\nISBN\n111\nBiblioteca\nCasa", Screen);
            Back();
            Use("SearchBarBook", "rayuela");
            Use("Rayuela | Julio Cortázar | Casa");
            Assert.IsType<InfoBook>(Phone.Top);
            // Two uses: one from tapping the cover on the main page and one from opening the
            // search result.
            Assert.Equal(2, new BookService().GetUsesforBook(book));
        }

        [Fact]
        public void NewBookIsSavedAndShelvedOnlyWithTitleAuthorAndGenre()
        {
            const string required = "El libro al menos debe tener, título, autor y Género";
            Use("Nuevo");
            // Saving an empty form, then one with no genre, gives the same message each time.
            Use("Guardar Libro");
            AssertAlert(required);
            Use("Title", "El túnel");
            Use("Author", "Ernesto Sabato");
            Use("Guardar Libro");
            AssertAlert(required);
            FillBook("E", "Ernesto Sabato", "Romance");
            Use("Guardar Libro");
            AssertAlert(required);
            FillBook("El túnel", "Er ", "Romance");
            Use("Guardar Libro");
            AssertAlert(required);

            Use("Author", "Ernesto Sabato");
            Use("Seleccione un Idioma", "Español");
            Use("Published", "1955");
            Use("Pages", "158");
            Use("Guardar Libro");

            Assert.IsType<MainPage>(Phone.Top);
            Assert.Contains("Romance\n[3] addiportada.png\nEl Túnel\nErnesto Sabato\n", Screen);
            var saved = new BookService().GetBooks().Single();
            Assert.Equal(("El túnel", "Español", "1955", "158", "Romance"), (saved.Title, saved.Language, saved.Published, saved.Pages, saved.LiteraryGenre));
        }

        [Fact]
        public void CoverPictureFromTheGalleryIsCopiedUnderItsFileName()
        {
            var picture = Path.Combine(Home, "DCIM", "tunel.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(picture));
            File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });

            Use("Nuevo");
            Use("addiportada.png");
            Use("Archivo de la imagen", picture);
            // The copy is made when the picture is chosen, before saving: the form already shows
            // the path under Personal.
            Assert.Contains("[4] " + Path.Combine(Personal, "tunel.jpg"), Screen);
            FillBook("El túnel", "Ernesto Sabato", "Romance");
            Use("Guardar Libro");

            // Only the file name is stored, while the bytes are copied into Personal unchanged.
            Assert.Equal("tunel.jpg", new BookService().GetBooks().Single().Picture);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(Personal, "tunel.jpg")));
        }

        [Fact]
        public void ScannedIsbnFillsTheEntry()
        {
            Use("Nuevo");
            Use("barcode.png");
            Use("Imagen del código de barras", BarcodePicture("9780306406157"));

            // On the new-book form a scan stays on the form and fills the Isbn entry, whereas on
            // the main page it runs a search.
            Assert.IsType<NewBook>(Phone.Top);
            Assert.Contains("Isbn: 9780306406157\n", Screen);
        }

        [Fact]
        public void ValuesAddedFromNewBookAreSelectedInTheirPickers()
        {
            Use("Nuevo");
            // The add icons are tapped in order, 1 to 4, pairing with the language, editorial,
            // genre and library pickers.
            var icon = 0;
            // The library dialog uses a Name entry, while the other three use DomainValue.
            foreach (var (entry, value) in new[] { ("DomainValue", "Francés"), ("DomainValue", "Sudamericana"), ("DomainValue", "Poesía"), ("Name", "Casa") })
            {
                Use("AddDomain.png", nth: ++icon);
                Use(entry, value);
                Use("Guardar");
            }

            // Each picker shows the selected value followed by its choices in parentheses. Francés
            // joins the seeded languages, whereas Sudamericana and Casa are the only choices in
            // their pickers.
            Assert.Contains("Seleccione un Idioma: Francés (Español | Francés |", Screen);
            Assert.Contains("Seleccione una Editorial: Sudamericana (Sudamericana)", Screen);
            Assert.Contains("Seleccione un género: Poesía (", Screen);
            Assert.Contains("Seleccione una Biblioteca: Casa (Casa)", Screen);
        }

        [Fact]
        public void EditingABookUpdatesItsRowAndKeepsItsLoanAndUses()
        {
            var book = AddBook("El tunel", "Ernesto Sabato", "Romance");
            book.Uses = 4; // stored when the loan saves the book
            // Lending stores the book with Uses 4 and marks it borrowed, which the edit must not
            // undo.
            Lend(book, AddFriend("Ana", "ana@example.com"), System.DateTime.Today.AddDays(7));
            Start();
            Use("addiportada.png");
            // Editing opens a form already filled from the stored book.
            Use("Editar");
            Assert.Contains("Title: El tunel\n", Screen);
            Assert.Contains("Seleccione un género: Romance (", Screen);

            Use("Title", "El túnel");
            Use("Guardar Libro");

            var saved = new BookService().GetBooks().Single();
            // The same Id shows that the edit updated the existing row rather than adding a new
            // book.
            Assert.Equal((book.Id, "El túnel", "Ernesto Sabato", "Romance"), (saved.Id, saved.Title, saved.Author, saved.LiteraryGenre));
            // Uses goes from 4 to 5 because opening the book from the main page counts one use;
            // the loan flag survives the edit.
            Assert.Equal((true, 5), (saved.IsBorrowed, saved.Uses));
        }

        [Fact]
        public void DeletingABookAsksAndIsRefusedWhileItIsLent()
        {
            var lent = AddBook("Ficciones", "Jorge Luis Borges", "Misterio");
            AddBook("Rayuela", "Julio Cortázar", "Romance");
            Lend(lent, AddFriend("Ana", "ana@example.com"), System.DateTime.Today.AddDays(7));
            Start();

            // nth: 1 opens the first book, which is the lent one, so the delete is refused with an
            // alert.
            Use("addiportada.png", nth: 1);
            Use("Eliminar");
            AssertAlert("No es posible eliminar el libro porque se encuentra prestado, antes debes recuperarlo");
            Back();
            Use("addiportada.png", nth: 2);
            Use("Eliminar");
            // Answering No keeps both books and leaves the detail page open, so Eliminar can be
            // tapped again.
            Answer("No");
            Assert.Equal(2, new BookService().GetBooks().Count);
            Use("Eliminar");
            Answer("Seguro");

            Assert.IsType<MainPage>(Phone.Top);
            Assert.Equal(new[] { "Ficciones" }, new BookService().GetBooks().Select(b => b.Title));
        }
    }
}
