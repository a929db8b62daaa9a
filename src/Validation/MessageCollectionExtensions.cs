/*
 * Reports whether a MessageCollection holds at least one message.
 */
using CSharpFunctionalExtensions;
using System.Linq;

namespace Shared.Validation
{
    public static class MessageCollectionExtensions
    {
        public static bool Any(this MessageCollection messageCollection)
        {
            return messageCollection.Messages.Any();
        }
    }
}
