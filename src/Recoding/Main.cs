/*
 * Recoding variant of BaseMain built with WizardType.Recoding. It decides how tabs are built, and
 * if the base starts with no tabs it adds one.
 */
using Teldetix.Ntable.Controls;
using System.Linq;
using Teldetix.Ntable.RecodingAndWeighting;
using Teldetix;

namespace Teldetix.Ntable.Recoding
{
    class Main : BaseMain
    {
        public Main(IRecodingAndWeightingEngine engine)
            : base(engine, WizardType.Recoding)
        {
            if (!Tabs.Any())
                AddNewTab();
        }

        protected override void AddTabFromSkeleton(string columnName, TabSkeleton tabSkeleton)
        {
                    // Restored tabs are appended without being made current.
                    var tab = new Tab(Engine, RenameModel, columnName) { Skeleton = tabSkeleton };
                    Tabs.Add(tab);
        }

        protected override void AddTab()
        {
            // A new tab is named from RenameModel.Text, gets one item and becomes current.
            var tab = new Tab(Engine, RenameModel, RenameModel.Text);
            tab.AddNewItem();
            Tabs.Add(tab);
            CurrentTab = tab;
        }
    }
}
