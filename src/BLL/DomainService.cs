/*
 * Manages typed lookup entries (genres, languages, editorials) and marker entries that record
 * one-time setup steps, all stored through DomainDao. SaveDomain is the write path for lookup
 * entries. It sets an avatar by type and, when an existing genre is renamed, rewrites that genre
 * on every book through BookService. First-use seeding and the Patch001 flag follow one pattern:
 * check for a marker whose Value is "1", do the work, then store the marker directly with
 * CreateDomain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaLin.DAL;
using ElvaLin.Model;

namespace ElvaLin.BLL
{
    public class DomainService
    {
        /// <summary>
        /// Assigned only in SaveDomain's genre-rename branch.
        /// </summary>
        BookService bookService;

        public List<Domain> GetAllGenres()
        {
            using (var dao = new DomainDao())
            {
                return dao.GetDomains("Genre");
            }
        }

        public List<Domain> GetAllLanguages()
        {
            using (var dao = new DomainDao())
            {
                return dao.GetDomains("Language");
            }
        }

        public List<Domain> GetAllEditorials()
        {
            using (var dao = new DomainDao())
            {
                return dao.GetDomains("Editorial");
            }
        }

        /// <summary>
        /// The inner join emits a genre once for each book whose LiteraryGenre equals the genre's
        /// Value, so a genre with three books appears three times as the same object. Distinct
        /// collapses these repeats, and genres with no books are left out.
        /// </summary>
        public List<Domain> GetGenresWithBooks()
        {
            List<Domain> genres = GetAllGenres();
            BookService service = new BookService();
            List<Book> books = service.GetBooks();

            var query = from ge in genres
                        join bo in books
                        on ge.Value equals bo.LiteraryGenre
                        select ge;

            return query.Distinct().ToList();
        }

        /// <summary>
        /// The marker is saved only after both seeding steps, so if seeding throws, the next call
        /// seeds again.
        /// </summary>
        public void FillDomainsFirstUse()
        {
            if(this.IsFirstUse())
            {
                this.FillDefaultGenres();
                this.FillLanguages();
                this.SaveFirstUse();
            }
        }

        /// <summary>
        /// Id -1 sends each entry down SaveDomain's create branch, which also sets the language
        /// avatar; FillDefaultGenres does the same for genres.
        /// </summary>
        private void FillLanguages()
        {
            List<Domain> languages = new List<Domain>();
            languages.Add(new Domain { Name = "Español", Value = "Español", Type = "Language" });
            languages.Add(new Domain { Name = "Ingles", Value = "Ingles", Type = "Language" });
            languages.Add(new Domain { Name = "Portugues", Value = "Portugues", Type = "Language" });
            languages.Add(new Domain { Name = "Italiano", Value = "Italiano", Type = "Language" });

            foreach (Domain language in languages)
            {
                language.Id = -1;
                this.SaveDomain(language);
            }
        }

        private void FillDefaultGenres()
        {
            List<Domain> genres = new List<Domain>();

            genres.Add(new Domain { Name = "Autoayuda", Value = "Autoayuda", Type = "Genre" });
            genres.Add(new Domain { Name = "Romance", Value = "Romance", Type = "Genre" });
            genres.Add(new Domain { Name = "Misterio", Value = "Misterio", Type = "Genre" });
            genres.Add(new Domain { Name = "Suspenso", Value = "Suspenso", Type = "Genre" });
            genres.Add(new Domain { Name = "Negocios", Value = "Negocios", Type = "Genre" });
            genres.Add(new Domain { Name = "Juvenil", Value = "Juvenil", Type = "Genre" });
            genres.Add(new Domain { Name = "Ciencia Ficción", Value = "Ciencia Ficción", Type = "Genre" });
            genres.Add(new Domain { Name = "No Ficción", Value = "No Ficción", Type = "Genre" });

            foreach(Domain genre in genres)
            {
                genre.Id = -1;
                this.SaveDomain(genre);
            }
        }

        /// <summary>
        /// Any stored SecondUse entry with Value "1" marks setup as done. With no entries, or none
        /// with that value, this is still first use.
        /// </summary>
        public bool IsFirstUse()
        {
            bool isFirstUse = true;
            using (var dao = new DomainDao())
            {
                List<Domain> domains = dao.GetDomains("SecondUse");
                foreach (var domain in domains)
                {
                    if (domain.Value.CompareTo("1") == 0)
                    {
                        isFirstUse = false;
                    }
                }
            }
            return isFirstUse;
        }

        /// <summary>
        /// Written with CreateDomain directly, bypassing SaveDomain, so no avatar is set and the Id
        /// is not checked. SavePatch001Applied stores its marker the same way.
        /// </summary>
        private void SaveFirstUse()
        {
            using(var dao = new DomainDao())
            {
                Domain secondUse = new Domain();
                secondUse.Name = "SecondUse";
                secondUse.Type = "SecondUse";
                secondUse.Value = "1";
                dao.CreateDomain(secondUse);
            }
        }

        /// <summary>
        /// True when any Patch001 entry has Value "1"; an empty result leaves it false.
        /// </summary>
        public bool IsAppliedPatch001()
        {
            bool patch = false;
            using (var dao = new DomainDao())
            {
                List<Domain> domains = dao.GetDomains("Patch001");
                foreach (var domain in domains)
                {
                    if (domain.Value.CompareTo("1") == 0)
                    {
                        patch = true;
                    }
                }
            }
            return patch;
        }

        public void SavePatch001Applied()
        {
            using (var dao = new DomainDao())
            {
                Domain appliedPatch = new Domain();
                appliedPatch.Name = "Patch001";
                appliedPatch.Type = "Patch001";
                appliedPatch.Value = "1";
                dao.CreateDomain(appliedPatch);
            }
        }

        public void SaveDomain(Domain domain)
        {
            // Only these three types get an avatar; markers and other types keep whatever Avatar
            // they already hold.
            switch(domain.Type)
            {
                case "Language":
                    domain.Avatar = "language.png";
                    break;
                case "Editorial":
                    domain.Avatar = "Editorial.png";
                    break;
                case "Genre":
                    domain.Avatar = "addiportada.png";
                    break;
                default:
                    break;
            }

            using (var dao = new DomainDao())
            {
                if (domain.Id == -1)
                {
                    dao.CreateDomain(domain);
                }
                else
                {
                    // For a genre, the old name is read before UpdateDomain overwrites it, then
                    // books with the old name get the new one. Renaming Misterio to Intriga
                    // therefore retags every Misterio book. Other types update without touching
                    // books.
                    if(domain.Type.Equals("Genre"))
                    {
                        bookService = new BookService();
                        string oldGenre = this.GetDomain(domain.Id).Name;
                        dao.UpdateDomain(domain);
                        bookService.UpdateGenreForBooks(oldGenre, domain.Name);
                    }
                    else
                    {
                        dao.UpdateDomain(domain);
                    }                    
                }
            }
        }

        /// <summary>
        /// Counts books against the entry's Value, not its Name, and deletes only when none use it.
        /// An unknown type falls to default and returns false without deleting.
        /// </summary>
        public bool Delete(Domain domain)
        {
            bool canDelete = false;
            using (var dao = new BookDao())
            {
                using (var domainDao = new DomainDao())
                {
                    switch(domain.Type)
                    {
                        case "Language":
                            if(dao.TotalBooksForLanguage(domain.Value) < 1)
                            {
                                domainDao.DeleteDomain(domain);
                                canDelete = true;
                            }
                            break;
                        case "Editorial":
                            if (dao.TotalBooksForEditorial(domain.Value) < 1)
                            {
                                domainDao.DeleteDomain(domain);
                                canDelete = true;
                            }
                            break;
                        case "Genre":
                            if (dao.TotalBooksForGenre(domain.Value) < 1)
                            {
                                domainDao.DeleteDomain(domain);
                                canDelete = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
                return canDelete;
            }
        }

        /// <summary>
        /// Looks up one entry by type and name. The catalogue import treats a null result as
        /// missing and creates the entry.
        /// </summary>
        public Domain GetDomain(string type, string name)
        {
            using (var dao = new DomainDao())
            {
                return dao.GetDomain(type, name);
            }
        }

        public Domain GetDomain(int id)
        {
            using(var dao = new DomainDao())
            {
                return dao.GetDomain(id);
            }
        }
    }
}
