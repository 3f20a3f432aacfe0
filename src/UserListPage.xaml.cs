/*
 * Lists users from a UserService, fetching them again each time the page appears, and opens
 * UserPage either without a BindingContext from the add menu item or bound to the chosen user.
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
	public partial class UserListPage : ContentPage
	{
        UserService userService;

        public UserListPage ()
		{
			InitializeComponent ();

            this.userService = new UserService();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // LoadUsers runs on every appearance, including the return from a pushed UserPage, so
            // the list is fetched anew each time.
            LoadUsers();
        }

        /// <summary>
        /// Any exception from GetUsers becomes an alert here; since the method is async void,
        /// OnAppearing does not wait for it.
        /// </summary>
        private async void LoadUsers()
        {
            try
            {
                List<Model.User> users = this.userService.GetUsers();

                // A null result keeps whatever ItemsSource was already shown.
                if (users != null)
                {
                    this.LstFriends.ItemsSource = users;
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Amigos", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }

        private void OnMnuAddActivated(object sender, EventArgs e)
        {
            UserPage userPage = new UserPage();
            Navigation.PushAsync(userPage);
        }

        private void OnLstFriendsItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, which opens nothing.
            Model.User user = (Model.User)e.SelectedItem;
            if (user == null)
            {
                return;
            }

            UserPage userPage = new UserPage();
            // The selected User object itself becomes the page's BindingContext.
            userPage.BindingContext = user;
            Navigation.PushAsync(userPage);
        }
    }
}
