/*
 * Holds one query row of a recoding or weighting tab. Setting Query runs Recalculate, which asks
 * the engine's tabulation for the matching cells and records whether the query is valid. A changed
 * cell set raises ResultChanged, which the owning tab uses to refresh. Edits from the view go
 * through Query_Model and are handed to a combiner with a 300 ms span before they reach Query. The
 * item listens to the engine's raw data changes until Detach is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Drawing.Color;
namespace Teldetix.Ntable.RecodingAndWeighting
{
    abstract class BaseItem : NotifyPropertyChangedClass
    {
        private readonly IRecodingAndWeightingEngine _recodingEngine;

        private string _currentTabVariable;
        private Color _color;
        protected const int Timeout = 300;
        private string _query;
        private string _query_Model;
        private bool _isQueryCorrect;
        private ToolTip _errorToolTip;
        private RowCol[] _cells;
        private bool _respondentsCrossing;
        public abstract BaseItemSkeleton Skeleton { get; set; }
        /// <summary>
        /// Runs the deferred Query_Model update with a 300 ms span on the main thread.
        /// </summary>
        private readonly ProcCallCombiner _procCallCombiner_Query = new ProcCallCombiner();

        protected BaseItem(IRecodingAndWeightingEngine recodingEngine)
        {
            _recodingEngine = recodingEngine;
            _recodingEngine.RawDataChanged += OnRawDataChanged;
        }

        /// <summary>
        /// Holds the tab's own column name, which Variables leaves out; changing it re-notifies
        /// Variables.
        /// </summary>
        public string CurrentTabVariable
        {
            get { return _currentTabVariable; }
            set
            {
                _currentTabVariable = value;
                NotifyPropertyChanged("Variables");
            }
        }

        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color == value)
                    return;
                _color = value;
                NotifyPropertyChanged("Color_Model");
                ColorChanged?.Invoke(this);
            }
        }

        public SolidColorBrush Color_Model
        {
            get { return new SolidColorBrush(System.Windows.Media.Color.FromArgb(Color.A, Color.R, Color.G, Color.B)); }
        }

        public event Action<BaseItem> ColorChanged;

        /// <summary>
        /// Setting Query recalculates at once. It also copies the value into _query_Model when they
        /// differ, so the view shows queries set in code, such as from a skeleton.
        /// </summary>
        public string Query
        {
            get { return _query; }
            set
            {
                if (_query == value)
                    return;
                _query = value;
                AddIn.ExecIfPossibleSafeNoMessages(() =>
                {
                    Recalculate();
                    if (_query_Model != _query)
                    {
                        _query_Model = _query;
                        NotifyPropertyChanged("Query_Model");
                        NotifyPropertyChanged("QueryIsEmpty");
                    }
                });
            }
        }

        /// <summary>
        /// The view's copy is stored at once, but Query, and with it Recalculate, is only set when
        /// the combiner runs the action.
        /// </summary>
        public string Query_Model
        {
            get { return _query_Model; }
            set
            {
                if (_query_Model == value)
                    return;
                _query_Model = value;

                Action proc = () =>
                {
                    Query = _query_Model;
                    NotifyPropertyChanged("Query_Model");
                    NotifyPropertyChanged("QueryIsEmpty");
                };
                _procCallCombiner_Query.ProcExecInMainThreadSafe(proc, TimeSpan.FromMilliseconds(Timeout));
            }
        }

        public bool QueryIsEmpty
        {
            get { return Query.IsNullOrWhiteSpace(); }
        }
        public bool IsQueryCorrect
        {
            get { return _isQueryCorrect; }
            private set
            {
                if (_isQueryCorrect == value)
                    return;
                _isQueryCorrect = value;
                NotifyPropertyChanged("IsQueryCorrect");
            }
        }

        public ToolTip ErrorToolTip
        {
            get { return _errorToolTip; }
            private set
            {
                _errorToolTip = value;
                NotifyPropertyChanged("ErrorToolTip");
            }
        }

        public string CountText
        {
            get
            {
                if (Count != null)
                    return Count.ToString();
                return null;
            }
        }

        public void Remove()
        {
            RemoveRequest?.Invoke(this);
        }

        public event Action<BaseItem> RemoveRequest;

        private void OnRawDataChanged()
        {
            NotifyPropertyChanged("Variables");
        }

        /// <summary>
        /// A removed item no longer answers raw data changes.
        /// </summary>
        public void Detach()
        {
            _recodingEngine.RawDataChanged -= OnRawDataChanged;
        }

        /// <summary>
        /// Column titles except the tab's own column, compared ignoring case, with the entry
        /// "Variable" placed first.
        /// </summary>
        public ReadOnlyCollection<string> Variables
        {
            get
            {
                return AddIn.ExecSafe(() =>
                    {
                        var list = _recodingEngine.Tabulation.RawData.ColumnTitles.Select(c => c.Key).ToList();
                        list.RemoveAll(i => i.EqualsIC(CurrentTabVariable));
                        list.Insert(0, "Variable");
                        return new ReadOnlyCollection<string>(list);
                    }
                );
            }
        }

        /// <summary>
        /// True for the same reference or both null, false if only one is null or the lengths
        /// differ. Otherwise equal when every cell of set1 is in set2, so order does not matter.
        /// Any exception counts as different.
        /// </summary>
        private static bool CompareSetsOfCells(RowCol[] set1, RowCol[] set2)
        {
            try
            {
                if (Equals(set1, set2))
                    return true;

                if (set1 == null || set2 == null)
                    return false;

                if (set1.Length != set2.Length)
                    return false;

                return !set1.Except(set2).Any();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public RowCol[] Cells
        {
            get { return _cells; }
            // ResultChanged and the CountText notification fire only when the new cell set differs
            // from the current one.
            private set
            {
                AddIn.ExecIfPossibleSafeNoMessages(() =>
                    {
                        if (CompareSetsOfCells(_cells, value))
                            return;
                        _cells = value;
                        ResultChanged?.Invoke(this);
                        NotifyPropertyChanged("CountText");
                    }
                );
            }
        }

        /// <summary>
        /// Distinct rows, so two cells in one row count once; null when there are no cells.
        /// </summary>
        protected int? Count
        {
            get
            {
                if (Cells == null)
                    return null;

                return AddIn.ExecSafe(() => Cells.Select(c => c.Row).Distinct().Count());
            }
        }

        public event Action<BaseItem> ResultChanged;

        /// <summary>
        /// A blank query marks the item invalid with a message. Otherwise it is marked valid before
        /// FindCells runs, and any exception from the engine turns it back to invalid with the
        /// exception's message. Cells is null in both failure cases.
        /// </summary>
        public void Recalculate()
        {
            if (String.IsNullOrWhiteSpace(Query))
            {
                IsQueryCorrect = false;
                ErrorToolTip = new ToolTip { Content = "Query should not be empty" };
                Cells = null;
                return;
            }
            try
            {
                IsQueryCorrect = true;
                ErrorToolTip = null;
                Cells = _recodingEngine.Tabulation.FindCells(Query, null);
            }
            catch (Exception ex)
            {
                ErrorToolTip = new ToolTip { Content = ex.Message };
                IsQueryCorrect = false;
                Cells = null;
            }
        }

        public bool RespondentsCrossing
        {
            get { return _respondentsCrossing; }
            set
            {
                if (_respondentsCrossing == value)
                    return;
                _respondentsCrossing = value;
                NotifyPropertyChanged("RespondentsCrossing");
            }
        }

        public void SelectCells()
        {
            _recodingEngine.SelectCellsAndPositionToStart(Cells);
        }

        /// <summary>
        /// Packs each of the sixteen RGB triples with red in the low byte and blue in the high
        /// byte; for example, 192, 108, 102 gives 102·65536 + 108·256 + 192 = 6712512.
        /// </summary>
        public int[] Colors
        {
            get
            {
                var list = new List<int>();
                int[][] rgbs =
                {
                    new[] { 192, 108, 102 }, new[] { 229, 194, 191 },
                    new[] { 245, 175, 102 }, new[] { 251, 221, 191 },
                    new[] { 249, 216, 101 }, new[] { 253, 239, 192 },
                    new[] { 192, 204, 102 }, new[] { 229, 234, 192 },
                    new[] { 145, 211, 203 }, new[] { 209, 236, 233 },
                    new[] { 156, 215, 246 }, new[] { 214, 238, 251 },
                    new[] { 113, 148, 194 }, new[] { 196, 210, 229 },
                    new[] { 174, 144, 180 }, new[] { 221, 209, 224 },
                };
                foreach (var rgb in rgbs)
                    list.Add(rgb[2] * 256 * 256 + rgb[1] * 256 + rgb[0]);
                return list.ToArray();
            }
        }

    }
}
