/*
 * Tests how Main sets the sheet's weighting column. Opening Main on a sheet with no saved tabs
 * shows the add dialog. The dialog either makes a tab whose name becomes a new sheet column used
 * for weighting, or picks an existing column and adds no tab. The tests also cover switching a tab
 * off, choosing a sheet column instead, renaming, and restoring saved tabs with their items.
 */
using System.Collections.Generic;
using System.Linq;
using Teldetix.Ntable.RecodingAndWeighting;
using Teldetix.Ntable.Weighting;
using Xunit;

namespace RecodingAndWeighting.Tests
{
    public class WeightingTests
    {
        /// <summary>
        /// Goes through the dialog as a user would, so the returned Main holds the new tab as
        /// current and in use for weighting.
        /// </summary>
        private static Main OpenWithNewColumn(Stubs.SheetEngine sheet, string name)
        {
            var main = new Main(sheet);
            main.AddNewTabModel.DialogCreateNew = true;
            main.AddNewTabModel.Text = name;
            main.AddNewTabModel.Ok();
            return main;
        }

        [Fact]
        public void OpeningOffersANewColumnOrAnExistingOne()
        {
            var sheet = Respondents.Sheet();
            var main = new Main(sheet);
            Assert.True(main.AddNewTabModel.Visible);
            // The choices begin with an empty entry, then the sheet's titles in order.
            Assert.Equal(new[] { "", "Gender", "Age", "Valid?" }, main.AddNewTabModel.ExistedColumns);

            main.AddNewTabModel.DialogCreateNew = true;
            main.AddNewTabModel.Text = "Weight";
            main.AddNewTabModel.Ok();

            var tab = (Tab)Assert.Single(main.Tabs);
            Assert.Same(tab, main.CurrentTab);
            Assert.True(tab.CurrentlyUsedForTabulation);
            Assert.Equal("Weight", sheet.CurrentWeightingColumn);
            Assert.Contains("Weight", sheet.Titles);

            var other = Respondents.Sheet();
            var existing = new Main(other);
            existing.AddNewTabModel.DialogSelectAlreadyExisted = true;
            existing.AddNewTabModel.SelectedColumn = "Age";
            existing.AddNewTabModel.Ok();

            // Picking an existing column sets the sheet's weighting but creates no tab.
            Assert.Empty(existing.Tabs);
            Assert.Equal("Age", other.CurrentWeightingColumn);
        }

        [Fact]
        public void TheWeightingColumnIsATabsOrOnePickedFromTheSheet()
        {
            var sheet = Respondents.Sheet();
            var main = OpenWithNewColumn(sheet, "Weight");
            var tab = (Tab)main.CurrentTab;

            tab.CurrentlyUsedForTabulation = false;
            // Turning the tab off clears the sheet's weighting column rather than keeping its
            // name.
            Assert.Null(sheet.CurrentWeightingColumn);

            main.CurrentWeightingColumn = "Age";
            Assert.Equal("Age", sheet.CurrentWeightingColumn);
            Assert.False(tab.CurrentlyUsedForTabulation);
            // The new Weight column is added after the three original titles.
            Assert.Equal(new[] { "", "Gender", "Age", "Valid?", "Weight" }, main.RawDataColumns);

            tab.CurrentlyUsedForTabulation = true;
            // Records each value the flag is announced with during the rename; the last one must
            // still be true.
            var shown = new List<bool>();
            tab.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "CurrentlyUsedForTabulation")
                    shown.Add(tab.CurrentlyUsedForTabulation);
            };
            tab.ChangeName();
            main.RenameModel.Text = "Wt";
            main.RenameModel.Ok();
            Assert.True(shown.Last());
            Assert.Equal("Wt", sheet.CurrentWeightingColumn);
        }

        [Fact]
        public void SavedWeightingTabsKeepTheirGroups()
        {
            var sheet = Respondents.Sheet();
            var main = OpenWithNewColumn(sheet, "Weight");
            main.CurrentTab.Items[0].Skeleton = new ItemSkeleton { Query = "Gender=1", WeightedN = 300, WeightingFactor = 1.5 };
            sheet.RequestSaveTabs();

            // A second Main on the same sheet reads the saved tabs, so the dialog stays hidden and
            // the first item keeps its query, count and factor.
            var restored = new Main(sheet);

            Assert.False(restored.AddNewTabModel.Visible);
            Assert.Equal("Weight", restored.CurrentTab.Header);
            var item = (Item)restored.CurrentTab.Items.Single();
            Assert.Equal("Gender=1", item.Query);
            Assert.Equal(300, item.WeightedN);
            Assert.Equal(1.5, item.WeightingFactor);
        }
    }
}
