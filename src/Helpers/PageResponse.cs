/*
 * One page of items together with a total count, the reply that pairs with PageRequest.
 */
using System.Collections.Generic;

namespace Shared.Helpers
{
    public class PageResponse<T>
    {
        public IEnumerable<T> Items { get; set; }
        public int TotalCount { get; set; }
    }
}
