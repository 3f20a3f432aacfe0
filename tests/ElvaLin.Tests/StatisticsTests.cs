/*
 * Tests the statistics page and the StadisticService, CategoryService and BookService queries
 * behind it. The data is two libraries saved through CatalogueService and three books spread over
 * them.
 */
using System;
using System.Linq;
using ElvaLin.BLL;
using ElvaLin.Model;
using Xunit;

namespace ElvaLin.Tests
{
    public class StatisticsTests : AppTest
    {
        void AddLibraries()
        {
            new CatalogueService().Save(new Catalogue { Id = -1, Name = "Casa" });
            new CatalogueService().Save(new Catalogue { Id = -1, Name = "Oficina" });
        }

        [Fact]
        public void StatisticsShowBooksPerLibraryAndLentAndOverdueCounts()
        {
            AddLibraries();
            var rayuela = AddBook("Rayuela", "Julio Cortázar", "Romance", "Casa");
            AddBook("Ficciones", "Jorge Luis Borges", "Misterio", "Casa");
            var aleph = AddBook("El Aleph", "Jorge Luis Borges", "Misterio", "Oficina");
            var ana = AddFriend("Ana", "ana@example.com");
            // A due time an hour ago counts as overdue and one a day ahead does not, giving 2 lent
            // and 1 overdue.
            Lend(rayuela, ana, DateTime.Now.AddHours(-1));
            Lend(aleph, ana, DateTime.Now.AddDays(1));

            Use("Estadísticas");

            Assert.Contains("-- Bibliotecas --\nLibros por biblioteca\n[1] Casa 2\n[2] Oficina 1\n"
                + "-- Préstamos --\nLibros prestados y Préstamos vencidos\n[3] Prestados 2\n[4] Vencidos 1\n", Screen);
        }

        [Fact]
        public void ServiceCallsCountTheStoredBooks()
        {
            // With no books stored, GetMaxIdBook gives 0.
            Assert.Equal(0, new BookService().GetMaxIdBook());
            AddLibraries();
            AddBook("Rayuela", "Julio Cortázar", "Romance", "Casa");
            AddBook("Ficciones", "Jorge Luis Borges", "Misterio", "Casa");
            var aleph = AddBook("El Aleph", "Jorge Luis Borges", "Misterio", "Oficina");
            var stadistics = new StadisticService();

            // Counts per genre are expected as Misterio 2 and Romance 1, in that order.
            Assert.Equal(new[] { ("Misterio", 2), ("Romance", 1) }, stadistics.GetDataChartBookByGenre().Select(s => (s.Name, s.Value)));
            // Although 'Casa' is passed, the result holds an entry for each library, keyed here by
            // name, and zero counts are dropped before comparing.
            var byCatalogue = stadistics.GetDataChartBooksByGenreByCatalogue("Casa")
                .ToDictionary(c => c.catalogue.Name, c => c.stadistics.Where(s => s.Value > 0).Select(s => (s.Name, s.Value)));
            Assert.Equal(new[] { ("Misterio", 1), ("Romance", 1) }, byCatalogue["Casa"]);
            Assert.Equal(new[] { ("Misterio", 1) }, byCatalogue["Oficina"]);
            Assert.Equal(new[] { "Últimas adquisiciones", "Favoritos", "En Préstamo", "Los más prestados" },
                new CategoryService().GetAllCategories().Select(c => c.Name));
            // After the three adds, the highest id is the last book's id.
            Assert.Equal(aleph.Id, new BookService().GetMaxIdBook());
        }
    }
}
