/*
 * Contract for a handler that takes one query object and returns a TResult.
 */
namespace Shared.CQS
{
    public interface IQueryHandler<TQuery, TResult>
    {
        TResult Handle(TQuery query);
    }
}
