// Stand-in for the Lobi SDK's LobiCommunityBridge: there is no community app here, so opening it
// does nothing.
public static class LobiCommunityBridge
{
	public static void OpenCommunity() { }
}
