/*
 * Manages the tabs of the recoding or weighting wizard, each tied to a raw-data column, and
 * persists their layout through the engine. The constructor restores saved tabs through the
 * abstract AddTabFromSkeleton. Adding a tab, removing a tab and engine save requests all end in
 * Save, which serializes every tab's skeleton under this instance's wizard type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teldetix.Ntable.Recoding;
using Teldetix.Ntable.Weighting;

namespace Teldetix.Ntable.RecodingAndWeighting
{
    internal abstract class BaseMain : NotifyPropertyChangedClass
    {
        /// <summary>
        /// Keeps the recoding and weighting layouts apart in SaveTabs and GetSavedTabs.
        /// </summary>
        private readonly WizardType _wizardType;
        private BaseTab _currentTab;
        private bool _isAuthenticated;

        protected abstract void AddTabFromSkeleton(string columnName, TabSkeleton tabSkeleton);
        protected abstract void AddTab();

        protected BaseMain(IRecodingAndWeightingEngine engine, WizardType wizardType)
        {
            _wizardType = wizardType;
            Engine = engine;
            RenameModel = new Rename();
            Tabs = new System.Collections.ObjectModel.ObservableCollection<BaseTab>();
            Engine.SaveTabsRequest += Save;
            // This runs inside the base constructor, so AddTabFromSkeleton overrides execute
            // before the derived constructor body has run.
            TryToRestore();
            // The field is set directly, so construction raises no notification. Later engine
            // changes go through the setter, which notifies only when the value differs.
            _isAuthenticated = engine.IsAuthenticated;
            engine.IsAuthenticatedChanged += isAuthenticated => IsAuthenticated = isAuthenticated;
        }

        public System.Collections.ObjectModel.ObservableCollection<BaseTab> Tabs { get; }
        public IRecodingAndWeightingEngine Engine { get; }

        public void AddNewTab()
        {
            // The rename dialog treats these names as taken: every column title key, the
            // non-unique titles, and the literal "Valid?".
            var valuesAlreadyInUse = Engine.Tabulation.RawData.ColumnTitles.Select(c => c.Key).ToList();
            valuesAlreadyInUse.AddRange(Engine.Tabulation.RawData.NonUniqueColumnTitles);
            valuesAlreadyInUse.Add("Valid?");

            RenameModel.ValuesAlreadyInUse = valuesAlreadyInUse.ToArray();
            RenameModel.Text = "";
            RenameModel.Show();
            // The variable is declared null first so the lambda can unsubscribe itself, which
            // makes the handler run once per dialog. A result of false adds no tab.
            Action<bool> method = null;
            method = success =>
            {
                RenameModel.Finished -= method;

                if (success)
                {
                    AddTab();
                }
            };
            RenameModel.Finished += method;

            Save();
        }

        public void RemoveCurrentTab()
        {
            // A current tab is required, because a null CurrentTab throws here. The tab is
            // detached before its column is removed from the engine.
            CurrentTab.Detach();
            Engine.RemoveColumn(CurrentTab.Header);
            Tabs.Remove(CurrentTab);
            Save();
        }

        public BaseTab CurrentTab
        {
            get { return _currentTab; }
            set
            {
                // Assigning the same instance again changes nothing and raises no notification.
                if (ReferenceEquals(_currentTab, value))
                    return;
                AddIn.ExecIfPossibleSafeNoMessages(() =>
                {
                    if (_currentTab != null)
                        _currentTab.IsCurrent = false;
                    _currentTab = value;
                    NotifyPropertyChanged("CurrentTab");

                    if (_currentTab != null)
                        _currentTab.IsCurrent = true;
                });
            }
        }

        public Rename RenameModel { get; protected set; }

        protected void Save()
        {
            // Tabs are written in collection order. With no tabs, the skeleton holds an empty
            // array.
            MainSkeleton skeleton = new MainSkeleton();
            List<TabSkeleton> list = new List<TabSkeleton>();
            foreach (BaseTab tab in Tabs)
            {
                list.Add(tab.Skeleton);
            }
            skeleton.Tabs = list.ToArray();
            string data = Utils.UtilSerialization.SerializeDataContract(skeleton);
            Engine.SaveTabs(data, _wizardType);
        }

        private void TryToRestore()
        {
            string savedTabs = Engine.GetSavedTabs(_wizardType);
            if (savedTabs.IsNullOrWhiteSpace())
                return;
            try
            {
                MainSkeleton skeleton = Utils.UtilSerialization.DeserializeDataContract<MainSkeleton>(savedTabs);
                foreach (TabSkeleton skel in skeleton.Tabs)
                {
                    // A tab that fails to rebuild is skipped so the others still load. An
                    // unreadable string or a null Tabs array restores nothing.
                    try
                    {
                        AddTabFromSkeleton(skel.ColumnName, skel);
                    }
                    catch { }
                }
            }
            catch
            {
            }
            if (Tabs.Any()) CurrentTab = Tabs.Last();
        }

        public bool IsAuthenticated
        {
            get { return _isAuthenticated; }
            private set
            {
                if (_isAuthenticated != value)
                {
                    _isAuthenticated = value;
                    NotifyPropertyChanged("IsAuthenticated");
                }
            }
        }
    }

    /// <summary>
    /// Passed to the engine to select which wizard's saved tabs and written values are meant.
    /// </summary>
    public enum  WizardType
    {
        Recoding,
        Weighting
    }
}
