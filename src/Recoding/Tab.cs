/*
 * Recodes respondents into the tab's column: each item's query selects cells, and every row it
 * hits receives that item's target value and color. Adding or removing items, and changes to an
 * item's result, color or target value, all end in Refresh. Refresh marks duplicate target values
 * and overlapping rows, totals the distinct rows, may select them, and writes the column. A new
 * item gets the next target value when the existing ones run consecutively.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using Teldetix.Ntable.RecodingAndWeighting;

namespace Teldetix.Ntable.Recoding
{
    /// <summary>
    /// Serializable form of a recoding item, adding its target value to the base skeleton fields.
    /// </summary>
    [DataContract]
    public class ItemSkeleton : BaseItemSkeleton
    {
        [DataMember]
        public string TargetValue { get; set; }
    }

    class Tab : BaseTab
    {
        public Tab(IRecodingAndWeightingEngine recodingEngine, Rename renameModel, string name) : base(recodingEngine, renameModel, name)
        {
        }

        /// <summary>
        /// Every item here is an Item, as these casts and those below require. Target-value
        /// subscriptions are handled before the base handler wires the shared events, detaches
        /// removed items and refreshes.
        /// </summary>
        protected override void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() =>
                {
                    if (e.NewItems != null)
                        foreach (Item item in e.NewItems)
                            item.TargetValueChanged += Item_TargetValueChanged;

                    if (e.OldItems != null)
                        foreach (Item item in e.OldItems)
                            item.TargetValueChanged -= Item_TargetValueChanged;

                    base.Items_CollectionChanged(sender, e);
                });
        }

        /// <summary>
        /// Needs at least two items whose target values are all integers rising by exactly one, and
        /// returns the last value plus one. For example, 3, 4, 5 gives 6, while 7 alone, or 1, 3,
        /// or 5, 4, or a blank value gives null.
        /// </summary>
        private int? FindNextTargetValue()
        {
            if (Items.Count < 2)
                return null;

            var values = new List<int>();
            foreach (Item item in Items)
            {
                int value;
                if (!int.TryParse(item.TargetValue, out value))
                    return null;
                values.Add(value);
            }

            for (int i = 1; i < values.Count; i++)
                if (values[i] - values[i - 1] != 1)
                    return null;

            return values.Last() + 1;
        }

        public override BaseItem AddNewItem()
        {
            // Computed before the new item is added, so only existing items count; Items.Add then
            // raises the collection change that wires events and refreshes.
            var targetValue = FindNextTargetValue();
            var item = new Item(_engine) { CurrentTabVariable = Header };
            if (targetValue != null)
                item.TargetValue = targetValue.Value.ToString();
            Items.Add(item);
            return item;
        }

        /// <summary>
        /// A target value change can create or clear duplicates and alters what Write puts in the
        /// column, so the whole tab is refreshed.
        /// </summary>
        private void Item_TargetValueChanged(Item item)
        {
            Refresh();
        }

        /// <summary>
        /// Marks are cleared first so a value that became unique loses its mark. Then both items of
        /// every pair sharing a non-blank value are marked, so "2" twice marks both and two blanks
        /// mark neither.
        /// </summary>
        private void CheckIfItemsHaveSameTargetValue()
        {
            foreach (Item item in Items)
                item.TargetValuesCrossing = false;

            for (int i = 0; i < Items.Count; i++)
                for (int j = i + 1; j < Items.Count; j++)
                    if (!((Item)Items[i]).TargetValue.IsNullOrWhiteSpace() && ((Item)Items[i]).TargetValue == ((Item)Items[j]).TargetValue)
                    {
                        ((Item)Items[i]).TargetValuesCrossing = true;
                        ((Item)Items[j]).TargetValuesCrossing = true;
                    }
        }

        protected override void Refresh(bool dontSelect = false)
        {
            // While the base tab suppresses refreshes, only the need is recorded; the code that
            // set the flag calls Refresh again afterwards.
            if (_dontRefresh)
            {
                _refreshIsRequired = true;
                return;
            }

            _cells = null;

            CheckIfItemsHaveSameTargetValue();
            CheckItemsRespondentsCrossing();

            // With no items, or any invalid query or overlapping rows, the total is blanked, but
            // Write still puts out the items that do have cells.
            if (!Items.Any() || Items.Any(i => !i.IsQueryCorrect || i.RespondentsCrossing))
            {
                TotalText = null;
                Write();
                _refreshIsRequired = false;
                return;
            }

            var cells = new List<RowCol>();
            foreach (Item item in Items)
                cells.AddRange(item.Cells);

            _cells = cells.Distinct().ToArray();
            // The total counts distinct rows, not cells: items hitting rows {1, 2} and {5} give
            // "3".
            var rows = _cells.Select(c => c.Row).Distinct().ToArray();
            double total = rows.Length;
            TotalText = total.ToString();
            TotalIsCorrect = total.Cmp(_engine.Tabulation.ValidRowsCount, 0.0001);

            if (IsCurrent && !dontSelect)
                _engine.SelectCells(rows, Header);

            Write();
            _refreshIsRequired = false;
        }

        /// <summary>
        /// Ensures the Header column exists, then writes one entry per distinct row of each item
        /// with cells, carrying that item's target value and color.
        /// </summary>
        private void Write()
        {
            _engine.CreateOrRenameColumn(Header, Header, false);

            var list = new List<ValueColor>();
            foreach (Item item in Items)
            {
                if (item.Cells == null)
                    continue;
                var valueColors = item.Cells.Select(c => c.Row).Distinct()
                    .Select(r => new ValueColor { Row = r, Value = item.TargetValue, Color = item.Color })
                    .ToArray();
                list.AddRange(valueColors);
            }
            _engine.WriteValuesAndColors(list, Header, WizardType.Recoding);
        }
    }
}
