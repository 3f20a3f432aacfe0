/*
 * Named value rows grouped by their Type string; DomainDao filters them by Type and orders them by
 * Name.
 */
namespace ElvaLin.Model
{
    public class Domain
    {        
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
        public string Avatar { get; set; }
    }
}
