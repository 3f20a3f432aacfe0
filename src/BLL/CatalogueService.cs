/*
 * Manages catalogue records and imports books from a downloaded semicolon-separated file. Saving
 * an existing catalogue also renames it in every book through BookService, and deleting is refused
 * while any book still names the catalogue. The import first parses every row into Book objects.
 * For each book it then creates any missing genre, editorial, language and catalogue entries, and
 * adds the book only when no book with that title exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using ElvaLin.DAL;
using ElvaLin.Model;

namespace ElvaLin.BLL
{
    public class CatalogueService
    {
        /// <summary>
        /// Both services are created once in the constructor and reused by every method of the
        /// instance; the BookService carries catalogue renames to books.
        /// </summary>
        DomainService domainService;
        BookService bookService;

        public CatalogueService()
        {
            domainService = new DomainService();
            bookService = new BookService();
        }

        public void Save(Catalogue catalogue)
        {
            using (var dao = new CatalogueDao())
            {
                if (catalogue.Id == -1)
                {
                    dao.Create(catalogue);
                }
                else
                {
                    // The old name must be read before dao.Save overwrites it, because books are
                    // found by the old name when the new one is copied to them.
                    string oldCatalogue = GetCatalogue(catalogue.Id).Name;
                    dao.Save(catalogue);
                    bookService.UpdateCatalogueForBooks(oldCatalogue, catalogue.Name);
                }
            }
        }

        public List<Catalogue> GetCatalogues()
        {
            using (var dao = new CatalogueDao())
            {
                return dao.GetCatalogues();
            }
        }

        /// <summary>
        /// Returns false and deletes nothing while any book counts under the catalogue's name.
        /// Returns true once the record is deleted.
        /// </summary>
        public bool Delete(Catalogue catalogue)
        {
            using (var dao = new BookDao())
            {
                if (dao.TotalBooksForCatalogue(catalogue.Name) < 1)
                {
                    using (var catalogueDao = new CatalogueDao())
                    {
                        catalogueDao.Delete(catalogue);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the file's line count with the header included, so a header plus three rows
        /// gives 4. Any exception, including one from a file with no lines, is caught and returns
        /// 0.
        /// </summary>
        public int DownloadCatalogue(string url)
        {
            int totalLines = 0;
            try
            {
                String path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Catalogue.csv";
                using (WebClient webclient = new WebClient())
                {
                    webclient.DownloadFile(url, path);
                }

                string[] lines = File.ReadAllLines(path, Encoding.UTF8);
                totalLines = lines.Length;

                List<Book> books = new List<Book>();
                int currentIndex = 0;

                // If the first line contains this marker, parsing and saving are skipped. The line
                // count is still returned and the downloaded file is not deleted.
                if (!lines[0].Contains("!-- vbe --"))
                {
                    foreach (string line in lines)
                    {
                        // Index 0 is the header and is skipped. Every other row must split into at
                        // least ten ';' fields in this order, or the index lookup throws.
                        if (currentIndex != 0)
                        {
                            string[] items = line.Split(';');

                            var book = new Book
                            {
                                Title = items[0],
                                Description = items[1],
                                Language = items[2],
                                LiteraryGenre = items[3],
                                Editorial = items[4],
                                Published = items[5],
                                Pages = items[6],
                                Catalogue = items[7],
                                Isbn = items[8],
                                Author = items[9]
                            };

                            books.Add(book);
                        }
                        currentIndex++;
                    }

                    // Parsing finishes before this loop starts, so a malformed row stops the
                    // import with nothing saved. A failure inside this loop keeps the books
                    // already saved but still returns 0.
                    foreach (Book book in books)
                    {
                        // Entries are looked up by type and name. Missing ones go through
                        // SaveDomain with Id -1, so they are created and get their type's avatar.
                        if (domainService.GetDomain("Genre", book.LiteraryGenre) == null)
                        {
                            var newDomain = new Domain
                            {
                                Id = -1,
                                Name = book.LiteraryGenre,
                                Type = "Genre",
                                Value = book.LiteraryGenre
                            };
                            domainService.SaveDomain(newDomain);
                        }

                        if (domainService.GetDomain("Editorial", book.Editorial) == null)
                        {
                            var newDomain = new Domain
                            {
                                Id = -1,
                                Name = book.Editorial,
                                Type = "Editorial",
                                Value = book.Editorial
                            };
                            domainService.SaveDomain(newDomain);
                        }

                        if (domainService.GetDomain("Language", book.Language) == null)
                        {
                            var newDomain = new Domain
                            {
                                Id = -1,
                                Name = book.Language,
                                Type = "Language",
                                Value = book.Language
                            };
                            domainService.SaveDomain(newDomain);
                        }

                        using (var dao = new CatalogueDao())
                        {
                            // Save with Id -1 takes the create branch, so a new catalogue triggers
                            // no rename of books.
                            if (dao.GetCatalogue(book.Catalogue) == null)
                            {
                                var newCat = new Catalogue
                                {
                                    Id = -1,
                                    Name = book.Catalogue
                                };
                                Save(newCat);
                            }
                        }

                        // Books with a title already stored are skipped, so importing the same
                        // file again adds no duplicates by title.
                        if (bookService.TotalBooksForTitle(book.Title) < 1)
                        {
                            book.Id = -1;
                            bookService.SaveBook(book);
                        }
                    }

                    System.IO.File.Delete(path);
                }
            }
            catch
            {
                totalLines = 0;
            }
            return totalLines;
        }

        public Catalogue GetCatalogue(int id)
        {
            using (var dao = new CatalogueDao())
            {
                return dao.GetCatalogue(id);
            }
        }
    }
}
