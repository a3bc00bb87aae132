using System.Windows.Input;

namespace Teldetix.Wpf
{
    public static class KeyExtensions
    {
        /// <summary>
        /// Return is the same key as Enter.
        /// </summary>
        public static bool IsEnter(this Key key)
        {
            return key == Key.Enter;
        }
    }
}
