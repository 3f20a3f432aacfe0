/*
 * Records loans in the Loan table, but the borrowed-book lists and the borrowed total read the
 * Book table's IsBorrowed flag, so a new Loan appears there only once that flag is set too. The
 * constructor creates only the Loan table; the Book queries need the table that BookDao's
 * constructor creates.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaLin.Model;

namespace ElvaLin.DAL
{
    public class LoanDao : BaseDao
    {
        public LoanDao() : base()
        {
            sqlconnection.CreateTable<Loan>();
        }

        public void Create(Loan loan)
        {
            sqlconnection.Insert(loan);
        }

        public void Save(Loan loan)
        {
            sqlconnection.Update(loan);
        }

        public List<Book> GetBorrowedBooks()
        {                        
            return sqlconnection.Table<Book>().Select(t => t).Where(x=> x.IsBorrowed == true)
                                        .OrderBy(x => x.Title).ToList();
        }

        /// <summary>
        /// Uses the same four-field, case-insensitive match as BookDao.GetBooks, limited to
        /// borrowed books and returned unsorted.
        /// </summary>
        public List<Book> GetBorrowedBooks(String criteria)
        {
            return sqlconnection.Table<Book>().Select(t => t)
                                  .Where(x => x.IsBorrowed == true)
                                  .Where(p => p.Title.ToUpper().Contains(criteria.ToUpper()) ||
                                              p.Author.ToUpper().Contains(criteria.ToUpper()) ||
                                              (p.Isbn ?? string.Empty).ToUpper().Contains(criteria.ToUpper()) ||
                                              (p.Catalogue ?? string.Empty).ToUpper().Contains(criteria.ToUpper())).ToList();
        }

        /// <summary>
        /// Only open loans (IsReturn false) for the book's Id are returned; if a book has several
        /// open loans, all of them come back.
        /// </summary>
        public List<Loan> GetLoanDataForBook(Book book)
        {            
            return sqlconnection.Table<Loan>().Select(t => t)
                                        .Where(x => x.IsReturn == false && x.BookId == book.Id).ToList();
        }

        public int TotalBorrowedBooks()
        {
            return sqlconnection.Table<Book>().Where(x => x.IsBorrowed == true).Count();
        }

        /// <summary>
        /// IsReturn is not filtered, so returned loans count as well; for example, two returned
        /// loans and one open loan give 3.
        /// </summary>
        public int TotalBorrowedBooksForUser(int userId)
        {
            return sqlconnection.Table<Loan>().Where(x => x.UserId == userId).Count();
        }
    }
}
