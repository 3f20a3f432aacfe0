/*
 * Covers lending from a book's detail page, returning from that page, and the Recuperar Libro
 * list. That list shows lent books, narrows them by text or scanned ISBN and returns them. Results
 * are checked on screen, through BookService and LoanDao, and in the mail file written under
 * Personal/Outbox.
 */
using System;
using System.IO;
using System.Linq;
using ElvaLin.BLL;
using ElvaLin.DAL;
using Xunit;

namespace ElvaLin.Tests
{
    public class LoanTests : AppTest
    {
        [Fact]
        public void LendingSavesTheLoanMarksTheBookAndMailsTheFriend()
        {
            var book = AddBook("Rayuela", "Julio Cortázar", "Romance");
            Start();
            Use("addiportada.png");
            Use("Prestar");
            Assert.Contains("[anuncio]", Output.ToString());

            // Lending without a selected friend is refused; a friend can then be created from the
            // loan form itself and becomes the only user.
            Use("Prestar");
            AssertAlert("Debe seleccionar un amigo a quien prestarle el libro");
            Use("Agregar Amigo");
            FillFriend("Ana", "555 1234", "ana@example.com", "Amiga");
            var ana = new UserService().GetUsers().Single();
            Use("ReturnDate", "2027-01-15");
            Use("Ana | ana@example.com");
            Use("Prestar");

            Assert.IsType<InfoBook>(Phone.Top);
            // Once the book is lent, the detail page shows Devolver where Prestar was.
            Assert.Contains("[3] Devolver", Screen);
            Assert.True(new BookService().GetBooks().Single().IsBorrowed);
            using (var dao = new LoanDao())
            {
                var loan = dao.GetLoanDataForBook(book).Single();
                Assert.Equal((ana.UserId, new DateTime(2027, 1, 15)), (loan.UserId, loan.ReturnDate));
            }
            // Exactly one mail file is expected, addressed to the selected friend and naming the
            // book.
            var mail = File.ReadAllText(Directory.GetFiles(Path.Combine(Personal, "Outbox")).Single());
            Assert.Contains("To: ana@example.com\n", mail);
            Assert.Contains("Te he prestado el libro: Rayuela", mail);
        }

        [Fact]
        public void ReturningFromTheDetailClosesTheLoan()
        {
            var book = AddBook("Rayuela", "Julio Cortázar", "Romance");
            Lend(book, AddFriend("Ana", "ana@example.com"), DateTime.Today.AddDays(7));
            Start();
            Use("addiportada.png");
            Use("Devolver");
            Answer("Seguro");

            Assert.Contains("[3] Prestar", Screen);
            Assert.False(new BookService().GetBooks().Single().IsBorrowed);
            using (var dao = new LoanDao())
            {
                // After the return, GetLoanDataForBook gives nothing for the book.
                Assert.Empty(dao.GetLoanDataForBook(book));
            }
        }

        [Fact]
        public void RecoveryListsLentBooksFiltersThemAndReturnsThem()
        {
            Use("Recuperar Libro");
            // With nothing lent, the recovery page gives an alert.
            AssertAlert("Ningun amigo te debe libros");

            var rayuela = AddBook("Rayuela", "Julio Cortázar", "Romance", isbn: "9780306406157");
            rayuela.Uses = 5; // stored when the loan saves the book
            var ficciones = AddBook("Ficciones", "Jorge Luis Borges", "Misterio", isbn: "9788437604572");
            // One loan was due yesterday and the other is due in a week; both are listed, whatever
            // the due date.
            Lend(rayuela, AddFriend("Ana", "ana@example.com"), DateTime.Today.AddDays(-1));
            Lend(ficciones, AddFriend("Luis", "luis@example.com"), DateTime.Today.AddDays(7));
            Use("Recuperar Libro");
            Assert.Equal(2, Things.Count(row => row.StartsWith("Ficciones | Autor: | Jorge Luis Borges | Biblioteca: | Casa | Prestado a: | Luis | Prestado hasta: ")
                                               || row.StartsWith("Rayuela | Autor: | Julio Cortázar | Biblioteca: | Casa | Prestado a: | Ana | ")));

            Use("SearchRecovery", "ficc");
            Assert.Single(Things, row => row.StartsWith("Ficciones"));
            Assert.DoesNotContain("Rayuela", Screen);
            // A scanned ISBN then narrows the list to the other book, taking the place of the text
            // filter.
            Use("barcode.png");
            Use("Imagen del código de barras", BarcodePicture("9780306406157"));
            Assert.Single(Things, row => row.StartsWith("Rayuela"));
            Assert.DoesNotContain("Ficciones", Screen);

            Use("Rayuela");
            Answer("Seguro");
            var returned = new BookService().GetBooks().Single(b => b.Title == "Rayuela");
            // Returning a book leaves Uses at 5, so a return does not count as a use.
            Assert.Equal((false, 5), (returned.IsBorrowed, returned.Uses));
            // SearchRecovery is used without text before tapping the other lent book.
            Use("SearchRecovery");
            Use("Ficciones");
            Answer("Seguro");
            // Once the last lent book is returned, an alert appears and the main page comes back.
            AssertAlert("Todos tus libros estan en tu biblioteca");
            Assert.IsType<MainPage>(Phone.Top);
        }
    }
}
