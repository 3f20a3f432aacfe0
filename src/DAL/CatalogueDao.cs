/*
 * Stores Catalogue rows through BaseDao's connection and creates the table in the constructor
 * before any other call. The list is sorted by Name, and both lookups return the first matching
 * row, or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using ElvaLin.Model;

namespace ElvaLin.DAL
{
    public class CatalogueDao : BaseDao
    {
        public CatalogueDao() : base()
        {
            sqlconnection.CreateTable<Catalogue>();
        }

        public void Create(Catalogue catalogue)
        {
            sqlconnection.Insert(catalogue);
        }

        public void Save(Catalogue catalogue)
        {
            sqlconnection.Update(catalogue);
        }

        public void Delete(Catalogue catalogue)
        {
            sqlconnection.Delete(catalogue);
        }

        public List<Catalogue> GetCatalogues()
        {
            return sqlconnection.Table<Catalogue>().Select(t => t).OrderBy(x => x.Name).ToList();
        }

        public Catalogue GetCatalogue(string name)
        {
            // The name must match exactly; if two catalogues share a name, only the first row
            // found is returned.
            return sqlconnection.Table<Catalogue>().Select(t => t)
                                             .Where(x => x.Name.Equals(name))
                                             .FirstOrDefault();
        }

        public Catalogue GetCatalogue(int id)
        {
            return sqlconnection.Table<Catalogue>().Select(t => t)
                                             .Where(x => x.Id.Equals(id))
                                             .FirstOrDefault();
        }
    }
}
