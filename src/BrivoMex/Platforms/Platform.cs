namespace BrivoMex.Platforms
{
	/// <summary>
	/// The store the build runs on; scene data keys marketplace URLs and leaderboard ids by it.
	/// </summary>
	public enum Platform
	{
		GooglePlay,
		AppleAppStore,
		AmazonAppStore
	}
}
