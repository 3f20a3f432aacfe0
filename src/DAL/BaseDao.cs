/*
 * Opens one SQLite connection per instance to a database file in the user's personal folder; each
 * derived DAO queries through the protected connection, and Dispose closes it and ignores any
 * error from closing.
 */
using SQLite;
using System;

namespace ElvaLin.DAL
{
    public class BaseDao : IDisposable
    {
        protected string DatabasePath
        {
            get
            {
                var sqliteFilename = "gpilibrary.db3";

                string docsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                var path = System.IO.Path.Combine(docsFolder, sqliteFilename);

                return path;
            }
        }

        protected SQLiteConnection sqlconnection;

        public BaseDao()
        {
            // The second argument makes sqlite-net store DateTime values as ticks, which covers
            // the Loan dates.
            sqlconnection = new SQLiteConnection(DatabasePath, true);
        }

        public void Dispose()
        {
            if (sqlconnection != null)
            {
                try
                {
                    sqlconnection.Close();
                }
                catch
                {

                }
            }
        }
    }
}
