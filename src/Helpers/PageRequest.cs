/*
 * Request for one page: a sort column and direction, then how many items to skip and take.
 */
namespace Shared.Helpers
{
    public class PageRequest
    {
        public string SortColumn { get; set; }
        public bool SortDescending { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
