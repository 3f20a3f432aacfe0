/*
 * Builds the data series behind the statistics charts as name and value pairs. Book counts come
 * from BookDao per catalogue, per genre and per genre within each catalogue, with names read from
 * CatalogueService and DomainService. Loan figures combine the borrowed total from LoanDao with an
 * overdue count computed from LoanService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaLin.DAL;
using ElvaLin.Model;

namespace ElvaLin.BLL
{
    public class StadisticService
    {
        private CatalogueService catalogueService;
        private DomainService domainService;
        private LoanService loanService;

        public StadisticService()
        {
            domainService = new DomainService();
            catalogueService = new CatalogueService();
            loanService = new LoanService();
        }

        /// <summary>
        /// Every catalogue gets an entry, even one with zero books; books are matched by catalogue
        /// name.
        /// </summary>
        public List<Stadistic> GetDataChartBooksByCatalogue()
        {
            List<Stadistic> stadistics = new List<Stadistic>();
            List<Catalogue> catalogues = catalogueService.GetCatalogues();
            using (var dao = new BookDao())
            {
                foreach (Catalogue catalogue in catalogues)
                {
                    int value = dao.TotalBooksForCatalogue(catalogue.Name);
                    stadistics.Add(new Stadistic { Name = catalogue.Name, Value = value });
                }
                return stadistics;
            }
        }

        /// <summary>
        /// Genres are counted by Name, and those with no books are left out, unlike the
        /// per-catalogue chart.
        /// </summary>
        public List<Stadistic> GetDataChartBookByGenre()
        {
            List<Stadistic> stadistics = new List<Stadistic>();
            List<Domain> genres = domainService.GetAllGenres();
            using (var dao = new BookDao())
            {
                foreach (Domain genre in genres)
                {
                    int value = dao.TotalBooksForGenre(genre.Name);
                    if (value > 0)
                    {
                        stadistics.Add(new Stadistic { Name = genre.Name, Value = value });
                    }
                }
                return stadistics;
            }
        }

        public List<StadisticCatalogueGenre> GetDataChartBooksByGenreByCatalogue(string catalogue)
        {
            List<StadisticCatalogueGenre> stadistics = new List<StadisticCatalogueGenre>();
            List<Catalogue> catalogues = catalogueService.GetCatalogues();
            List<Domain> genres = domainService.GetAllGenres();

            using (var dao = new BookDao())
            {
                // Each catalogue entry gets the counts of its own books.
                foreach (Catalogue cat in catalogues)
                {
                    List<Stadistic> innerStadistics = new List<Stadistic>();
                    // Zero counts are kept here, so every catalogue's inner list has one entry per
                    // genre, in the same order.
                    foreach (Domain genre in genres)
                    {
                        int value = dao.TotalBooksByGenreByCatalogue(genre.Name, cat.Name);
                        innerStadistics.Add(new Stadistic { Name = genre.Name, Value = value });
                    }
                    stadistics.Add(new StadisticCatalogueGenre { catalogue = cat, stadistics = innerStadistics });
                }
                return stadistics;
            }
        }

        /// <summary>
        /// Returns two entries: borrowed first, then overdue.
        /// </summary>
        public List<Stadistic> GetDataChartLoans()
        {
            List<Stadistic> stadistics = new List<Stadistic>();
            stadistics.Add(this.GetDataChartLoanBooks());
            stadistics.Add(this.GetDataChartOverdueBooks());
            return stadistics;
        }

        /// <summary>
        /// Counted directly by LoanDao rather than from the BookLoan list used for the overdue
        /// figure.
        /// </summary>
        public Stadistic GetDataChartLoanBooks()
        {
            int totalLoanBooks;
            using (var dao = new LoanDao())
            {
                totalLoanBooks = dao.TotalBorrowedBooks();
            }

            return new Stadistic { Name = "Prestados", Value = totalLoanBooks };
        }

        /// <summary>
        /// Fetches all borrowed books by passing an empty criteria string, then counts those whose
        /// return date is before now. A date of yesterday counts; one of tomorrow does not.
        /// </summary>
        public Stadistic GetDataChartOverdueBooks()
        {
            List<BookLoan> loanBooks = loanService.GetBorrowedBooks(String.Empty);
            int totalOverdueBooks = loanBooks.Where(x => x.ReturnDate < DateTime.Now).Count();
            return new Stadistic { Name = "Vencidos", Value = totalOverdueBooks };
        }
    }
}
