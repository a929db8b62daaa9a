/*
 * Adds sorting and paging to an IQueryable from a column name known only at run time, usually
 * taken from a PageRequest. Sort turns a path such as "Customer.Name" into an OrderBy or
 * OrderByDescending expression tree through AccessMember, and SkipAndTake then adds Skip and Take,
 * so the whole request stays an expression for the query provider to translate.
 * ApplyPageRequestSafely first checks the column against the entity's top-level properties and
 * reports an unknown name as a BadRequestException.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Shared.Exceptions;
using Shared.Helpers;

namespace Shared.Extensions
{
    public static class IQueryableExtensions
    {
        public static IQueryable<T> ApplyPageRequest<T>(this IQueryable<T> query, PageRequest pageRequest)
        {
            // The column is not checked here; ApplyPageRequestSafely validates it first.
            return query.ApplyQuery(
                pageRequest.SortColumn,
                pageRequest.SortDescending,
                pageRequest.Skip,
                pageRequest.Take);
        }

        /// <summary>
        /// Applies a sort, skip and take as per the input parameters to the IQueryable.
        /// </summary>
        /// <typeparam name="TEntity">The entity type</typeparam>
        /// <param name="entities">The IQueryable instance.</param>
        /// <param name="request">The PageRequest instance containing info about Sort Order, Skip and Take.</param>
        /// <param name="defaultSortColumn">The column name to default to when no SortColumn is supplied in the PageRequest.</param>
        /// <exception cref="BadRequestException">Thrown when property specified for sorting does not exist on the entity.</exception>
        /// <returns></returns>
        public static IQueryable<TEntity> ApplyPageRequestSafely<TEntity>(this IQueryable<TEntity> entities, PageRequest request, string defaultSortColumn = "ID") where TEntity : class
        {
            // A null request leaves the query unsorted and unpaged.
            if (request == null)
                return entities;

            // The default is written back into the caller's PageRequest, so afterwards the request
            // shows the column that was used.
            if (string.IsNullOrEmpty(request.SortColumn))
                request.SortColumn = defaultSortColumn;

            // Matching ignores case, as AccessMember does, but compares the whole SortColumn with
            // top-level property names only, so a dotted path such as "Customer.Name" is rejected
            // here. SingleOrDefault throws InvalidOperationException if two properties differ only
            // by case.
            var sortProperty = typeof(TEntity).GetProperties().SingleOrDefault(prop => prop.Name.ToLowerInvariant() == request.SortColumn.ToLowerInvariant());
            if (sortProperty == null)
                throw new BadRequestException("Cannot sort by '" + request.SortColumn + "' column.");

            return entities.ApplyPageRequest(request);
        }

        /// <summary>
        /// Applies a sort, skip and take as per the input parameters to the IQueryable.
        /// </summary>
        /// <param name="query">The IQueryable instance.</param>
        /// <param name="sortColumn">Name of the column to sort by.</param>
        /// <param name="sortDescending">Whether to sort descending.</param>
        /// <param name="skip">Number of entities to skip.</param>
        /// <param name="take">Number of entities to take.</param>
        /// <returns>The IQueryable after the sort, skip and take have been applied.</returns>
        public static IQueryable<T> ApplyQuery<T>(this IQueryable<T> query, string sortColumn = null, bool sortDescending = false, int skip = 0, int take = 0)
        {
            // Sorting comes before Skip and Take so that paging follows the requested order.
            return query.Sort(sortColumn, sortDescending).SkipAndTake(skip, take);
        }

        /// <summary>
        /// Applies a skip and take to the IQueryable.
        /// </summary>
        /// <param name="query">The IQueryable instance.</param>
        /// <param name="skip">Number of entities to skip.</param>
        /// <param name="take">Number of entities to take.</param>
        /// <returns>The IQueryable after the skip and take have been applied.</returns>
        /// <exception cref="BadRequestException">Thrown if skip or take is negative.</exception>
        public static IQueryable<T> SkipAndTake<T>(this IQueryable<T> query, int skip, int take = 0)
        {
            // Zero means "not applied" for both values, so take 0 returns every remaining row
            // rather than none. Skip 20 with take 10 returns rows 21 to 30 of the sorted query.
            if (skip < 0)
                throw new BadRequestException("Skip cannot be negative.");
            if (skip != 0)
                query = query.Skip(skip);

            if (take < 0)
                throw new BadRequestException("Take cannot be negative.");
            if (take != 0)
                query = query.Take(take);

            return query;
        }

        /// <summary>
        /// Applies a sort to the IQueryable.
        /// </summary>
        /// <param name="query">The IQueryable instance.</param>
        /// <param name="sortColumn">Name of the column to sort by.</param>
        /// <param name="sortDescending">Whether to sort descending.</param>
        /// <returns>The IQueryable after the sort is applied.</returns>
        public static IQueryable<T> Sort<T>(this IQueryable<T> query, string sortColumn, bool sortDescending)
        {
            // A null, empty or whitespace column leaves the query unchanged, in whatever order the
            // provider returns rows.
            if (!string.IsNullOrWhiteSpace(sortColumn))
            {
                Type entityType = typeof(T);

                var xParameter = Expression.Parameter(entityType, "x");
                // Builds x => x.Column, with null guards for nested paths. targetType, the
                // innermost property's type, fills TKey in OrderBy<T, TKey>, which is why the
                // method is called by name rather than through a typed lambda.
                var orderByProp = Expression.Lambda(AccessMember(xParameter, entityType, sortColumn, out var targetType), xParameter);
                var method = sortDescending ? "OrderByDescending" : "OrderBy";
                // Expression.Call finds the generic static Queryable method from its name and type
                // arguments, and Quote passes the lambda as an expression argument. The new
                // ordering replaces any earlier one instead of adding a ThenBy.
                var resultExpression = Expression.Call(
                    typeof(Queryable),
                    method,
                    new[] { entityType, targetType },
                    query.Expression,
                    Expression.Quote(orderByProp));
                query = query.Provider.CreateQuery<T>(resultExpression);
            }

            return query;
        }

        public static IQueryable<TSource> WhereNotNull<TSource>(this IQueryable<TSource> source) where TSource : class
        {
            // The null test becomes part of the query expression, so the provider evaluates it.
            return source.Where(element => element != null);
        }


        private static Expression AccessMember(Expression outerPropertyExpression, Type type, string propertyExpression, out Type finalType)
        {
            // Splits off only the first segment: "Customer.Address.City" gives "Customer" and
            // "Address.City", and the recursive call handles the rest one level down.
            var accessors = propertyExpression.Split(new[] { '.' }, 2);
            var propertyName = accessors[0];

            // GetProperty with IgnoreCase finds public instance properties. The fallback searches
            // all runtime properties by case-insensitive name. If neither finds one, property is
            // null and the next line throws NullReferenceException.
            var property = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) ?? 
                           type.GetRuntimeProperties().SingleOrDefault(p => p.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase));
            // The same member access is used both as the target of the null test and as the parent
            // passed into the recursion.
            var nullCheckExpression = Expression.PropertyOrField(outerPropertyExpression, property.Name);
            finalType = property.PropertyType;

            Expression resultExpression = Expression.PropertyOrField(outerPropertyExpression, property.Name);
            // For a nested path, the result becomes the deeper access and finalType is overwritten
            // with the innermost property type.
            if (accessors.Length > 1)
                resultExpression = AccessMember(nullCheckExpression, property.PropertyType, accessors[1], out finalType);

            // For a reference-typed step such as Customer, a null parent yields the default of the
            // final type: with "Customer.Age" as an int, such rows sort as 0, and with
            // "Customer.Name" as null, rather than throwing when the query runs in memory.
            if (IsNullable(property.PropertyType))
                return Expression.Condition(
                    Expression.Equal(nullCheckExpression, Expression.Constant(null)),
                    Expression.Constant(GetDefault(resultExpression.Type), resultExpression.Type),
                    resultExpression);

            return resultExpression;
        }

        private static object GetDefault(Type type)
        {
            // Reference types default to null. For value types, Activator gives the zero value,
            // such as 0 for int; for a Nullable<T> type it gives null, because boxing an empty
            // Nullable gives null.
            if (!type.IsValueType) return null;
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Decides whether AccessMember wraps a property access in a null guard.
        /// </summary>
        private static bool IsNullable(Type type)
        {
            // IsClass covers Class and String
            if (!type.IsValueType) return true;
            // The type is not a class/reference type, but its underlying type is nullable, e.g. int?
            // GetUnderlyingType will return null if the type is not nullable.
            if (Nullable.GetUnderlyingType(type) != null) return true;

            return false;
        }
    }
}
