/*
 * Lets the user pick who borrows the book bound to the page and records that loan. On appearing it
 * fills the user list and, while the app-wide flag App.firstPedaleoAdmob is set, shows an
 * interstitial ad and clears the flag so it shows only once. The search button replaces the list
 * with matches, and emptying the search box reloads every user. The loan handler builds a Loan
 * from the selected user, the BindingContext book and the ReturnDate picker, saves it through
 * LoanService, then closes the page. Exceptions in these handlers end in a generic alert.
 */
using ElvaLin.BLL;
using ElvaLin.Model;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanPage : ContentPage
    {
        IAdInterstitial adInterstitial;
        private LoanService loanService;
        private UserService userService;
        public LoanPage()
        {
            InitializeComponent();
            loanService = new LoanService();
            userService = new UserService();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // LoadUsers is async void and is not awaited, so the ad check below runs without
            // waiting for it.
            LoadUsers();

            if (App.firstPedaleoAdmob)
            {
                adInterstitial = DependencyService.Get<IAdInterstitial>();
                adInterstitial.ShowAd();
                App.firstPedaleoAdmob = false;
            }
        }

        private async void LoadUsers()
        {
            try
            {
                List<User> users = userService.GetUsers();

                // A null or empty result leaves the previous ItemsSource in place, so the list is
                // never cleared here.
                if (users != null)
                {
                    if (users.Count > 0)
                    {
                        listUsers.ItemsSource = users;
                    }
                }


            }
            catch
            {
                await DisplayAlert("Préstamos", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }

        private async void OnSearchUsersSearchButtonPressed(object sender, EventArgs e)
        {
            try
            {
                List<User> users = userService.GetUsers(SearchUsers.Text.Trim());

                if(users != null)
                {
                    if (users.Count > 0)
                    {
                        listUsers.ItemsSource = users;
                    }
                    else
                    {
                        await DisplayAlert("Búsqueda", "No existen resultados para la búsqueda", "Ok");
                    }
                }
                else
                {
                    await DisplayAlert("Búsqueda", "No existen resultados para la búsqueda", "Ok");
                }

            }
            catch
            {
                await DisplayAlert("Búsqueda", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }

        private async void OnPrestarClicked(object sender, EventArgs e)
        {
            try
            {
                // The ad is shown on every attempt, even when no user is selected.
                adInterstitial = DependencyService.Get<IAdInterstitial>();
                adInterstitial.ShowAd();

                if (listUsers.SelectedItem != null)
                {
                    Loan loan = new Loan();
                    loan.ReturnDate = ReturnDate.Date;
                    loan.UserId = ((User)listUsers.SelectedItem).UserId;
                    // The page's BindingContext must be a Book; otherwise the cast throws and the
                    // generic alert is shown.
                    loan.BookId = ((Book)BindingContext).Id;
                    loan.IsReturn = false;
                    // The real return date starts out equal to the planned return date.
                    loan.RealReturnDate = ReturnDate.Date;

                    loanService.Save(loan, (Book)BindingContext);

                    // The page closes only if Save returns without throwing.
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Préstamo", "Debe seleccionar un amigo a quien prestarle el libro", "Ok");
                }

            }
            catch
            {
                await DisplayAlert("Préstamo", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }

        private void OnAddUser(object sender, EventArgs e)
        {
            UserPage userPage = new UserPage();
            // When UserPage is popped, OnAppearing runs again and reloads the list, so a new user
            // appears.
            Navigation.PushAsync(userPage);
        }

        private async void OnSearchUsersTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Only an emptied box reloads the list; typing text does not filter, only the
                // search button does.
                if (SearchUsers.Text.Length < 1)
                {
                    LoadUsers();
                }
            }
            catch
            {
                await DisplayAlert("Préstamo", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }
    }
}
