/*
 * Builds two bar charts of statistics whenever the tabbed page appears. OnAppearing fills a shared
 * color palette, then two loaders fetch name/value pairs from the statistics service and turn them
 * into colored chart entries. Both loaders index into the palette, so LoadColors must run before
 * them, and any exception from these steps ends in a single alert.
 */
using Microcharts;
using SkiaSharp;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Entry = Microcharts.Entry;

namespace ElvaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StadisticsPage : TabbedPage
    {
        /// <summary>
        /// Created once in the constructor and used by both loaders to fetch chart data.
        /// </summary>
        private BLL.StadisticService stadisticService;
        /// <summary>
        /// Palette of hex color strings, filled by LoadColors and read by index when coloring bars.
        /// </summary>
        private List<string> colors;

        public StadisticsPage()
        {
            InitializeComponent();
            stadisticService = new BLL.StadisticService();
            colors = new List<string>();
        }

        /// <summary>
        /// Appends fifteen colors without clearing the list, so each call adds another copy in the
        /// same order and the cycled color sequence stays the same.
        /// </summary>
        private void LoadColors() {
            colors.Add("#004159");
            colors.Add("#65A8C4");
            colors.Add("#AACEE2");
            colors.Add("#8C65D3");
            colors.Add("#9A93EC");
            colors.Add("#CAB9F1");
            colors.Add("#0052A5");
            colors.Add("#413BF7");
            colors.Add("#81CBF8");
            colors.Add("#00ADCE");
            colors.Add("#59DBF1");
            colors.Add("#9EE7FA");
            colors.Add("#00C590");
            colors.Add("#73EBAE");
            colors.Add("#B5F9D3");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadStadistics();
        }

        /// <summary>
        /// Because it is async void, OnAppearing does not wait for it; the only awaited call is the
        /// alert in the catch block.
        /// </summary>
        private async void LoadStadistics()
        {
            try
            {
                LoadColors();
                LoadCatalogueTotal();
                LoadLoans();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Estadísticas", "Ops!!!, algo salió mal, vuelve a intentarlo ...", "Ok");
            }
        }

        private void LoadCatalogueTotal()
        {
            var listStadistic = stadisticService.GetDataChartBooksByCatalogue();
            List<Entry> listEntries = new List<Entry>();
            var j = 0;
            foreach (Model.Stadistic x in listStadistic)
            {
                var valueLabel = x.Name + " " + x.Value;

                // Bar height is the value times 100 while the label shows the raw value, e.g.
                // Value 3 gives a bar of 300 labelled "Name 3".
                var entry = new Entry(x.Value * 100)
                {
                    ValueLabel = valueLabel,
                    Color = SKColor.Parse(colors[j])
                };

                listEntries.Add(entry);

                // Cycles through the palette: with fifteen colors, the sixteenth entry wraps back
                // to index 0 and reuses the first color.
                j++;
                if (j > (colors.Count - 1))
                {
                    j = 0;
                }
            }
            BarChart barChart = new BarChart
            {
                Entries = listEntries
            };
            ChartCatalogueTotal.Chart = barChart;
            // Resolves the platform's INativeFont implementation at runtime and applies the label
            // size it returns for 12.
            var dependency = DependencyService.Get<INativeFont>();
            ChartCatalogueTotal.Chart.LabelTextSize = dependency.GetNativeSize(12);
        }

        /// <summary>
        /// Same steps as LoadCatalogueTotal, but uses loan data and fills ChartLoans.
        /// </summary>
        private void LoadLoans()
        {
            var listStadistic = stadisticService.GetDataChartLoans();
            List<Entry> listEntries = new List<Entry>();
            var j = 0;
            foreach (Model.Stadistic x in listStadistic)
            {
                var valueLabel = x.Name + " " + x.Value;

                var entry = new Entry(x.Value * 100)
                {
                    ValueLabel = valueLabel,
                    Color = SKColor.Parse(colors[j])
                };

                listEntries.Add(entry);

                j++;
                if (j > (colors.Count - 1))
                {
                    j = 0;
                }
            }
            BarChart barChart = new BarChart
            {
                Entries = listEntries
            };
            ChartLoans.Chart = barChart;
            var dependency = DependencyService.Get<INativeFont>();
            ChartLoans.Chart.LabelTextSize = dependency.GetNativeSize(12);
        }
    }
}
