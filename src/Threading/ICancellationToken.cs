/*
 * Lets code check for cancellation and throw when it has been requested.
 */
namespace Shared.Threading
{
    public interface ICancellationToken
    {
        void ThrowIfCancellationRequested();
    }
}
