namespace Teldetix.Ntable
{
    public interface ITabulation
    {
        IRawData RawData { get; }
        int ValidRowsCount { get; }
        /// <summary>
        /// The cells that the query finds in the given rows, all rows when rows is null. A query that
        /// can't be run throws, with a message for the user.
        /// </summary>
        RowCol[] FindCells(string query, int[] rows);
    }
}
