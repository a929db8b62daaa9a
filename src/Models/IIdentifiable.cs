/*
 * Gives an entity an integer ID.
 */
namespace Shared.Models
{
    public interface IIdentifiable
    {
        int ID { get; }
    }
}
