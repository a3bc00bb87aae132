using System.Globalization;

namespace Teldetix.Utils
{
    /// <summary>
    /// Reads a decimal number written with the current culture's separator or with '.'. Blank text
    /// and anything else is Wrong.
    /// </summary>
    public class DecimalValueParser
    {
        public enum Result
        {
            Wrong,
            Right
        }

        public DecimalValueParser(string text)
        {
            double value;
            if (!text.IsNullOrWhiteSpace()
                && (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                    || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)))
            {
                Value = value;
                Success = Result.Right;
            }
        }

        public Result Success { get; }

        public double Value { get; }
    }
}
