/*
 * Keeps Domain rows that share one table and differ by their Type string; the constructor creates
 * the table before any other call. Listing filters on an exact Type and sorts by Name, and each
 * lookup returns the first match or null.
 */
using System.Collections.Generic;
using System.Linq;
using ElvaLin.Model;

namespace ElvaLin.DAL
{
    public class DomainDao : BaseDao
    {
        public DomainDao() : base()
        {            
            sqlconnection.CreateTable<Domain>();
        }

        public void CreateDomain(Domain domain)
        {
            sqlconnection.Insert(domain);
        }

        public void UpdateDomain(Domain domain)
        {
            sqlconnection.Update(domain);
        }        

        public List<Domain> GetDomains(string type)
        {
            // A type that no row has gives an empty list, not null.
            return sqlconnection.Table<Domain>().Select(t => t)
                                                .Where(x => x.Type.Equals(type))
                                                .OrderBy(p => p.Name).ToList();
        }

        public void DeleteDomain(Domain domain)
        {
            sqlconnection.Delete(domain);            
        }

        /* Get the domain for the name parameter */
        public Domain GetDomain(string type, string name)
        {
            // The same name under two types means two different rows, so both the type and the
            // name must match.
            return sqlconnection.Table<Domain>().Select(t => t)
                                 .Where(x => x.Type.Equals(type) && x.Name.Equals(name))                                                
                                 .FirstOrDefault();            
        }

        /* Get the domain for the id parameter */
        public Domain GetDomain(int id)
        {
            return sqlconnection.Table<Domain>().Select(t => t)
                                 .Where(x => x.Id.Equals(id))                                                
                                 .FirstOrDefault();
        }
    }
}
