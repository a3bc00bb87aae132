using Stubs;

namespace RecodingAndWeighting.Tests
{
    internal static class Respondents
    {
        /// <summary>
        /// Three made-up respondents under three titles, Gender, Age and Valid? unless told. Column
        /// changes are not sent, as while the pane is hidden: on a change the tabs recalculate their
        /// queries, and that needs WPF.
        /// </summary>
        public static SheetEngine Sheet(params string[] titles)
        {
            if (titles.Length == 0)
                titles = new[] { "Gender", "Age", "Valid?" };
            var rows = new[] { new[] { "1", "25", "1" }, new[] { "2", "40", "1" }, new[] { "1", "33", "1" } };
            return new SheetEngine(titles, rows) { DoNotSendRawDataColumnsChanged = true };
        }
    }
}
