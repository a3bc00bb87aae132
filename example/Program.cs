// Does the host add-in's part: makes the stand-in engine over a dozen made-up respondents, creates
// both panes, hands the engine to their Init and shows them.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Stubs;
using Teldetix.Ntable.Recoding;
using Teldetix.Ntable.Weighting;

namespace Example
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var regions = new[] { "North", "South", "East", "West" };
            var rows = Enumerable.Range(0, 12)
                .Select(i => new[] { i % 2 == 0 ? "1" : "2", (18 + i * 5).ToString(), regions[i % 4] })
                .ToArray();
            var engine = new SheetEngine(new[] { "Gender", "Age", "Region" }, rows);

            var recoding = new RecodingControl();
            recoding.Init(engine);
            var weighting = new WeightingControl();
            weighting.Init(engine);

            var panes = new TabControl();
            panes.Items.Add(new TabItem { Header = "Recoding", Content = recoding });
            panes.Items.Add(new TabItem { Header = "Weighting", Content = weighting });
            new Application().Run(new Window { Title = "Recoding and weighting", Width = 420, Height = 640, Content = panes });
        }
    }
}
