/*
 * Pairs a row index with the value and color written there.
 */
using System.Drawing;
namespace Teldetix.Ntable.RecodingAndWeighting
{
    public class ValueColor
    {
        public int Row { get; set; }

        public object Value { get; set; }

        public Color Color { get; set; }
    }

}
