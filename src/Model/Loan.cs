/*
 * One loan of a book to a user, linked through BookId and UserId; an IsReturn value of false marks
 * the loan as still open.
 */
using System;

namespace ElvaLin.Model
{
    public class Loan
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public DateTime ReturnDate { get; set; }
        public int UserId { get; set; }
        public bool IsReturn { get; set; }
        public int BookId { get; set; }
        public DateTime RealReturnDate { get; set; }
    }
}
