/*
 * Drives the recoding pane's Main view model directly against the in-memory SheetEngine, with no
 * window. Each test builds a fresh sheet from Respondents, opens Main over it, and checks both the
 * view-model state and the sheet's column titles and saved tabs. The name dialog, RenameModel, is
 * the way tabs are created and renamed. Persistence is checked by calling RequestSaveTabs and then
 * opening a new Main over the same sheet.
 */
using System.Drawing;
using System.Linq;
using Stubs;
using Teldetix;
using Teldetix.Ntable.Recoding;
using Teldetix.Ntable.RecodingAndWeighting;
using Xunit;

namespace RecodingAndWeighting.Tests
{
    public class RecodingTests
    {
        /// <summary>
        /// Opens the pane and names its first tab, then adds a tab for each further name.
        /// </summary>
        private static Main OpenWithTabs(SheetEngine sheet, params string[] names)
        {
            // A new Main with no saved tabs shows the name dialog, so the first name creates the
            // first tab through Ok rather than through AddNewTab.
            var main = new Main(sheet);
            for (int i = 0; i < names.Length; i++)
            {
                if (i > 0)
                    main.AddNewTab();
                main.RenameModel.Text = names[i];
                main.RenameModel.Ok();
            }
            return main;
        }

        [Fact]
        public void OpeningAsksForAFirstColumnAndOkMakesItsTab()
        {
            var sheet = Respondents.Sheet();
            var main = new Main(sheet);
            Assert.True(main.RenameModel.Visible);
            Assert.Empty(main.Tabs);

            main.RenameModel.Text = "AgeGroup";
            main.RenameModel.Ok();

            var tab = Assert.Single(main.Tabs);
            Assert.Same(tab, main.CurrentTab);
            Assert.Equal("AgeGroup", tab.Header);
            Assert.Single(tab.Items);
            // The new column is added after the sheet's existing columns, which here are Gender,
            // Age and Valid?.
            Assert.Equal(new[] { "Gender", "Age", "Valid?", "AgeGroup" }, sheet.Titles);
        }

        [Fact]
        public void NameDialogTakesLettersDigitsAndUnderscoreButNoColumnInUse()
        {
            // Region appears twice, so it is a non-unique title; the dialog still rejects it, so
            // the clash check covers repeated titles as well as unique ones.
            var rename = new Main(Respondents.Sheet("Gender", "Region", "Region")).RenameModel;

            rename.Text = "Age_2";
            Assert.True(rename.IsCorrect);
            Assert.Null(rename.ErrorText);

            // Matching ignores case: gender and REGION clash with Gender and Region.
            foreach (var taken in new[] { "gender", "REGION" })
            {
                rename.Text = taken;
                Assert.False(rename.IsCorrect);
                Assert.Equal("A column with this name already exists.", rename.ErrorText);
            }

            // A space or a question mark makes a name malformed. Valid? gets the format message,
            // not the clash message, although a column with that name exists.
            foreach (var malformed in new[] { "Age group", "Valid?" })
            {
                rename.Text = malformed;
                Assert.False(rename.IsCorrect);
                Assert.StartsWith("Your entry doesn", rename.ErrorText);
            }
        }

        [Fact]
        public void ItemsAreOfferedTheNextTargetValueAndEqualValuesAreMarked()
        {
            var tab = OpenWithTabs(Respondents.Sheet(), "AgeGroup").CurrentTab;
            var first = (Item)tab.Items[0];
            first.TargetValue = "1";
            // A second item gets no proposed value even though the first holds 1.
            var second = (Item)tab.AddNewItem();
            Assert.Null(second.TargetValue);
            second.TargetValue = "2";

            var third = (Item)tab.AddNewItem();
            // Once 1 and 2 are set, the next item is offered 3.
            Assert.Equal("3", third.TargetValue);

            // Both items sharing 2 are flagged; the first, whose value is different, is not. With
            // 2 set twice, the next item is offered nothing.
            third.TargetValue = "2";
            Assert.True(second.TargetValuesCrossing);
            Assert.True(third.TargetValuesCrossing);
            Assert.False(first.TargetValuesCrossing);
            Assert.Null(((Item)tab.AddNewItem()).TargetValue);

            // Removing one item of the pair clears the flag on the other.
            third.Remove();
            Assert.DoesNotContain(third, tab.Items);
            Assert.False(second.TargetValuesCrossing);

            // Empty and blank target values are never treated as equal to each other.
            first.TargetValue = "";
            second.TargetValue = " ";
            Assert.False(first.TargetValuesCrossing || second.TargetValuesCrossing);
        }

