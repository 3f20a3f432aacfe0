// Stand-in for the Microcharts package (not served here): the chart data that ElvaLin fills.
// Drawing a chart is a renderer's work and is not rebuilt.
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }
        public string ValueLabel { get; set; }
        public SKColor Color { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; }
        public float LabelTextSize { get; set; }
    }

    public class BarChart : Chart
    {
    }
}
