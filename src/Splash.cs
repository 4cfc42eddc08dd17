/*
 * Loads the scene named SceneToLoad one second after start, using Invoke.
 */
using UnityEngine;

public class Splash : MonoBehaviour 
{
	public string SceneToLoad = "GameScene";
	// Use this for initialization
	void Start () 
	{
		Invoke("GoToMenu", 1f);
	}

	void GoToMenu()
	{
		Application.LoadLevel(SceneToLoad);
	}
}
