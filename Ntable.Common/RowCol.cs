namespace Teldetix.Ntable
{
    /// <summary>
    /// One cell of the raw data; equal when row and column are.
    /// </summary>
    public struct RowCol
    {
        public RowCol(int row, int col)
        {
            Row = row;
            Col = col;
        }

        public int Row { get; }

        public int Col { get; }
    }
}
