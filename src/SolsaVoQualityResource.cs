	
/// <summary>
/// Pairs a Resources path with the quality level it belongs to.
/// </summary>
[System.Serializable]
public class SolsaVoQualityResource
{
	public string	resourcePath;
	public QualityType quality;
}
