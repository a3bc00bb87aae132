using System;
using System.Diagnostics;

namespace Teldetix
{
    /// <summary>
    /// Runs view code so that an exception is traced and goes no further: no message box is shown.
    /// </summary>
    public static class AddIn
    {
        public static void ExecIfPossibleSafeNoMessages(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns default(T) when func throws.
        /// </summary>
        public static T ExecSafe<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return default(T);
            }
        }
    }
}
