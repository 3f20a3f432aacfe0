using System.Linq;
using ElvaLin.BLL;
using ElvaLin.Model;
using Xunit;

namespace ElvaLin.Tests
{
    public class BookTests : AppTest
    {
        [Fact]
        public void ScanningABarcodeOnTheMainPageSearchesItsCode()
        {
            AddBook("Cien años de soledad", "Gabriel García Márquez", "Romance", isbn: "9780306406157");
            AddBook("Rayuela", "Julio Cortázar", "Romance", isbn: "9788437604572");

            Use("barcode.png");
            Use("Imagen del código de barras", BarcodePicture("9780306406157"));

            Assert.IsType<SearchResultPage>(Phone.Top);
            Assert.Contains("Cien años de soledad | Gabriel García Márquez | Casa", Screen);
            Assert.DoesNotContain("Rayuela", Screen);
        }
    }
}
