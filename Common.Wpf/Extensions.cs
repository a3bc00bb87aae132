/*
 * Small helpers for the panes: blank-text checks, case-insensitive string equality and membership
 * with ordinal rules, and a tolerance compare for doubles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Teldetix
{
    public static class Extensions
    {
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool EqualsIC(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsIC(this IEnumerable<string> values, string value)
        {
            // Any stops at the first match. A null entry is passed on as the receiver, and
            // string.Equals accepts null, so a null entry matches only a null value.
            return values.Any(v => v.EqualsIC(value));
        }

        /// <summary>
        /// True when the two values differ by less than the tolerance.
        /// </summary>
        public static bool Cmp(this double value, double other, double tolerance)
        {
            // The bound is strict: Cmp(1.0, 1.5, 0.5) is false, because the difference 0.5 is not
            // below 0.5.
            return Math.Abs(value - other) < tolerance;
        }
    }
}
