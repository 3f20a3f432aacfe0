/*
 * Manages User rows through BaseDao's connection and creates the table in the constructor. Both
 * lists are sorted by Name, and the search keeps users whose Name contains the criteria, ignoring
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaLin.Model;

namespace ElvaLin.DAL
{
    public class UserDao : BaseDao
    {
        public UserDao() : base()
        {
            sqlconnection.CreateTable<User>();
        }


        public void Create(User user)
        {
            sqlconnection.Insert(user);
        }

        public void Save(User user)
        {
            sqlconnection.Update(user);
        }

        public void Delete(User user)
        {
            sqlconnection.Delete(user);
        }

        public List<User> GetUsers()
        {
            return sqlconnection.Table<User>().Select(t => t).OrderBy(x => x.Name).ToList();
        }

        public List<User> GetUsers(String criteria)
        {
            return sqlconnection.Table<User>().Select(t => t)
                                .Where(x => x.Name.ToUpper().Contains(criteria.ToUpper()))
                                .OrderBy(x => x.Name).ToList();
        }

        public User GetUserForId(int id)
        {
            // UserId is the primary key, so at most one row matches and the OrderBy changes
            // nothing; the result is null when no user has the id.
            return sqlconnection.Table<User>().Select(t => t)
                                              .Where(x => x.UserId == id)
                                              .OrderBy(x => x.Name).FirstOrDefault();
        }
    }
}
