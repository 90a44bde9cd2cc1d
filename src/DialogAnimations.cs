/*
 * Holds the tween or Animation clip names a Dialog plays to open, close, activate and deactivate,
 * with defaults.
 */
using UnityEngine;

[System.Serializable]
public class DialogAnimations
{
    private const string OPEN = "In";
    private const string CLOSE = "Out";
    private const string ACTIVATE = "Activate";
    private const string DEACTIVATE = "Deactivate";

    public string open = OPEN;
    public string close = CLOSE;
    public string activate = ACTIVATE;
    public string deactivate = DEACTIVATE;
}
