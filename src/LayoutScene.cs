/*
 * Bootstrap: on wake it destroys its object tree and this component, initializes Global, then
 * loads the named scene after a 0.2 second wait.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LayoutScene : MonoBehaviour
{
	public string sceneToLoad;

	void Awake()
	{
		// The array includes this object's own transform, so the loop destroys its own GameObject
		// as well as its children.
		Transform[] rChildren = this.GetComponentsInChildren<Transform>();
		for(int i = 0; i < rChildren.Length; i++)
			Destroy(rChildren[i].gameObject);
		Destroy(this);

		CymeLio.Global.Init();

		CymeLio.Global.instance.Wait(0.2f, () => 
			{
				SceneManager.LoadScene(sceneToLoad);
			});
	}
}
