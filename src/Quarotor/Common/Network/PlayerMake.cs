/*
 * Request bodies for checking a player by pfid, creating a player, and picking the first
 * character.
 */
namespace Quarotor.Common.Network
{
	public class PlayerCheckRequest{
		public string pfid { get; set; }
	}

	public class PlayerMake{
		public string name { get; set; }
		public string pfid { get; set; }
	}

	public class FirstCharacterSelect{
		public int cid { get; set; }
	}
}
