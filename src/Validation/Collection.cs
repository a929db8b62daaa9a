using System.Collections.Generic;
using System.Text;

namespace Shared.Validation
{
    /// <summary>
    /// A named group of reports, printed one after another under the name.
    /// </summary>
    public class Collection
    {
        public List<Report> Reports = new List<Report>();
        public string Name;

        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(Name);

            foreach (var report in Reports)
            {
                stringBuilder.Append(report);
            }

            return stringBuilder.ToString();
        }
    }
}
