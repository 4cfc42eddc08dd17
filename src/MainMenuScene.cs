/*
 * Runs the main menu panel: each button plays the click sound and opens its dialogue. Play creates
 * the game scene as a sibling under the same parent and then deactivates the menu. Show and
 * SharedInstance work through the static field set in Awake.
 */
using UnityEngine;

public class MainMenuScene : MonoBehaviour
{
	private static MainMenuScene mainmenu;
	public GameObject GameScenePrefab;
	public Camera uicamera;


	void Awake()
	{
		mainmenu = this;
	}

	public static void Show()
	{
		mainmenu.gameObject.SetActive(true);
	}

	public void Hide()
	{
		mainmenu.GetComponent<TweenPosition>().PlayReverse();
	}





	public void OnClickPlay()
	{
		SoundController.SharedController().PlayButtonSound();

		GameObject g = Instantiate(GameScenePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		g.transform.SetParent(gameObject.transform.parent);
		g.transform.localScale = Vector3.one;
		g.transform.localPosition = Vector3.one;
		gameObject.GetComponent<UIStretch>().uiCamera = uicamera;

		gameObject.SetActive(false);
		// Total games played grows only when SaveLoad reports no saved game.
		if(!SaveLoad.isGameSaved())
		{
			StatsDialogue.IncrementTotalGamesPlayed();
		}
	}

	public void OnClickStats()
	{
		SoundController.SharedController().PlayButtonSound();
		StatsDialogue.Show();

	}


	public void OnClickRules()
	{
		SoundController.SharedController().PlayButtonSound();

		RulesDialogue.Show();
	}


	public void OnClickSettings()
	{
		SoundController.SharedController().PlayButtonSound();

		SettingsDialogue.Show();
	}



	public static MainMenuScene SharedInstance()
	{
		return mainmenu;
	}




}
