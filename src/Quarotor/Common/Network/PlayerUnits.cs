/*
 * Request bodies that each carry a single sortieid or idx value.
 */
namespace Quarotor.Common.Network
{
	public class ReqEnemyUnits{
		public int sortieid { get; set; }
	}

	public class ReqPlayerUnits
	{
		public int idx { get; set; }
	}
}
