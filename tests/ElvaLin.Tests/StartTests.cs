/*
 * Checks first start: MainPage is the current page of a NavigationPage, and the seed data exists
 * only once.
 */
using System.Linq;
using ElvaLin.BLL;
using ElvaLin.DAL;
using Xamarin.Forms;
using Xunit;

namespace ElvaLin.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void FirstStartSeedsOnceAndShowsMainPageInNavigation()
        {
            Assert.IsType<MainPage>(((NavigationPage)Phone.App.MainPage).CurrentPage);
            // Even after Start runs again, exactly 8 genres, 4 languages and one Patch001 and one
            // SecondUse entry are expected.
            Start();

            var domains = new DomainService();
            Assert.Equal(8, domains.GetAllGenres().Count);
            Assert.Equal(4, domains.GetAllLanguages().Count);
            using (var dao = new DomainDao())
            {
                Assert.Single(dao.GetDomains("Patch001"));
                Assert.Single(dao.GetDomains("SecondUse"));
            }
        }
    }
}
