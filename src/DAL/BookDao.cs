/*
 * Reads and writes Book rows through the connection that BaseDao opens, and creates the table in
 * the constructor so that every later query finds it. Writes pass the object straight to
 * sqlite-net, which matches updates and deletes by the Id primary key. Queries build LINQ over
 * Table<Book>() and run it through ToList, Count, Max or FirstOrDefault. The filters on genre,
 * catalogue, editorial, language and title use exact equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using ElvaLin.Model;

namespace ElvaLin.DAL
{
    public class BookDao : BaseDao
    {
        public BookDao() : base()
        {
            // CreateTable adds the table, or any missing columns, and keeps existing rows; it runs
            // for every new BookDao.
            sqlconnection.CreateTable<Book>();
        }

        public void CreateBook(Book book)
        {
            // sqlite-net writes the new auto-incremented Id back into book.
            sqlconnection.Insert(book);
        }

        public void SaveBook(Book book)
        {
            // The row is matched by book.Id; if no row has that Id, nothing changes.
            sqlconnection.Update(book);
        }

        public List<Book> GetBooks()
        {            
            // Select(t => t) keeps whole rows; the full table comes back in no set order.
            return sqlconnection.Table<Book>().Select(t => t).ToList();
        }

        public List<Book> GetBooksForGenre(string genre)
        {
            // The most-used books come first, for example Uses 7, 3, 0.
            return sqlconnection.Table<Book>().Select(t => t).Where(x => x.LiteraryGenre.Equals(genre)).OrderByDescending(x => x.Uses).ToList();
        }

        public int? GetMaxIdBook()
        {            
            // Max over an empty table yields null.
            return sqlconnection.Table<Book>().Max(x => (int?)x.Id);
        }

        public int TotalBooksForCatalogue(string catalogue)
        {
            return sqlconnection.Table<Book>().Where(x => x.Catalogue.Equals(catalogue)).Count();
        }

        public List<Book> GetBooks(string searchCriteria)
        {
            // Case-insensitive substring match on four fields; ISBN and library are optional, so
            // a null there is read as empty. A null criteria can fail.
            return sqlconnection.Table<Book>().Select(t => t).Where(p => p.Title.ToUpper().Contains(searchCriteria.ToUpper()) || 
                                                                         p.Author.ToUpper().Contains(searchCriteria.ToUpper()) || 
                                                                         (p.Isbn ?? string.Empty).ToUpper().Contains(searchCriteria.ToUpper()) || 
                                                                         (p.Catalogue ?? string.Empty).ToUpper().Contains(searchCriteria.ToUpper())).ToList();
        }

        public int TotalBooksForGenre(string genre)
        {
            return sqlconnection.Table<Book>().Where(x => x.LiteraryGenre.Equals(genre)).Count();
        }

        public int TotalBooksForEditorial(string editorial)
        {
            return sqlconnection.Table<Book>().Where(x => x.Editorial.Equals(editorial)).Count();
        }

        public int TotalBooksForLanguage(string language)
        {
            return sqlconnection.Table<Book>().Where(x => x.Language.Equals(language)).Count();
        }

        public int TotalBooksByGenreByCatalogue(string genre, string catalogue)
        {
            // A book counts only if both its genre and its catalogue match exactly.
            return sqlconnection.Table<Book>().Where(x => x.LiteraryGenre.Equals(genre) && x.Catalogue.Equals(catalogue)).Count();
        }

        public int TotalBooksForTitle(string title)
        {
            return sqlconnection.Table<Book>().Where(x => x.Title.Equals(title)).Count();
        }

        public void DeleteBook(Book book)
        {
            sqlconnection.Delete(book);
        }

        public int GetUsesforBook(Book b)
        {
            int ret = 0;
            // Uses is read from the stored row, not from b, so unsaved changes to b.Uses are
            // ignored; if no row has that Id, the result is 0.
            var v = sqlconnection.Table<Book>()
                                 .Select(t => t)
                                 .Where(p => p.Id == b.Id)
                                 .FirstOrDefault();

            if (v != null) {
                ret = v.Uses;
            }

            return ret;
        }

        public List<Book> GetBooksForCatalogue(string catalogue)
        {
            // An exact match, so catalogue "A" does not return books in "Art".
            return sqlconnection.Table<Book>().Select(t => t)
                                              .Where(p => p.Catalogue == catalogue).ToList();
            
        }
    }
}
