namespace BrivoMex
{
	/// <summary>
	/// The HUD views of a level; PlayUI.views holds one GameObject per Type, in this order.
	/// </summary>
	public class PlayUIView
	{
		public enum Type
		{
			Play,
			View
		}
	}
}
