/*
 * A validation message that pairs an optional property name with its text.
 */
namespace Shared.Validation
{
    public class Message
    {
        public Message()
        {
        }

        public Message(string property, string value)
        {
            Property = property;
            Value = value;
        }

        public string Property { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// A message with no property prints only its value; otherwise it prints, for example,
        /// 'Name : required'.
        /// </summary>
        public override string ToString() => Property == null ? Value : $"{Property} : {Value}";
    }
}
