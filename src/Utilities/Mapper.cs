/*
 * Converts between Book and its subclass BookLoan by copying the fourteen shared properties one by
 * one into a new object, leaving the input unchanged. PicturePath needs no copy, because it is
 * computed from Picture. A null argument throws at the first property read.
 */
namespace ElvaLin.Utilities
{
    public static class Mapper
    {
        /// <summary>
        /// Copies every Book column; Friend and ReturnDate are left out.
        /// </summary>
        public static Model.Book Map(Model.BookLoan bookLoan)
        {
            var book = new Model.Book();

            // Id is copied so that the Book keeps its primary key; sqlite-net's Update and Delete
            // find the row by that key, so an Id of 0 would match no row.
            book.Id = bookLoan.Id;
            book.Description = bookLoan.Description;
            book.Language = bookLoan.Language;
            book.LiteraryGenre = bookLoan.LiteraryGenre;
            book.Editorial = bookLoan.Editorial;
            book.Published = bookLoan.Published;
            book.Pages = bookLoan.Pages;
            book.Catalogue = bookLoan.Catalogue;
            book.Isbn = bookLoan.Isbn;
            book.Author = bookLoan.Author;
            book.Title = bookLoan.Title;
            book.Picture = bookLoan.Picture;
            // IsBorrowed and Uses are copied too, so saving the Book keeps the loan flag and the
            // use count.
            book.IsBorrowed = bookLoan.IsBorrowed;
            book.Uses = bookLoan.Uses;

            return book;
        }
        #region Mapper to convert one object model to another
        /// <summary>
        /// Copies the shared Book columns only; Friend and ReturnDate are not set from the book.
        /// </summary>
        public static Model.BookLoan Map(Model.Book book)
        {
            // Friend starts as null and ReturnDate as DateTime.MinValue until the caller sets
            // them.
            var bookLoan = new Model.BookLoan();

            bookLoan.Id = book.Id;
            bookLoan.Description = book.Description;
            bookLoan.Language = book.Language;
            bookLoan.LiteraryGenre = book.LiteraryGenre;
            bookLoan.Editorial = book.Editorial;
            bookLoan.Published = book.Published;
            bookLoan.Pages = book.Pages;
            bookLoan.Catalogue = book.Catalogue;
            bookLoan.Isbn = book.Isbn;
            bookLoan.Author = book.Author;
            bookLoan.Title = book.Title;
            bookLoan.Picture = book.Picture;
            bookLoan.IsBorrowed = book.IsBorrowed;
            bookLoan.Uses = book.Uses;

            return bookLoan;
        }
        #endregion
    }
}
