/*
 * Checks sorting and paging of an IQueryable by a PageRequest. The cases are sorting by a property
 * path given as text, nulls along that path, paging after sorting, the defaults for a missing
 * request or column, and the errors for bad requests. Every test runs against three in-memory
 * orders, one with no priority and no customer.
 */
using System.Linq;
using Shared.Exceptions;
using Shared.Extensions;
using Shared.Helpers;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class IQueryableExtensionsTests
    {
        public class Customer { public string Name { get; set; } public int Age { get; set; } }

        public class Order { public int ID { get; set; } public int? Priority { get; set; } public Customer Customer { get; set; } }

        /// <summary>
        /// Order 2 has neither Priority nor Customer, so the sort tests cover null values and null
        /// parents.
        /// </summary>
        private static readonly IQueryable<Order> Orders = new[]
        {
            new Order { ID = 1, Priority = 2, Customer = new Customer { Name = "Cy", Age = 30 } },
            new Order { ID = 2 },
            new Order { ID = 3, Priority = 1, Customer = new Customer { Name = "Al", Age = 20 } },
        }.AsQueryable();

        private static int[] Ids(IQueryable<Order> query) => query.Select(o => o.ID).ToArray();

        [Fact]
        public void ApplyPageRequestSafelySortsThenPages()
        {
            // Sorting by ID descending gives 3, 2, 1; skipping one and taking one leaves order 2.
            var request = new PageRequest { SortColumn = "id", SortDescending = true, Skip = 1, Take = 1 };

            Assert.Equal(new[] { 2 }, Ids(Orders.ApplyPageRequestSafely(request)));
        }

        [Fact]
        public void SortFollowsANestedPathAndSortsANullParentAsTheDefault()
        {
            // Column names match ignoring case, and the null customer of order 2 sorts as the
            // default value: it comes first ascending by name and last descending by age (30, 20,
            // then 0).
            Assert.Equal(new[] { 2, 3, 1 }, Ids(Orders.Sort("customer.name", false)));
            Assert.Equal(new[] { 1, 3, 2 }, Ids(Orders.Sort("Customer.Age", true)));
            // A null Priority sorts before 1 and 2.
            Assert.Equal(new[] { 2, 3, 1 }, Ids(Orders.Sort("Priority", false)));
            // A blank column leaves the original order, even though descending was asked for.
            Assert.Equal(new[] { 1, 2, 3 }, Ids(Orders.Sort(" ", true)));
        }

        [Fact]
        public void ANullRequestChangesNothingAndAMissingColumnBecomesTheDefault()
        {
            // A null request returns the very same query instance.
            Assert.Same(Orders, Orders.ApplyPageRequestSafely(null));

            var request = new PageRequest { SortDescending = true };
            // With no column given, the sort is by ID, here descending: 3, 2, 1.
            Assert.Equal(new[] { 3, 2, 1 }, Ids(Orders.ApplyPageRequestSafely(request)));
            // The request object itself is changed: its SortColumn is set to ID.
            Assert.Equal("ID", request.SortColumn);
        }

        [Theory]
        [InlineData("Customer.Name", 0, 0, "Cannot sort by 'Customer.Name' column.")]
        [InlineData("ID", -1, 0, "Skip cannot be negative.")]
        [InlineData("ID", 0, -1, "Take cannot be negative.")]
        public void ABadRequestIsRejected(string column, int skip, int take, string message)
        {
            var request = new PageRequest { SortColumn = column, Skip = skip, Take = take };

            // Sort accepts Customer.Name, but ApplyPageRequestSafely refuses it, so the safe path
            // takes fewer columns than Sort does; negative Skip or Take are refused with their own
            // messages.
            Assert.Equal(message, Assert.Throws<BadRequestException>(() => Orders.ApplyPageRequestSafely(request)).Message);
        }
    }
}
