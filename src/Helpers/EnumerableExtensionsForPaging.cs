/*
 * Applies a PageRequest's Skip and Take; the sequence is read only when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shared.Helpers
{
	public static class EnumerableExtensionsForPaging
	{
		public static IEnumerable<T> Paginate<T>(this IEnumerable<T> collection, PageRequest pageRequest)
		{
			return collection.Skip(pageRequest.Skip).Take(pageRequest.Take);
		}
	}
}
