using System.Collections.Generic;

namespace Teldetix.Ntable
{
    public interface IRawData
    {
        /// <summary>
        /// Each title that occurs once in the sheet, with its column index.
        /// </summary>
        IDictionary<string, int> ColumnTitles { get; }
        /// <summary>
        /// Titles that occur more than once.
        /// </summary>
        string[] NonUniqueColumnTitles { get; }
    }
}
