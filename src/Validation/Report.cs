/*
 * Gathers validation messages and collections under a type and name and renders them as text. The
 * output is a header line, then messages without a property, then property messages sorted by
 * property name, then each collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Shared.Validation
{
   public class Report
    {
        public List<Collection> Collections;
        public List<Message> Messages;
      
        public string Name;
        public string Type;

        public Report()
        {
            Collections = new List<Collection>();
            Messages = new List<Message>();
        }

        public Report(string type, string name)
        {
            Collections = new List<Collection>();
            Messages = new List<Message>();
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Use this constructor when you have messages from another report and want to include them as a part of a new report
        /// </summary>
        public Report(string type, string name, List<Message> messages)
        {
            Collections = new List<Collection>();
            // The given list is stored, not copied, so later AddMessage calls also add to the
            // caller's list.
            Messages = messages;
            Name = name;
            Type = type;
        }

        public void AddMessage(Message message)
        {
            // A default Message is skipped instead of being added.
            if (message == default(Message))
            {
                return;
            }

            Messages.Add(message);
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            // Header line, for example "(Customer) 42".
            stringBuilder.AppendLine($"({Type}) {Name}");

            // Messages without a property come first, in insertion order.
            foreach (var message in Messages.Where(m => m.Property == null))
            {
                stringBuilder.AppendLine(message.Value);
            }

            // Property messages are printed as "Property : text", ordered by property name.
            foreach (var message in Messages.Where(m => m.Property != null).OrderBy(m => m.Property))
            {
                stringBuilder.AppendLine($"{message.Property} : {message.Value}");
            }

            foreach (var collection in Collections)
            {
                // Each collection adds its own text through its ToString.
                stringBuilder.AppendLine(collection.ToString());
            }

            return stringBuilder.ToString();
        }
    }
}
