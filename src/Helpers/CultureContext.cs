/*
 * Switches the current thread to the project's default culture until disposed, then restores the
 * cultures it found.
 */
using System;
using System.Globalization;
using System.Threading;
using Shared.Extensions;

namespace Shared.Helpers
{
    /// <summary>
    /// Must be disposed on the thread that created it, because Dispose restores the cultures of
    /// whichever thread is current.
    /// </summary>
    public sealed class CultureContext : IDisposable
    {
        private readonly CultureInfo previousCulture;
        private readonly CultureInfo previousUICulture;

        /// <summary>
        /// Saves both cultures before replacing them, so nested contexts restore correctly when
        /// disposed in reverse order.
        /// </summary>
        private CultureContext(CultureInfo culture)
        {
            previousCulture = Thread.CurrentThread.CurrentCulture;
            previousUICulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        /// <summary>
        /// Returned as IDisposable for a using block. An unknown culture name makes GetCultureInfo
        /// throw CultureNotFoundException before anything changes.
        /// </summary>
        public static IDisposable AsDorlavexStandardCulture()
            => new CultureContext(CultureInfo.GetCultureInfo(LanguageHelper.GetDefaultCulture()));

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = previousCulture;
            Thread.CurrentThread.CurrentUICulture = previousUICulture;
        }
    }
}
