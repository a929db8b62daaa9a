/*
 * Carries only an integer ID, set by constructor or property.
 */
using Shared.CQS;

namespace Shared.Models
{
	public class IdContainer : IIdentifiable
	{
		public IdContainer() { }
		public IdContainer(int id)
		{
			ID = id;
		}

		public int ID { get; set; }
	}
}
