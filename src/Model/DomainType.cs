/*
 * Wraps a single Type string and carries no SQLite attributes.
 */
namespace ElvaLin.Model
{
    public class DomainType
    {        
        public string Type { get; set; }
    }
}
