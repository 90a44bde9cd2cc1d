namespace CymeLio
{
	/// <summary>
	/// Marks a string field as a unique id for the editor; it does nothing at run time.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class UIDAttribute : System.Attribute
	{
	}
}
