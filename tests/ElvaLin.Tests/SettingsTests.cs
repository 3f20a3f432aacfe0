/*
 * Drives the Bibliotecas list and the domain lists (Géneros, Idiomas, Editoriales) under
 * Configuración. The tests add and rename entries and check that a rename reaches the books using
 * that value. They also check that a delete is refused while any book still refers to it.
 */
using System.Linq;
using ElvaLin.BLL;
using Xunit;

namespace ElvaLin.Tests
{
    public class SettingsTests : AppTest
    {
        [Fact]
        public void LibrariesAreAddedRenamedWithTheirBooksAndKeptWhileTheyHoldBooks()
        {
            Use("Configuración");
            Use("Bibliotecas");
            Use("Nueva");
            // A name of 'C ' is refused with an alert.
            Use("Name", "C ");
            Use("Guardar");
            AssertAlert("La Biblioteca debe tener al menos un nombre");
            Use("Name", "Casa");
            Use("Location", "Centro");
            Use("Guardar");
            Use("Nueva");
            Use("Name", "Casa Playa");
            Use("Guardar");
            // The list starts with the Nueva row, then shows 'name | location'; a library without
            // a location shows only its name.
            Assert.Equal(new[] { "Nueva", "Casa | Centro", "Casa Playa" }, Things);

            var rayuela = AddBook("Rayuela", "Julio Cortázar", "Romance", "Casa");
            AddBook("Ficciones", "Jorge Luis Borges", "Misterio", "Casa Playa");
            Use("Casa | Centro");
            Use("Name", "Casita");
            Use("Guardar");
            // Renaming a library rewrites the Catalogue of its books and leaves books in other
            // libraries untouched.
            Assert.Equal(new[] { ("Rayuela", "Casita"), ("Ficciones", "Casa Playa") },
                new BookService().GetBooks().Select(b => (b.Title, b.Catalogue)));

            Use("Casita | Centro");
            Use("Eliminar");
            Answer("Seguro");
            AssertAlert("No es posible eliminar la biblioteca porque tiene libros almacenados en ella");
            Back();
            // After the last book in the library is deleted through BookService, the same delete
            // goes through.
            new BookService().DeleteBook(rayuela);
            Use("Casita | Centro");
            Use("Eliminar");
            Answer("Seguro");
            Assert.Equal(new[] { "Nueva", "Casa Playa" }, Things);
        }

        [Fact]
        public void DomainsAreAddedRenamedAndKeptWhileBooksUseThem()
        {
            var book = AddBook("Rayuela", "Julio Cortázar", "Romance");
            book.Language = "Español";
            // The book is saved with a language so that Español is in use when its deletion is
            // tried below.
            new BookService().SaveBook(book);
            Use("Configuración");
            Use("Géneros");
            Use("Romance");
            Use("DomainValue", "Novela");
            Use("Guardar");
            // Renaming a genre rewrites LiteraryGenre on the books that carry it.
            Assert.Equal("Novela", new BookService().GetBooks().Single().LiteraryGenre);
            Use("Novela");
            Use("Eliminar");
            Assert.Contains("Estás seguro de eliminar el género literario? [Seguro] [No]", Screen);
            Answer("Seguro");
            AssertAlert("No es posible eliminar el género literario porque tiene libros asociados");
            Back();
            Use("Agregar");
            Use("DomainValue", "Poesía");
            Use("Guardar");
            Assert.Contains("Poesía", Things);
            Use("Poesía");
            Use("Eliminar");
            Answer("Seguro");
            // A genre that no book uses is deleted.
            Assert.DoesNotContain("Poesía", Things);
            Back();

            Use("Idiomas");
            Use("Español");
            Use("Eliminar");
            Answer("Seguro");
            AssertAlert("No es posible eliminar el idioma porque tiene libros asociados");
            Back();
            Use("Agregar");
            Use("DomainValue", "Frances");
            Use("Guardar");
            Use("Frances");
            Use("DomainValue", "Francés");
            Use("Guardar");
            // Four seeded languages plus the renamed Francés make five, listed alphabetically
            // after the Agregar row.
            Assert.Equal(new[] { "Agregar", "Español", "Francés", "Ingles", "Italiano", "Portugues" }, Things);
            Back();

            Use("Editoriales");
            Use("Agregar");
            Use("DomainValue", "Sudamericana");
            Use("Guardar");
            // No editorial is seeded, so the one just added is the only entry.
            Assert.Equal(new[] { "Agregar", "Sudamericana" }, Things);
        }
    }
}
