/*
 * Request bodies for a takeover flow, holding pwd, hcd, name and pfid strings; TakeoverFinish has
 * no fields at all.
 */
namespace Quarotor.Common.Network
{
	public class TakeoverStart{
		public string pwd { get; set; }
	}
	
	
	public class TakeoverInput{
		public string hcd { get; set; }
		public string pwd { get; set; }
	}
	
	
	public class TakeoverFinish{	
	}

	public class PFTakeoverFinish{
		public string hcd { get; set; }
		public string pwd { get; set; }
        public string name { get; set; }
        public string pfid { get; set; }
	}
}
