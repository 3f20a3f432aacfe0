using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ElvaLin.BLL;
using ElvaLin.Host;
using ElvaLin.Model;
using SkiaSharp;
using Xunit;
using ZXing;

// The database lives in the Personal folder under HOME, which each case sets for itself.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElvaLin.Tests
{
    /// <summary>
    /// Starts the app as stubs/Host does, on an empty HOME of its own, and drives the page on top
    /// through the numbers that the host's screen gives.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string Home = Directory.CreateTempSubdirectory("elvalin-").FullName;
        protected readonly StringWriter Output = new StringWriter();
        protected Phone Phone;

        protected AppTest()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
            App.domain = null;
            App.catalogue = null;
            App.firstPedaleoAdmob = true;
            Start();
        }

        protected string Personal => Path.Combine(Home, "Documents");
        protected string Screen => Phone.Screen();

        /// <summary>
        /// What the screen shows of each numbered thing, in order.
        /// </summary>
        protected string[] Things => Regex.Matches(Screen, @"^\[\d+\] (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

        protected void Start()
        {
            Phone = Phone.Start(Output);
        }

        /// <summary>
        /// Uses the thing of that name on the screen, with text for an input.
        /// </summary>
        protected void Use(string name, string text = null, int nth = 1)
        {
            Phone.Execute(Phone.Number(name, nth) + (text == null ? "" : " " + text));
        }

        protected void Answer(string line)
        {
            Phone.Execute(line);
        }

        protected void AssertAlert(string message)
        {
            Assert.Contains(": " + message + " [", Screen);
            Answer("");
        }

        protected void Back()
        {
            Phone.Execute("back");
        }

        /// <summary>
        /// Fills what NewBook requires: title, author and genre.
        /// </summary>
        protected void FillBook(string title, string author, string genre)
        {
            Use("Title", title);
            Use("Author", author);
            Use("Seleccione un género", genre);
        }

        protected Book AddBook(string title, string author, string genre, string catalogue = "Casa", string isbn = null)
        {
            var book = new Book { Id = -1, Title = title, Author = author, LiteraryGenre = genre, Catalogue = catalogue, Isbn = isbn };
            new BookService().SaveBook(book);
            return book;
        }

        protected void FillFriend(string name, string phone, string email, string genre)
        {
            Use("Name", name);
            Use("TelephoneNumber", phone);
            Use("Email", email);
            Use("Seleccione", genre);
            Use("Guardar");
        }

        protected User AddFriend(string name, string email)
        {
            var friend = new User { UserId = -1, Name = name, Email = email, TelephoneNumber = "555", Genre = "Amiga", Avatar = "friendGirl.png" };
            new UserService().Save(friend);
            return friend;
        }

        protected void Lend(Book book, User friend, DateTime returnDate)
        {
            new LoanService().Save(new Loan { UserId = friend.UserId, BookId = book.Id, ReturnDate = returnDate, RealReturnDate = returnDate }, book);
        }

        /// <summary>
        /// A PNG picture of an EAN-13 barcode, made with ZXing.Net's writer, as a camera would see it.
        /// </summary>
        protected string BarcodePicture(string code)
        {
            var writer = new BarcodeWriterPixelData { Format = BarcodeFormat.EAN_13 };
            writer.Options.Width = 300;
            writer.Options.Height = 120;
            var data = writer.Write(code);
            var info = new SKImageInfo(data.Width, data.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
            var path = Path.Combine(Home, code + ".png");
            using (var image = SKImage.FromPixelCopy(info, data.Pixels))
            using (var png = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                File.WriteAllBytes(path, png.ToArray());
            }
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Home, true);
        }
    }
}
