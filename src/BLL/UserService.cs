/*
 * Business layer for friends that hands each call to a UserDao, or to a LoanDao when deleting,
 * inside a using block, so every DAO is disposed before the method returns and none is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using ElvaLin.DAL;
using ElvaLin.Model;

namespace ElvaLin.BLL
{
    public class UserService
    {
        public List<User> GetUsers()
        {
            using (var dao = new UserDao())
            {
                return dao.GetUsers();
            }
        }

        public List<User> GetUsers(String criteria)
        {
            using (var dao = new UserDao())
            {
                return dao.GetUsers(criteria);
            }
        }

        public void Save(User user)
        {
            using (var dao = new UserDao())
            {
                // UserId -1 marks a new friend; any other id updates an existing row.
                if (user.UserId == -1)
                {
                    dao.Create(user);
                }
                else
                {
                    dao.Save(user);
                }
            }
        }

        /// <summary>
        /// Returns false and deletes nothing while any loan names this friend.
        /// </summary>
        public bool DeleteUser(User user)
        {
            using (var dao = new LoanDao())
            {
                // Below 1 means no loan names this friend; only then is a UserDao opened, while
                // the LoanDao is still open, to delete the row.
                if (dao.TotalBorrowedBooksForUser(user.UserId) < 1)
                {
                    using (var userDao = new UserDao())
                    {
                        userDao.Delete(user);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
