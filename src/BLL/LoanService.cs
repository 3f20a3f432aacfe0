/*
 * Records book loans and returns, keeping the book's IsBorrowed flag and the loan records in step.
 * A new loan is stored, its book is saved as borrowed, and the borrower is emailed when their
 * address passes validation. A return clears the flag and closes every loan found for the book.
 * GetBorrowedBooks joins borrowed books with their loan and borrower data for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElvaLin.DAL;
using ElvaLin.Model;
using ElvaLin.Utilities;

namespace ElvaLin.BLL
{
    public class LoanService
    {
        BookService bookService;

        public LoanService()
        {
            bookService = new BookService();
        }

        /// <summary>
        /// Every loan found for the book is marked returned with the current time, not just the
        /// latest one.
        /// </summary>
        public void RecoveryBook(Book book)
        {
            book.IsBorrowed = false;
            bookService.SaveBook(book);

            using (var dao = new LoanDao())
            {
                List<Loan> loans = dao.GetLoanDataForBook(book);
                foreach (Loan loan in loans)
                {
                    loan.IsReturn = true;
                    loan.RealReturnDate = DateTime.Now;
                    dao.Save(loan);
                }
            }
        }

        /// <summary>
        /// IsBorrowed is set on the passed book in both branches, but the book is saved only for a
        /// new loan. A loan already marked returned is only updated, and no mail is sent.
        /// </summary>
        public void Save(Loan loan, Book book)
        {
            book.IsBorrowed = true;
            using (var dao = new LoanDao())
            {
                if (!loan.IsReturn)
                {
                    dao.Create(loan);
                    bookService.SaveBook(book);
                    this.NotifyFriend(loan, book);
                }
                else
                {
                    dao.Save(loan);
                }
            }
        }

        private void NotifyFriend(Loan loan, Book book)
        {
            User user;
            using (var dao = new UserDao())
            {
                user = dao.GetUserForId(loan.UserId);
            }

            StringBuilder body = new StringBuilder();
            body.Append("Hola ");
            body.Append(user.Name);
            body.Append("<br/><br/><br/>");
            body.Append("<p>");
            body.Append("Te he prestado el libro: ");
            body.Append(book.Title);
            body.Append(", espero tenerlo de regreso a mi biblioteca el día ");
            body.Append(loan.ReturnDate.ToShortDateString());
            body.Append(".<br/>");
            body.Append("Te recomiendo mi libro");
            body.Append("</p>");
            body.Append("<br/><br/><br/>");
            body.Append("Adiós");

            string subject = "AlteViaLibrary :: Te he prestado un libro, te lo recomiendo!!!";

            // Mail goes out only for a non-null address that MailHelper accepts; otherwise the
            // loan stands with no notice. The return date is written in the current culture's
            // short format.
            if (user.Email != null && MailHelper.IsValidEmail(user.Email))
            {
                MailHelper.SendMail(body.ToString(), user.Email, subject);
            }
        }

        public List<BookLoan> GetBorrowedBooks(String criteria)
        {
            List<BookLoan> booksLoan = new List<BookLoan>();

            List<Book> borrowedBooks;

            using (var dao = new LoanDao())
            {
                if (criteria.Length > 0)
                {
                    borrowedBooks = dao.GetBorrowedBooks(criteria);
                }
                else
                {
                    borrowedBooks = dao.GetBorrowedBooks();
                }

                using (var uDao = new UserDao())
                {
                    foreach (Book book in borrowedBooks)
                    {
                        BookLoan bLoan = Mapper.Map(book);
                        List<Loan> loan = dao.GetLoanDataForBook(book);
                        // Each loan overwrites the previous values. With two loans, the BookLoan
                        // keeps the return date and friend of the last one in the list.
                        foreach (Loan loanUser in loan)
                        {
                            bLoan.ReturnDate = loanUser.ReturnDate;
                            bLoan.Friend = uDao.GetUserForId(loanUser.UserId).Name;
                        }
                        booksLoan.Add(bLoan);
                    }
                }
                return booksLoan;
            }
        }
    }
}
