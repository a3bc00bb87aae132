using System;

namespace Teldetix.Ntable
{
    /// <summary>
    /// The host's engine as a wizard pane sees it: the raw data, its changes and the "Valid?" column.
    /// </summary>
    public interface IWizardEngine
    {
        ITabulation Tabulation { get; }
        event Action RawDataChanged;
        bool IsAuthenticated { get; }
        event Action<bool> IsAuthenticatedChanged;
        bool DoNotSendRawDataColumnsChanged { get; set; }
        bool HasValidColumn { get; }
        void CreateValidColumn();
    }
}
