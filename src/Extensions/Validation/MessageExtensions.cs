/*
 * Throws NotValidException carrying the messages when any exist, and otherwise does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Exceptions;
using Shared.Validation;

namespace Shared.Extensions.Validation
{
    public static class MessageExtensions
    {
        public static void ThrowAny<TType, TName>(this IEnumerable<Message> messages, TType type, TName name)
        {
            // A List is reused as is; any other sequence is enumerated once into a new list.
            var messageList = messages as List<Message> ?? messages.ToList();
            if (messageList.Count > 0)
            {
                throw new NotValidException(type?.ToString(), name?.ToString(), messageList);
            }
        }
    }
}
