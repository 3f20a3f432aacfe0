/*
 * A Book plus the borrower's name and return date; Mapper converts between the two types.
 */
using System;

namespace ElvaLin.Model
{
    public class BookLoan : Book
    {
        public string Friend { get; set; }
        public DateTime ReturnDate { get; set; }
    }
}
