/*
 * A user row keyed by UserId, which SQLite auto-increments; Loan.UserId and UserDao.GetUserForId
 * use this key, while searching and sorting use Name.
 */
namespace ElvaLin.Model
{
    public class User
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int UserId { get; set; }
        public string Name { get; set; }
        public string TelephoneNumber { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Observations { get; set; }
        public string Genre { get; set; }
        public string Avatar { get; set; }
    }
}
