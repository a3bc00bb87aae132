/*
 * Defines the engine operations the wizards need: creating, renaming and removing columns,
 * selecting cells, writing values with colors, and storing serialized tab layouts per wizard type.
 */
using System;
using System.Collections.Generic;

namespace Teldetix.Ntable.RecodingAndWeighting
{
    public interface IRecodingAndWeightingEngine : IWizardEngine
    {
        void CreateOrRenameColumn(string newColumnName, string oldColumnName, bool reselectTitle = true);
        void RemoveColumn(string columnName);
        void SelectCellsAndPositionToStart(params RowCol[] cells);
        void SelectCells(int[] rows, string columnName);
        void WriteValuesAndColors(List<ValueColor> valueColors, string columnName, WizardType wizardType);
        void SaveTabs(string data, WizardType wizardType);
        string GetSavedTabs(WizardType wizardType);
        /// <summary>
        /// BaseMain answers this event by serializing and saving its tabs.
        /// </summary>
        event Action SaveTabsRequest;
        string CurrentWeightingColumn { get; set; }
        void ActivateRawDataSheet();
    }
}
