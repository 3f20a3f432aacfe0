using System;
using System.IO;
using System.Linq;
using ElvaLin.BLL;
using Xunit;

namespace ElvaLin.Tests
{
    public class CatalogueDownloadTests : AppTest
    {
        [Fact]
        public void DownloadImportsNewBooksWithTheirValuesAndSkipsKnownTitles()
        {
            AddBook("Rayuela", "Julio Cortázar", "Romance");
            var csv = Path.Combine(Home, "catalogo.csv");
            File.WriteAllLines(csv, new[]
            {
                "Title;Description;Language;Genre;Editorial;Published;Pages;Catalogue;Isbn;Author",
                "Rayuela;Otra;Español;Romance;Sudamericana;1963;600;Casa;111;Julio Cortázar",
                "Pedro Páramo;Comala;Aleman;Realismo mágico;FCE;1955;124;Oficina;222;Juan Rulfo",
            });
            Use("Configuración");
            Use("Descarga de Catalogos");
            Use("txturl", "http://127.0.0.1:9/catalogo.csv");
            Use("Descargar");
            AssertAlert("Ops, no fue posible procesar el archivo verifique que se encuentre disponible");
            Use("txturl", new Uri(csv).AbsoluteUri);
            Use("Descargar");
            AssertAlert("Se procesaron 3  registros con éxito");

            Assert.IsType<MainPage>(Phone.Top);
            var books = new BookService().GetBooks();
            Assert.Equal(new[] { "Rayuela", "Pedro Páramo" }, books.Select(b => b.Title));
            var imported = books[1];
            Assert.Equal(("Comala", "Aleman", "Realismo mágico", "FCE", "1955", "124", "Oficina", "222", "Juan Rulfo"),
                (imported.Description, imported.Language, imported.LiteraryGenre, imported.Editorial, imported.Published, imported.Pages, imported.Catalogue, imported.Isbn, imported.Author));
            var domains = new DomainService();
            Assert.NotNull(domains.GetDomain("Genre", "Realismo mágico"));
            Assert.NotNull(domains.GetDomain("Editorial", "FCE"));
            Assert.NotNull(domains.GetDomain("Language", "Aleman"));
            Assert.Equal(new[] { "Casa", "Oficina" }, new CatalogueService().GetCatalogues().Select(c => c.Name));
        }
    }
}
