/*
 * A catalogue row with an auto-incremented Id; Book.Catalogue holds a string, not this Id.
 */
namespace ElvaLin.Model
{
    public class Catalogue
    {        
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
    }
}
