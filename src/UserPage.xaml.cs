/*
 * Creates or edits a user in a form page. On appearing, it takes the bound user, if any, as the
 * record being edited, fills the genre picker and preselects that user's genre. Save validates the
 * fields and builds a fresh user object that carries the edited user's id, or -1 when none was
 * bound. It passes that object to the user service and returns to the previous page. Delete asks
 * for confirmation, then stays on the page with a message if the service refuses. Each handler
 * catches its own errors and shows them as an alert.
 */
using System;
using System.Collections.Generic;
using ElvaLin.Utilities;
using Xamarin.Forms;

namespace ElvaLin
{	
	public partial class UserPage : ContentPage
	{	
        BLL.UserService userService;
        /// <summary>
        /// Holds the user taken from BindingContext, or null when no user was bound; Save and
        /// Delete both read it.
        /// </summary>
        Model.User userUpdated;

        public UserPage ()
		{
			InitializeComponent ();

            userService = new BLL.UserService();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                userUpdated = (Model.User)BindingContext;

                // The items are loaded before the selection is set, so the user's genre can match
                // an entry in the list.
                LoadGenres();

                if (userUpdated != null)
                {
                    Genre.SelectedItem = userUpdated.Genre;
                }
            }
            catch
            {
                await DisplayAlert("Amigos", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }

        private void LoadGenres()
        {
            var itemsGenres = new List<string>();

            itemsGenres.Add("Amigo");
            itemsGenres.Add("Amiga");

            Genre.ItemsSource = itemsGenres;
        }

        async void OnSaveClicked(object sender, EventArgs e)
        {

            try
            {
                if (IsValid())
                {
                    try
                    {

                        Model.User u = new Model.User();

                        // With no bound user the new record gets id -1; otherwise it reuses the
                        // edited user's id.
                        if (userUpdated == null)
                        {
                            u.UserId = -1;

                        }
                        else
                        {
                            u.UserId = userUpdated.UserId;
                        }

                        u.Name = Name.Text;

                        u.TelephoneNumber = TelephoneNumber.Text;

                        u.Email = Email.Text;

                        u.Address = Address.Text;

                        u.Observations = Observations.Text;

                        u.Genre = Genre.SelectedItem.ToString();

                        // Only the exact text "Amigo" gets User.png; the other option, "Amiga",
                        // gets friendGirl.png.
                        u.Avatar = Genre.SelectedItem.ToString() == "Amigo" ? "User.png" : "friendGirl.png";

                        userService.Save(u);

                        await Navigation.PopAsync();
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Opps", "No fue posible guardar el usuario", "Ok");
                    }
                }
                else
                {
                    await DisplayAlert("Opps!!", "Al menos debes suministrar, nombre, teléfono, correo electrónico y saber si es amigo o amiga", "Ok");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Amigos", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
           
        }

        private bool IsValid()
        {
            try
            {
                // Each length test needs at least two characters after trimming, so a name "Al"
                // passes and "A" fails.
                if (Name.Text.Trim().Length > 1)
                {
                    if (TelephoneNumber.Text.Trim().Length > 1 || Email.Text.Trim().Length > 1)
                    {
                        // The email must be valid here even when the phone number alone satisfied
                        // the check above.
                        if (Genre.SelectedItem != null && MailHelper.IsValidEmail(Email.Text.Trim()))
                            return true;
                    }
                }

                return false;

            }
            catch
            {
                // A field whose Text is null throws on Trim and ends up here, so it counts as
                // invalid.
                return false;
            }
        }

        async void OnMnuDelActivated(object sender, EventArgs e)
        {
            try
            {
                if (await DisplayAlert("Amigos", "¿Estás seguro de eliminar a tu " + userUpdated.Genre + "?", "Seguro", "No"))
                {
                    // A false result is reported as the user still having borrowed books, and the
                    // page stays open.
                    if (userService.DeleteUser(userUpdated) == false)
                        await DisplayAlert("Amigos", "No es posible eliminar a tu " + userUpdated.Genre + " porque tiene libros prestados", "Ok");
                    else
                        await Navigation.PopAsync();
                }
            }catch
            {
                await DisplayAlert("Amigos", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }
    }
}
