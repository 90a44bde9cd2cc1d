/*
 * On Start, passes this GameObject and the configured layer to UnityHelper.SetLayerRecursively.
 */
using UnityEngine;

public class LayerSwitcher : MonoBehaviour {
    public int layer;

    protected virtual void Awake() {
    }

    protected virtual void Start() {
        UnityHelper.SetLayerRecursively(
            gameObject,
            layer
        );
    }
}
