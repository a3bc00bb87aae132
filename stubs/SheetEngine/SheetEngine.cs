// Stand-in for the spreadsheet host's engine, which is not rebuilt here: an in-memory raw data
// sheet (titles in column order, rows of cell texts, a colour per cell) that the example and the
// tests hand to the panes' Init as the host add-in hands in its own engine.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Teldetix.Ntable;
using Teldetix.Ntable.RecodingAndWeighting;

namespace Stubs
{
    public class SheetEngine : IRecodingAndWeightingEngine, ITabulation, IRawData
    {
        private const string ValidColumnTitle = "Valid?";

        private class Column
        {
            public string Title;
            public string[] Values;
            public Color[] Colors;
        }

        private readonly int _rowCount;
        private readonly List<Column> _columns = new List<Column>();
        private readonly Dictionary<WizardType, string> _savedTabs = new Dictionary<WizardType, string>();
        private List<RowCol> _selection = new List<RowCol>();
        private string _currentWeightingColumn;

        public SheetEngine(string[] titles, string[][] rows)
        {
            _rowCount = rows.Length;
            for (int col = 0; col < titles.Length; col++)
                AddColumn(titles[col]).Values = rows.Select(r => r[col]).ToArray();
        }

        public event Action RawDataChanged;

        public event Action SaveTabsRequest;

        /// <summary>
        /// Sign-in is not rebuilt: never raised.
        /// </summary>
        public event Action<bool> IsAuthenticatedChanged
        {
            add { }
            remove { }
        }

        public bool IsAuthenticated
        {
            get { return false; }
        }

        public bool DoNotSendRawDataColumnsChanged { get; set; }

        /// <summary>
        /// A change is sent as a column change, so the panes re-read it.
        /// </summary>
        public string CurrentWeightingColumn
        {
            get { return _currentWeightingColumn; }
            set
            {
                if (_currentWeightingColumn == value)
                    return;
                _currentWeightingColumn = value;
                ColumnsChanged();
            }
        }

        public ITabulation Tabulation
        {
            get { return this; }
        }

        public IRawData RawData
        {
            get { return this; }
        }

        public string[] Titles
        {
            get { return _columns.Select(c => c.Title).ToArray(); }
        }

        public RowCol[] Selection
        {
            get { return _selection.ToArray(); }
        }

        public string Cell(int row, string title)
        {
            return Find(title).Values[row];
        }

        public IDictionary<string, int> ColumnTitles
        {
            get
            {
                return TitleGroups().Where(g => g.Count() == 1)
                    .ToDictionary(g => g.Key, g => _columns.IndexOf(g.Single()), StringComparer.OrdinalIgnoreCase);
            }
        }

        public string[] NonUniqueColumnTitles
        {
            get { return TitleGroups().Where(g => g.Count() > 1).Select(g => g.Key).ToArray(); }
        }

        public int ValidRowsCount
        {
            get
            {
                var valid = Find(ValidColumnTitle);
                return valid == null ? 0 : valid.Values.Count(v => v == "1");
            }
        }

        public bool HasValidColumn
        {
            get { return Find(ValidColumnTitle) != null; }
        }

        public void CreateValidColumn()
        {
            AddColumn(ValidColumnTitle).Values = Enumerable.Repeat("1", _rowCount).ToArray();
            ColumnsChanged();
        }

        /// <summary>
        /// The query is terms Title=Value joined by "and" and "or", "and" binding tighter. Each
        /// matching row gives the cells of the terms that hold in it.
        /// </summary>
        public RowCol[] FindCells(string query, int[] rows)
        {
            var alternatives = Regex.Split(query.Trim(), @"\s+or\s+", RegexOptions.IgnoreCase)
                .Select(a => Regex.Split(a, @"\s+and\s+", RegexOptions.IgnoreCase).Select(ParseTerm).ToArray())
                .ToArray();
            var cells = new List<RowCol>();
            foreach (var row in rows ?? Enumerable.Range(0, _rowCount))
            {
                if (!alternatives.Any(terms => terms.All(t => Holds(t, row))))
                    continue;
                cells.AddRange(alternatives.SelectMany(terms => terms).Where(t => Holds(t, row))
                    .Select(t => new RowCol(row, t.Item1)).Distinct());
            }
            return cells.ToArray();
        }

