using System.Linq;
using CSharpFunctionalExtensions;
using System.Collections.Generic;

namespace Shared.Validation
{
    /// <summary>
    /// Allows multiple validation errors to be joined into one string, while retaining the property of the individual error.
    /// </summary>
    public class MessageCollection : ICombine
    {
        public readonly List<Message> Messages = new List<Message>();

        public MessageCollection(Message message)
        {
            Messages.Add(message);
        }

        public MessageCollection(IEnumerable<Message> messages)
        {
            Messages.AddRange(messages);
        }

        /// <summary>
        /// Takes two or more <see cref="MessageCollection"/> objects and combines them.
        /// </summary>
        /// <param name="messageCollections">Any number of <see cref="MessageCollection"/> objects.</param>
        public MessageCollection(params MessageCollection[] messageCollections)
        {
            foreach (var messageCollection in messageCollections)
            {
                Messages.AddRange(messageCollection.Messages);
            }
        }

        MessageCollection(MessageCollection a, MessageCollection b)
        {
            Messages.AddRange(a.Messages);
            Messages.AddRange(b.Messages);
        }

        public ICombine Combine(ICombine value)
        {
            var messageCollection = value as MessageCollection;
            if (messageCollection == null)
            {
                throw new System.InvalidOperationException();
            }
            else
            {
                return new MessageCollection(this, messageCollection);
            }
        }

        public override string ToString()
        {
            return string.Join(". ", Messages.Select(m => m.ToString()));
        }
    }
}
