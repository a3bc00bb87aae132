/*
 * One weighting column. Its items each contribute cells, a weighting factor and a colour, and the
 * tab writes a factor and colour for each row into the column named by Header. A change to any
 * item's WeightedN triggers Refresh through handlers attached and removed as items enter and leave
 * the collection. Refresh is deferred while _dontRefresh is set. The tab also reports whether it
 * is the engine's current weighting column, re-reading this on RawDataChanged and on Header
 * changes.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Teldetix.Ntable.RecodingAndWeighting;

namespace Teldetix.Ntable.Weighting
{
    class Tab : BaseTab
    {
        public Tab(IRecodingAndWeightingEngine recodingEngine, Rename renameModel, string name)
            : base(recodingEngine, renameModel, name)
        { 
            // This engine subscription is removed in Detach; until then the engine's event keeps a
            // reference to the tab.
            _engine.RawDataChanged += OnRawDataChanged;
            // A rename sends RawDataChanged before Header changes, so the checkbox is re-read after.
            PropertyChanged += (s, e) => { if (e.PropertyName == "Header") OnRawDataChanged(); };
        }

        public override void Detach()
        {
            base.Detach();
            _engine.RawDataChanged -= OnRawDataChanged;
        }

        protected override void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() =>
            {
                if (e.NewItems != null)
                {
                    // Each element is cast to Item, so a non-Item element throws
                    // InvalidCastException.
                    foreach (Item item in e.NewItems)
                        item.WeightedNChanged += Item_WeightChanged;
                }
                if (e.OldItems != null)
                {
                    foreach (Item item in e.OldItems)
                        item.WeightedNChanged -= Item_WeightChanged;
                }

                base.Items_CollectionChanged(sender, e);
            });
        }

        public override BaseItem AddNewItem()
        {
            var item = new Item(_engine);
            // Each new item takes the tab's current Header as its CurrentTabVariable.
            item.CurrentTabVariable = Header;
            Items.Add(item);
            return item;
        }

        void Item_WeightChanged(Item item)
        {
            // Passing false allows row selection when this tab is current.
            Refresh(false);
        }

        public string TotalWeightedText
        {
            get { return _totalWeightedText; }
            set
            {
                _totalWeightedText = value;
                NotifyPropertyChanged("TotalWeightedText");
            }
        }
        string _totalWeightedText;

        public string OnlyWeightedText
        {
            get { return _onlyWeightedText; }
            set
            {
                _onlyWeightedText = value;
                NotifyPropertyChanged("OnlyWeightedText");
            }
        }
        string _onlyWeightedText;

        protected override void Refresh(bool dontSelect=false)
        {
            // While refresh is suppressed, the call only marks a refresh as pending.
            if (_dontRefresh)
            {
                _refreshIsRequired = true;
                return;
            }

            // _cells is cleared first, so the early return below leaves no stale cells.
            _cells = null;

            CheckItemsRespondentsCrossing();

            // With no items, a bad query or crossing respondents, all totals are blanked, but
            // Write still runs for items whose Cells are not null.
            if (!Items.Any() || Items.Any(i => !i.IsQueryCorrect || i.RespondentsCrossing))
            {
                TotalText = null;
                OnlyWeightedText = null;
                TotalWeightedText = null;
                Write();
                _refreshIsRequired = false;
                return;
            }

            var allCells = new List<RowCol>();
            foreach (Item item in Items)
                allCells.AddRange(item.Cells);
            _cells = allCells.Distinct().ToArray();

            // Total counts distinct rows: cells (1,A), (1,B) and (2,A) give rows {1,2}, so the
            // total is 2.
            var rows = _cells.Select(c => c.Row).Distinct().ToArray();
            var total = (double)rows.Length;
            TotalText = total.ToString();
            TotalIsCorrect = total.Cmp(_engine.Tabulation.ValidRowsCount, 0.0001);

            var items = Items.Cast<Item>().ToArray();
            // Weighted totals are shown only when every item has a valid weighted N and factor;
            // otherwise both are blanked.
            OnlyWeightedText = TotalWeightedText = null;
            // Example: weighted N values 30 and 50 sum to 80. With 60 selected rows out of 100
            // valid rows, TotalWeighted is 80 + (100 − 60) = 120, and F0 prints whole numbers.
            if (items.All(i => i.IsWeightedNCorrect && i.IsWeightFactorCorrect && i.WeightedN != null && i.WeightingFactor != null))
            {
                var sumOfWeightedNInTheQueries = items.Sum(i => (double)i.WeightedN);
                OnlyWeightedText = sumOfWeightedNInTheQueries.ToString("F0");
                TotalWeightedText = (sumOfWeightedNInTheQueries + (_engine.Tabulation.ValidRowsCount - total)).ToString("F0");
            }

            // Only the current tab selects rows, and only when dontSelect is false.
            if (IsCurrent && !dontSelect)
                _engine.SelectCells(rows, Header);

            Write();
            _refreshIsRequired = false;
        }

        void Write()
        {
            // Write creates the column under Header, or renames it to the same name, before
            // writing values.
            _engine.CreateOrRenameColumn(Header, Header, false);

            var valueColors = new List<ValueColor>();
            foreach (Item item in Items)
            {
                if (item.Cells != null)
                {
                    // Each item adds one entry per distinct row, carrying the item's factor and
                    // colour.
                    valueColors.AddRange(item.Cells.Select(c => c.Row).Distinct().Select(r => new ValueColor { Row = r, Value = item.WeightingFactor, Color = item.Color }));
                }
            }
            _engine.WriteValuesAndColors(valueColors, Header, WizardType.Weighting);
        }

        public bool CurrentlyUsedForTabulation
        {
            // True only when the engine's weighting column name equals Header; setting false
            // writes null to the engine.
            get { return _engine.CurrentWeightingColumn == Header; }
            set
            {
                AddIn.ExecIfPossibleSafeNoMessages(() =>
                {
                    _engine.CurrentWeightingColumn = value ? Header : null;
                    NotifyPropertyChanged("CurrentlyUsedForTabulation");
                });
            }
        }

        void OnRawDataChanged()
        {
            // Only a notification is raised; the getter reads the current value from the engine.
            NotifyPropertyChanged("CurrentlyUsedForTabulation");
        }
    }
}