        public void CreateOrRenameColumn(string newColumnName, string oldColumnName, bool reselectTitle = true)
        {
            var old = oldColumnName == null ? null : Find(oldColumnName);
            if (old != null)
            {
                if (old.Title == newColumnName)
                    return;
                if (IsWeightingColumn(old))
                    _currentWeightingColumn = newColumnName;
                old.Title = newColumnName;
            }
            else if (Find(newColumnName) == null)
                AddColumn(newColumnName);
            else
                return;
            ColumnsChanged();
        }

        public void RemoveColumn(string columnName)
        {
            var column = Find(columnName);
            if (!_columns.Remove(column))
                return;
            if (IsWeightingColumn(column))
                _currentWeightingColumn = null;
            ColumnsChanged();
        }

        public void SelectCellsAndPositionToStart(params RowCol[] cells)
        {
            _selection = (cells ?? new RowCol[0]).ToList();
        }

        public void SelectCells(int[] rows, string columnName)
        {
            var col = _columns.IndexOf(Find(columnName));
            _selection = rows.Select(r => new RowCol(r, col)).ToList();
        }

        public void WriteValuesAndColors(List<ValueColor> valueColors, string columnName, WizardType wizardType)
        {
            var column = Find(columnName);
            column.Values = new string[_rowCount];
            column.Colors = new Color[_rowCount];
            foreach (var valueColor in valueColors)
            {
                column.Values[valueColor.Row] = valueColor.Value?.ToString();
                column.Colors[valueColor.Row] = valueColor.Color;
            }
        }

        public void SaveTabs(string data, WizardType wizardType)
        {
            _savedTabs[wizardType] = data;
        }

        public string GetSavedTabs(WizardType wizardType)
        {
            string data;
            return _savedTabs.TryGetValue(wizardType, out data) ? data : null;
        }

        /// <summary>
        /// Asks the panes to save their tabs, as the host does before it saves its workbook.
        /// </summary>
        public void RequestSaveTabs()
        {
            SaveTabsRequest?.Invoke();
        }

        /// <summary>
        /// There is one sheet.
        /// </summary>
        public void ActivateRawDataSheet()
        {
        }

        private IEnumerable<IGrouping<string, Column>> TitleGroups()
        {
            return _columns.GroupBy(c => c.Title, StringComparer.OrdinalIgnoreCase);
        }

        private Column Find(string title)
        {
            return _columns.FirstOrDefault(c => c.Title.Equals(title, StringComparison.OrdinalIgnoreCase));
        }

        private bool IsWeightingColumn(Column column)
        {
            return column.Title.Equals(_currentWeightingColumn, StringComparison.OrdinalIgnoreCase);
        }

        private Column AddColumn(string title)
        {
            var column = new Column { Title = title, Values = new string[_rowCount], Colors = new Color[_rowCount] };
            _columns.Add(column);
            return column;
        }

        private void ColumnsChanged()
        {
            if (!DoNotSendRawDataColumnsChanged)
                RawDataChanged?.Invoke();
        }

        private Tuple<int, string> ParseTerm(string term)
        {
            var equals = term.IndexOf('=');
            if (equals < 0)
                throw new ArgumentException("'" + term.Trim() + "' is not of the form Title=Value.");
            var title = term.Substring(0, equals).Trim();
            var column = Find(title);
            if (column == null)
                throw new ArgumentException("Unknown variable '" + title + "'.");
            return Tuple.Create(_columns.IndexOf(column), term.Substring(equals + 1).Trim());
        }

        private bool Holds(Tuple<int, string> term, int row)
        {
            return (_columns[term.Item1].Values[row] ?? "").Trim() == term.Item2;
        }
    }
}
