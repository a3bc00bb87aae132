/*
 * Weighting variant of BaseMain. It also exposes the engine's current weighting column and the
 * raw-data column list for binding, and re-announces both on every RawDataChanged. If construction
 * leaves no tabs, it opens the add-tab dialog. The dialog's result either creates a new tab or
 * sets an existing raw-data column as the engine's weighting column.
 */
using Teldetix.Ntable.Controls;
using System;
using System.Linq;
using Teldetix.Ntable.RecodingAndWeighting;
using Teldetix;

namespace Teldetix.Ntable.Weighting
{
    class Main : BaseMain
    {
        public Main(IRecodingAndWeightingEngine engine)
            : base(engine, WizardType.Weighting)
        {
            AddNewTabModel = new AddNewTabDialogModel();
            Engine.RawDataChanged += OnRawDataChanged;

            if (!Tabs.Any())
                ShowAddNewTabDialog();
        }

        public AddNewTabDialogModel AddNewTabModel { get; set; }

        private void ShowAddNewTabDialog()
        {
            // Column titles, non-unique titles and "Valid?" are collected and passed to the dialog
            // as ValuesAlreadyInUse.
            AddNewTabModel.ValuesAlreadyInUse = 
                Engine.Tabulation.RawData.ColumnTitles.Select(c => c.Key) //Col titles
                .Concat(Engine.Tabulation.RawData.NonUniqueColumnTitles) //Non unique col titles
                .Concat(new[] { "Valid?" }) //And "Valid?" column
                .ToArray();

            AddNewTabModel.Text = "";
            AddNewTabModel.DialogCreateNew = false;
            AddNewTabModel.DialogSelectAlreadyExisted = false;
            AddNewTabModel.SelectedColumn = Engine.CurrentWeightingColumn;

            // An empty entry is put first, so titles A and B become "", A, B.
            var columns = Engine.Tabulation.RawData.ColumnTitles.Select(c => c.Key).ToList();
            columns.Insert(0, "");
            AddNewTabModel.ExistedColumns = columns.ToArray();

            AddNewTabModel.Show();
            // The delegate is declared before it is assigned so it can unsubscribe itself. It runs
            // once per dialog, and reopening adds a fresh handler.
            Action<bool> method = null;
            method = delegate(bool success)
            {
                AddNewTabModel.Finished -= method;
                if (success)
                {
                    if (AddNewTabModel.DialogCreateNew)
                    {
                        var tab = new Tab(Engine, RenameModel, AddNewTabModel.Text);
                        tab.AddNewItem();
                        Tabs.Add(tab);
                        CurrentTab = tab;

                        // A count of 1 after the add means this is the only tab, so it also
                        // becomes the engine's weighting column.
                        if (Tabs.Count == 1)
                            tab.CurrentlyUsedForTabulation = true;
                    }
                    else if (AddNewTabModel.DialogSelectAlreadyExisted)
                        Engine.CurrentWeightingColumn = AddNewTabModel.SelectedColumn;
                }
            };
            AddNewTabModel.Finished += method;
            Save();
        }

        protected override void AddTabFromSkeleton(string columnName, TabSkeleton tabSkeleton)
        {
            var tab = new Tab(Engine, RenameModel, columnName) { Skeleton = tabSkeleton };
            Tabs.Add(tab);
        }

        protected override void AddTab()
        {
            var tab = new Tab(Engine, RenameModel, RenameModel.Text);
            tab.AddNewItem();
            Tabs.Add(tab);
            CurrentTab = tab;
        }

        public string CurrentWeightingColumn
        {
            get { return Engine.CurrentWeightingColumn; }
            set {
                // The equality guard skips writing to the engine and notifying when the value is
                // unchanged.
                if (Engine.CurrentWeightingColumn == value)
                    return;
                Engine.CurrentWeightingColumn = value;
                NotifyPropertyChanged("CurrentWeightingColumn");
            }
        }

        public string[] RawDataColumns
        {
            // The list is rebuilt on every get, with the same leading empty entry as the dialog.
            get { return AddIn.ExecSafe(() => 
            {
                var columns = Engine.Tabulation.RawData.ColumnTitles.Select(c => c.Key).ToList();
                columns.Insert(0, "");
                return columns.ToArray();
            });}
        }

        void OnRawDataChanged()
        {
            // A raw-data change can alter both the column list and the engine's current column, so
            // both are re-announced.
            NotifyPropertyChanged("CurrentWeightingColumn");
            NotifyPropertyChanged("RawDataColumns");
        }
    }
}