        [Fact]
        public void RenamingATabRenamesItsColumn()
        {
            var sheet = Respondents.Sheet();
            var main = OpenWithTabs(sheet, "AgeGroup");
            var tab = main.CurrentTab;

            // ChangeName opens the dialog filled with the current header. That name counts as
            // correct even though its column exists, because the column is the tab's own.
            tab.ChangeName();
            Assert.Equal("AgeGroup", main.RenameModel.Text);
            Assert.True(main.RenameModel.IsCorrect);
            main.RenameModel.Text = "AgeBand";
            main.RenameModel.Ok();

            Assert.Equal("AgeBand", tab.Header);
            // The column keeps its place and only its title changes.
            Assert.Equal(new[] { "Gender", "Age", "Valid?", "AgeBand" }, sheet.Titles);
        }

        [Fact]
        public void DeletingTheCurrentTabRemovesItsColumnAndSavesTheRest()
        {
            var sheet = Respondents.Sheet();
            var main = OpenWithTabs(sheet, "AgeGroup", "Sex");
            // Tabs are saved while both exist. The new Main at the end finds only AgeGroup without
            // another save request, so removing a tab updates the saved state itself.
            sheet.RequestSaveTabs();

            main.RemoveCurrentTab();

            Assert.Equal("AgeGroup", Assert.Single(main.Tabs).Header);
            Assert.DoesNotContain("Sex", sheet.Titles);
            var saved = new Main(sheet);
            Assert.Equal("AgeGroup", Assert.Single(saved.Tabs).Header);
        }

        [Fact]
        public void SelectingTheTabsCellsSkipsItemsWithoutCells()
        {
            var sheet = Respondents.Sheet();
            var tab = OpenWithTabs(sheet, "AgeGroup").CurrentTab;
            // A selection is set first so the test can see it replaced by an empty one.
            sheet.SelectCells(new[] { 0 }, "Gender");

            // Wrapped so that an exception is traced rather than failing the test here; the
            // assertions below decide the result.
            AddIn.ExecIfPossibleSafeNoMessages(tab.SelectCells);

            // The item has no query and so no cells, and the selection ends empty instead of
            // keeping row 0 of Gender.
            Assert.Null(tab.Items[0].Cells);
            Assert.Empty(sheet.Selection);
        }

        [Fact]
        public void SavedTabsAreRestoredWhenThePaneOpens()
        {
            var sheet = Respondents.Sheet();
            var main = OpenWithTabs(sheet, "AgeGroup", "Sex");
            var item = (Item)main.CurrentTab.Items[0];
            item.Query = "Gender=2";
            item.TargetValue = "7";
            item.Color = Color.Red;
            // Saving goes through the engine's SaveTabsRequest, as when the host saves its
            // workbook.
            sheet.RequestSaveTabs();

            var restored = new Main(sheet);

            Assert.False(restored.RenameModel.Visible);
            Assert.Equal(new[] { "AgeGroup", "Sex" }, restored.Tabs.Select(t => t.Header));
            // Sex, the current tab when the tabs were saved and also the last one, is current
            // again after the restore.
            Assert.Same(restored.Tabs[1], restored.CurrentTab);
            var restoredItem = (Item)restored.CurrentTab.Items.Single();
            Assert.Equal("Gender=2", restoredItem.Query);
            Assert.Equal("7", restoredItem.TargetValue);
            // Colours are compared as ARGB values because Color equality also compares names, and
            // a restored colour need not be the named Red.
            Assert.Equal(Color.Red.ToArgb(), restoredItem.Color.ToArgb());
        }

        [Fact]
        public void UnreadableSavedTabsOpenThePaneWithTheNameDialog()
        {
            var sheet = Respondents.Sheet();
            // Text that is not in the saved-tab format is stored under the recoding key, so Main
            // reads it when it opens.
            sheet.SaveTabs("not saved tabs", WizardType.Recoding);

            var main = new Main(sheet);

            // Unreadable data is dropped rather than thrown, and the pane opens as if nothing had
            // been saved.
            Assert.Empty(main.Tabs);
            Assert.True(main.RenameModel.Visible);
        }
    }
}
