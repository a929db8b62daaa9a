/*
 * Marker interface with no members that ties a query type to its result type.
 */
namespace Shared.CQS
{
    public interface IQuery<TResult>
    {
    }
}
