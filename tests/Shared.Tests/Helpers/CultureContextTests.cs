/*
 * Checks the disposable culture scope. While open it sets the thread culture to en-GB, and on
 * dispose it puts back whatever culture it found.
 */
using System.Globalization;
using System.Threading;
using Shared.Helpers;
using Xunit;

namespace Shared.Tests.Helpers
{
    public class CultureContextTests
    {
        [Fact]
        public void SwitchesToTheDefaultCultureAndRestoresThePreviousOne()
        {
            var previous = Thread.CurrentThread.CurrentCulture;
            // de-DE is set first so that restoring it differs from the default, and because its
            // comma decimal separator would print 1.5 differently.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                using (CultureContext.AsDorlavexStandardCulture())
                {
                    Assert.Equal("en-GB", Thread.CurrentThread.CurrentCulture.Name);
                    Assert.Equal("1.5", 1.5.ToString());
                }

                Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
