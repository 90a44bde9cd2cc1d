	
/// <summary>
/// Pairs a quality level with a shared material, shader slot and texture path.
/// </summary>
[System.Serializable]
public class SolsaVoQualityManageMaterial
{
	public QualityType	quality;
	public UnityEngine.Material sharedMaterial;
	public string		shaderSlot;
	public string		textureResourcePath;
}
