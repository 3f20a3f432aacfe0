/*
 * Tests the catalogue download screen under Configuración. A URL typed into txturl is fetched by
 * Descargar as a semicolon-separated file, and each new row becomes a book. Any language, genre,
 * editorial or library value it names that is missing is added. One test reads a local file
 * through a file URI after a failed fetch; the other serves the file from a TCP server on loopback
 * to show that the Xamarin.Forms main thread keeps running during the download.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElvaLin.BLL;
using Xamarin.Forms;
using Xunit;

namespace ElvaLin.Tests
{
    public class CatalogueDownloadTests : AppTest
    {
        [Fact]
        public void DownloadImportsNewBooksWithTheirValuesAndSkipsKnownTitles()
        {
            // The title already stored makes the first data row of the file a known title, which
            // must be skipped.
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
            // A fetch from this address fails, so the error alert appears and nothing is imported.
            Use("txturl", "http://127.0.0.1:9/catalogo.csv");
            Use("Descargar");
            AssertAlert("Ops, no fue posible procesar el archivo verifique que se encuentre disponible");
            Use("txturl", new Uri(csv).AbsoluteUri);
            Use("Descargar");
            // The expected count equals the file's line count, header and skipped row included: 3
            // here and 2 in the next test. The double space is part of the message.
            AssertAlert("Se procesaron 3  registros con éxito");

            Assert.IsType<MainPage>(Phone.Top);
            var books = new BookService().GetBooks();
            // Rayuela is not duplicated and keeps its own values; only the new title is added
            // after it.
            Assert.Equal(new[] { "Rayuela", "Pedro Páramo" }, books.Select(b => b.Title));
            var imported = books[1];
            Assert.Equal(("Comala", "Aleman", "Realismo mágico", "FCE", "1955", "124", "Oficina", "222", "Juan Rulfo"),
                (imported.Description, imported.Language, imported.LiteraryGenre, imported.Editorial, imported.Published, imported.Pages, imported.Catalogue, imported.Isbn, imported.Author));
            var domains = new DomainService();
            // Values that were not yet known are created as domains during the import.
            Assert.NotNull(domains.GetDomain("Genre", "Realismo mágico"));
            Assert.NotNull(domains.GetDomain("Editorial", "FCE"));
            Assert.NotNull(domains.GetDomain("Language", "Aleman"));
            // Libraries named in the file are created as well, in the order the rows name them.
            Assert.Equal(new[] { "Casa", "Oficina" }, new CatalogueService().GetCatalogues().Select(c => c.Name));
        }

        [Fact]
        public void DownloadLeavesTheMainThreadFreeWhileItRuns()
        {
            // A web server that answers only after the phone's main thread has run a step of its own.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint to
            // build the URL.
            listener.Start();
            var mainThreadFree = false;
            var server = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var request = new StreamReader(stream);
                    // Reads the request headers up to the blank line before answering.
                    while (request.ReadLine()?.Length > 0) { }
                    var ran = new ManualResetEventSlim();
                    // The server queues a step on the main thread and waits up to 5 seconds for
                    // it. The flag is true only if the main thread ran that step while the app was
                    // still waiting for the response.
                    Device.BeginInvokeOnMainThread(ran.Set);
                    mainThreadFree = ran.Wait(TimeSpan.FromSeconds(5));
                    var body = Encoding.UTF8.GetBytes("Title;Description;Language;Genre;Editorial;Published;Pages;Catalogue;Isbn;Author\n"
                        + "Pedro Páramo;Comala;Español;Romance;FCE;1955;124;Casa;222;Juan Rulfo\n");
                    // Content-Length and Connection: close let the client know where the body
                    // ends.
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(body);
                }
            });
            Use("Configuración");
            Use("Descarga de Catalogos");
            Use("txturl", "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/catalogo.csv");
            Use("Descargar");

            AssertAlert("Se procesaron 2  registros con éxito");
            // Waiting for the server makes the flag final before it is asserted and surfaces any
            // server exception.
            server.Wait();
            listener.Stop();
            Assert.True(mainThreadFree);
        }
    }
}
