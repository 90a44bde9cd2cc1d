using UnityEngine;

/// <summary>
/// Names a quality level: index is the level (compared with QualityManager.qualitySetting),
/// name is used in file names, e.g. "ui.high".
/// </summary>
[System.Serializable]
public class QualityType
{
	public int index;
	public string name;
}
