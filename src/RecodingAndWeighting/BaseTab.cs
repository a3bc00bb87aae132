/*
 * Shared base for a recoding or weighting tab that owns a column on the raw data sheet and an
 * observable list of items. Adding an item subscribes the tab to its remove, result and color
 * events, and each of these, as well as adding or removing items, triggers the derived Refresh.
 * Raw data changes recalculate every item while refreshes are suppressed through _dontRefresh,
 * then refresh once if needed. Renaming goes through the shared Rename model, with a one-shot
 * handler that renames the column before updating Header.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;
namespace Teldetix.Ntable.RecodingAndWeighting
{
    abstract class BaseTab : NotifyPropertyChangedClass
    {
        protected readonly IRecodingAndWeightingEngine _engine;
        private readonly Rename _renameModel;
        /// <summary>
        /// While set, the derived Refresh only records in _refreshIsRequired that it is needed, so
        /// bulk changes produce one refresh at the end.
        /// </summary>
        protected bool _dontRefresh;

        private string _header;

        /// <summary>
        /// Cells of the last successful refresh, kept for derived tabs and cleared when a refresh
        /// starts.
        /// </summary>
        protected RowCol[] _cells;
        protected bool _refreshIsRequired;
        private bool _totalIsCorrect;
        private string _totalText;
        public abstract BaseItem AddNewItem();
        protected abstract void Refresh(bool dontSelect = false);
        private string _validTotalText;


        /// <summary>
        /// Items must exist before CreateName, because setting Header iterates them.
        /// </summary>
        protected BaseTab(IRecodingAndWeightingEngine recodingEngine, Rename renameModel, string name)
        {
            _engine = recodingEngine;
            _engine.RawDataChanged += OnRawDataChanged;
            Items = new ObservableCollection<BaseItem>();
            Items.CollectionChanged += Items_CollectionChanged;
            _renameModel = renameModel;
            CreateName(name);
        }

        private void Item_RemoveRequest(BaseItem item)
        {
            Items.Remove(item);
        }

        public TabSkeleton Skeleton
        {
            get
            {
                return new TabSkeleton
                {
                    ColumnName = Header,
                    Items = Items.Select(i => i.Skeleton).ToArray()
                };
            }
            // Items are rebuilt with refreshes suppressed, and Refresh is called once at the end
            // whatever the flag says. Each skeleton is applied to a fresh item from AddNewItem,
            // which has already joined Items and gets its events.
            set
            {
                _dontRefresh = true;
                Header = value.ColumnName;
                foreach (BaseItem item in Items.ToArray())
                    Items.Remove(item);
                foreach (BaseItemSkeleton skeleton in value.Items)
                    AddNewItem().Skeleton = skeleton;
                _dontRefresh = false;
                Refresh();
            }
        }

        public string Header
        {
            get { return _header; }
            // Every item gets the new name, so its Variables list leaves out this column.
            set
            {
                _header = value;
                NotifyPropertyChanged("Header");
                AddIn.ExecIfPossibleSafeNoMessages(() =>
                    {
                        foreach (BaseItem i in Items)
                            i.CurrentTabVariable = value;
                        NotifyPropertyChanged("ColumnNameIsNotUniq");
                    });
            }
        }

        public ObservableCollection<BaseItem> Items { get; }

        /// <summary>
        /// Removed items are unsubscribed and detached, so they stop reacting to raw data. A
        /// refresh follows every change to the list.
        /// </summary>
        protected virtual void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AddIn.ExecIfPossibleSafeNoMessages(() =>
                {
                    if (e.NewItems != null)
                        foreach (BaseItem item in e.NewItems)
                        {
                            item.RemoveRequest += Item_RemoveRequest;
                            item.ResultChanged += Item_ResultChanged;
                            item.ColorChanged += Item_ColorChanged;
                        }

                    if (e.OldItems != null)
                        foreach (BaseItem item in e.OldItems)
                        {
                            item.RemoveRequest -= Item_RemoveRequest;
                            item.ResultChanged -= Item_ResultChanged;
                            item.ColorChanged -= Item_ColorChanged;
                            item.Detach();
                        }
                    Refresh();
                });
        }

        public bool IsCurrent { get; set; }
        
        private void CreateName(string name)
        {
            Header = name;

            _engine.ActivateRawDataSheet();
            _engine.CreateOrRenameColumn(name, null, true);
        }

        private void RecalculateAllItems()
        {
            foreach (BaseItem item in Items)
                item.Recalculate();
        }

        /// <summary>
        /// Item recalculations would each trigger Refresh, so they run suppressed. The refresh
        /// afterwards passes dontSelect, so raw data changes never move the selection.
        /// </summary>
        private void OnRawDataChanged()
        {
            _dontRefresh = true;
            RecalculateAllItems();
            _dontRefresh = false;
            if (_refreshIsRequired)
                Refresh(true);
            NotifyPropertyChanged("ColumnNameIsNotUniq");
            // If the engine throws a COMException, the earlier ValidTotalText stays.
            try
            {
                ValidTotalText = _engine.Tabulation.ValidRowsCount.ToString();
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// A removed tab and its items no longer answer raw data changes, so it never writes its
        /// column back.
        /// </summary>
        public virtual void Detach()
        {
            _engine.RawDataChanged -= OnRawDataChanged;
            foreach (BaseItem item in Items)
                item.Detach();
        }

        /// <summary>
        /// Names in use are every other column, all non-unique titles (even the tab's own) and
        /// "Valid?", so the dialog rejects them. Example: when Header appears twice on the sheet,
        /// keeping it is refused.
        /// </summary>
        public void ChangeName()
        {
            var list = _engine.Tabulation.RawData.ColumnTitles.Select(c => c.Key).ToList();
            list.RemoveAll(i => i.EqualsIC(Header));
            list.AddRange(_engine.Tabulation.RawData.NonUniqueColumnTitles);
            list.Add("Valid?");
            _renameModel.ValuesAlreadyInUse = list.ToArray();
            _renameModel.Text = Header;
            _renameModel.Show();

            // The handler removes itself first, so each ChangeName call reacts to exactly one
            // Finished.
            Action<bool> method = null;
            method = success =>
                {
                    _renameModel.Finished -= method;
                    if (success)
                    {
                        _engine.ActivateRawDataSheet();
                        _engine.CreateOrRenameColumn(_renameModel.Text, Header, true);
                        // CreateOrRenameColumn needs the old name, which Header still holds at
                        // this point.
                        Header = _renameModel.Text; // after CreateOrRenameColumn
                    }
                };
            _renameModel.Finished += method;
        }

        /// <summary>
        /// Flags both items of any pair that share a row; rows {1, 2} and {2, 5} share row 2. Items
        /// without cells are ignored, and all flags are cleared first.
        /// </summary>
        protected void CheckItemsRespondentsCrossing()
        {
            foreach (var item in Items)
                item.RespondentsCrossing = false;
            var items = Items.Where(i => i.Cells != null).ToArray();
            var rows = items.Select(i => i.Cells.Select(c => c.Row).ToArray()).ToArray();

            for (var i1 = 0; i1 < items.Length; i1++)
                for (var i2 = i1 + 1; i2 < items.Length; i2++)
                    if (rows[i1].Intersect(rows[i2]).Any())
                        items[i1].RespondentsCrossing = items[i2].RespondentsCrossing = true;
        }

        /// <summary>
        /// Selects the union of all items' cells, without duplicates.
        /// </summary>
        public void SelectCells()
        {
            List<RowCol> list = new List<RowCol>();
            foreach (BaseItem item in Items.Where(i => i.Cells != null))
                list.AddRange(item.Cells);
            _engine.SelectCellsAndPositionToStart(list.Distinct().ToArray());
        }

        private void Item_ColorChanged(BaseItem item)
        {
            Refresh();
        }

        private void Item_ResultChanged(BaseItem item)
        {
            Refresh();
        }

        public bool TotalIsCorrect
        {
            get { return _totalIsCorrect; }
            set
            {
                if (_totalIsCorrect != value)
                {
                    _totalIsCorrect = value;
                    NotifyPropertyChanged("TotalIsCorrect");
                }
            }
        }

        /// <summary>
        /// True when the sheet has more than one column titled like Header, ignoring case; engine
        /// errors are caught by ExecSafe.
        /// </summary>
        public bool ColumnNameIsNotUniq
        {
            get { return AddIn.ExecSafe(() => _engine.Tabulation.RawData.NonUniqueColumnTitles.ContainsIC(Header)); }
        }

        public void SelectColumnHeader()
        {
            _engine.ActivateRawDataSheet();
            _engine.CreateOrRenameColumn(Header, null, true);
        }

        public string TotalText
        {
            get { return _totalText; }
            protected set
            {
                _totalText = value;
                NotifyPropertyChanged("TotalText");
            }
        }

        public string ValidTotalText
        {
            get { return _validTotalText; }
            private set
            {
                _validTotalText = value;
                NotifyPropertyChanged("ValidTotalText");
            }
        }
    }
}
