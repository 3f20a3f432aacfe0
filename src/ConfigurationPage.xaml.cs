/*
 * Settings menu page that fills a list with six fixed entries each time it appears and opens the
 * matching page when an entry is tapped, routing by the entry's display name. Languages,
 * editorials and genres all open the same domain list page, told which kind to show by a Domain
 * whose Type is set as its binding context. The other entries each open their own page. Pages are
 * pushed onto the navigation stack without awaiting.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElvaLin.Model;

namespace ElvaLin
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConfigurationPage : ContentPage
	{
		public ConfigurationPage ()
		{
			InitializeComponent ();
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// The menu is rebuilt on every appearance, including on return from a page pushed from
			// it.
			LoadMenu ();
		}

		void LoadMenu()
		{
			var fields = new List<Domain> ();

			fields.Add(new Domain {
				Name = "Bibliotecas",
				Avatar = "buhosolo.png"
			});
			fields.Add(new Domain {
				Name = "Idiomas",
				Avatar = "buhosolo.png"
			});

			fields.Add(new Domain {
				Name = "Editoriales",
				Avatar = "buhosolo.png"
			});

			fields.Add(new Domain {
				Name = "Géneros",
				Avatar = "buhosolo.png"
			});

			fields.Add(new Domain {
				Name = "Amigos",
				Avatar = "buhosolo.png"
			});

			fields.Add(new Domain {
				Name = "Descarga de Catalogos",
				Avatar = "buhosolo.png"
			});

			LstMenu.ItemsSource = fields;
		}
		void OnLstMenuItemSelected(object sender, SelectedItemChangedEventArgs e) 
		{
			// A cleared selection comes with no item and opens nothing.
			if (e.SelectedItem == null)
			{
				return;
			}
			// The display name is the routing key, so each name added in LoadMenu must match a
			// case label exactly, accents included; an unmatched name opens nothing.
			var selectedItem = ((Domain)e.SelectedItem).Name;
			switch (selectedItem) {
			case "Bibliotecas":
				// The handlers ignore their arguments, so null event args are passed.
				OnCatalogueClicked (sender, null);
				break;
			case "Idiomas":
				OnLanguageClicked (sender, null);
				break;
			case "Editoriales":
				OnEditorialClicked (sender, null);
				break;
			case "Géneros":
				OnGenreClicked (sender, null);
				break;
			case "Amigos":
				OnFriendsClicked (sender, null);
				break;
			case "Descarga de Catalogos":
				OnDownloadClicked (sender, null);
				break;
			}
		}

		void OnCatalogueClicked(object sender, EventArgs e)
		{
			var page = new CatalogueList ();
			Navigation.PushAsync (page); 
		}

		void OnLanguageClicked(object sender, EventArgs e)
		{
			var domain = new Domain ();
			domain.Type = "Language";
			var page = new DomainListPage ();
			// DomainListPage receives only this Type string on an otherwise empty Domain;
			// editorials and genres repeat this with another Type.
			page.BindingContext = domain;
			Navigation.PushAsync (page); 
		}

		void OnEditorialClicked(object sender, EventArgs e)
		{
			var domain = new Domain ();
			domain.Type = "Editorial";
			var page = new DomainListPage ();
			page.BindingContext = domain;
			Navigation.PushAsync (page); 
		}

		void OnGenreClicked(object sender, EventArgs e)
		{
			var domain = new Domain ();
			domain.Type = "Genre";
			var page = new DomainListPage ();
			page.BindingContext = domain;
			Navigation.PushAsync (page); 
		}

		void OnFriendsClicked(object sender, EventArgs e)
		{
			var page = new UserListPage ();
			Navigation.PushAsync (page); 
		}
			
		void OnDownloadClicked(object sender, EventArgs e)
		{
			Navigation.PushAsync (new DownloadCatalogue()); 
		}

	}
}
