/*
 * An ICancellationToken that never signals cancellation; each GetInstance call returns a new
 * instance whose check does nothing.
 */
namespace Shared.Threading
{
    public class EmptyCancellationToken : ICancellationToken
    {
        public static EmptyCancellationToken GetInstance()
        {
            return new EmptyCancellationToken();
        }
        public void ThrowIfCancellationRequested()
        {
        }
    }
}
