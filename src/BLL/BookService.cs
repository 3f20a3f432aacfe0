/*
 * Wraps book data access for the rest of the layer, opening a fresh BookDao in a using block for
 * each call so every query or write gets and releases its own data access object. Every write goes
 * through SaveBook, where an Id of -1 means create and any other Id means update. The rename,
 * use-count and repair helpers load a list of books, change each one and save it there one at a
 * time. ApplyPatch001 runs the two repair passes once, guarded by a flag stored through
 * DomainService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaLin.Model;
using ElvaLin.DAL;

namespace ElvaLin.BLL
{
    public class BookService
    {
        /// <summary>
        /// A null result from the DAO is turned into 0, so an empty store yields 0 and the nullable
        /// return never carries null.
        /// </summary>
        public int? GetMaxIdBook()
        {
            int? id;

            using (var dao = new BookDao())
            {
                id = dao.GetMaxIdBook();
            }

            if (!id.HasValue)
            {
                id = 0;
            }
            return id;
        }

        /// <summary>
        /// Id -1 marks a book not yet stored and sends it to CreateBook; any other Id is an update,
        /// so importers and creators must set Id to -1 first.
        /// </summary>
        public void SaveBook(Book book)
        {
            using (var dao = new BookDao())
            {
                if(book.Id == -1)
                {
                    dao.CreateBook(book);
                }
                else
                {
                    dao.SaveBook(book);
                }
            }
        }

        public List<Book> GetBooks()
        {
            using (var dao = new BookDao())
            {
                return dao.GetBooks();
            }
        }

        public List<Book> GetBooks(String searchCriteria)
        {
            using (var dao = new BookDao())
            {
                return dao.GetBooks(searchCriteria);
            }
        }

        public int TotalBooksForTitle(String title)
        {
            using (var dao = new BookDao())
            {
                return dao.TotalBooksForTitle(title);
            }
        }

        public List<Book> GetBooksForGenre(string genre)
        {
            using (var dao = new BookDao())
            {
                return dao.GetBooksForGenre(genre);
            }
        }

        public void DeleteBook(Book book)
        {
            using (var dao = new BookDao())
            {
                dao.DeleteBook(book);
            }
        }

        public int GetUsesforBook(Book b)
        {
            using (var dao = new BookDao())
            {
                return dao.GetUsesforBook(b);
            }
        }

        /// <summary>
        /// Counts from the stored value, not b.Uses, so a stale in-memory count is ignored: stored
        /// 4 becomes 5. The whole book is then saved with its other in-memory fields as they are.
        /// </summary>
        public void IncrementUses(Book b)
        {
            int uses = GetUsesforBook(b);
            uses++;
            b.Uses = uses;
            SaveBook(b);
        }

        public List<Book> GetBooksForCatalogue(string catalogue)
        {
            using (var dao = new BookDao())
            {
                return dao.GetBooksForCatalogue(catalogue);
            }
        }

        /// <summary>
        /// Loads every book with the old genre and saves each one separately; an empty list changes
        /// nothing. UpdateCatalogueForBooks below does the same for catalogues.
        /// </summary>
        public void UpdateGenreForBooks(string oldGenre, String newGenre)
        {
            List<Book> books = GetBooksForGenre(oldGenre);
            foreach(var book in books)
            {
                book.LiteraryGenre = newGenre;
                SaveBook(book);
            }
        }

        public void UpdateCatalogueForBooks(string oldCatalogue, String newCatalogue)
        {
            List<Book> books = GetBooksForCatalogue(oldCatalogue);
            foreach (var book in books)
            {
                book.Catalogue = newCatalogue;
                SaveBook(book);
            }
        }

        /// <summary>
        /// The flag is written only after both fixes. If either fix throws, the flag stays unset
        /// and the whole patch runs again on the next call.
        /// </summary>
        public void ApplyPatch001()
        {
            var domainService = new DomainService();
            if (!domainService.IsAppliedPatch001())
            {
                FixBookWithoutGenre();
                FixBookWithoutCatalogue();
                domainService.SavePatch001Applied();
            }
        }

        private void FixBookWithoutGenre()
        {
            Boolean unlinkFound = false;
            var domainService = new DomainService();

            List<Domain> genres = domainService.GetAllGenres();

            List<Book> books = GetBooks();

            List<String> differentGenres = new List<String>();

            // Grouping by genre and keeping the first book of each group gives one book per
            // distinct genre value, so each value is checked once.
            var distinctBooks = books.GroupBy(x => x.LiteraryGenre).Select(x => x.First());

            foreach(Book book in distinctBooks)
            {
                // Equals is an exact, case-sensitive match. With books in Romance and Poesía and
                // only a Romance domain, Poesía goes into differentGenres.
                int total = genres.Where(x => x.Name.Equals(book.LiteraryGenre)).Count();
                if(total < 1)
                {
                    differentGenres.Add(book.LiteraryGenre);
                }
            }

            // Books are reloaded for each unmatched genre and moved to the literal "Sin Género". A
            // domain with that name is created afterwards only if at least one book moved.
            foreach(string genre in differentGenres)
            {
                List<Book> booksForGenre = GetBooksForGenre(genre);
                foreach(Book b in booksForGenre)
                {
                    unlinkFound = true;
                    b.LiteraryGenre = "Sin Género";
                    SaveBook(b);
                }
            }

            if(unlinkFound)
            {
                var domain = new Domain
                {
                    Id = -1,
                    Name = "Sin Género",
                    Value = "Sin Género",
                    Type = "Genre"
                };
                domainService.SaveDomain(domain);
            }

        }

        private void FixBookWithoutCatalogue()
        {

            CatalogueService catalogueService = new CatalogueService();

            List<Catalogue> catalogues = catalogueService.GetCatalogues();

            List<Book> books = GetBooks();

            List<String> differentCatalogues = new List<String>();

            // Uses the same distinct-value check against catalogue names. Books in unmatched
            // catalogues move to "Virtual", and no catalogue record is created for that name.
            var distinctBooks = books.GroupBy(x => x.Catalogue).Select(x => x.First());

            foreach (Book book in distinctBooks)
            {
                int total = catalogues.Where(x => x.Name.Equals(book.Catalogue)).Count();
                if (total < 1)
                {
                    differentCatalogues.Add(book.Catalogue);
                }
            }

            foreach (string catalogue in differentCatalogues)
            {
                List<Book> booksForCatalogue = GetBooksForCatalogue(catalogue);
                foreach (Book b in booksForCatalogue)
                {
                    b.Catalogue = "Virtual";
                    SaveBook(b);
                }
            }
        }
    }
}
