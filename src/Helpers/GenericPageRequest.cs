/*
 * Joins PageRequest's paging fields with a query returning a PageResponse of T.
 */
using Shared.Models;
using Shared.CQS;

namespace Shared.Helpers
{
	public class GenericPageRequest<T> : PageRequest, IQuery<PageResponse<T>>
	{
	}
}
