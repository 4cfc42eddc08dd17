/*
 * A settings panel for target points, music and sound, where the chosen option is shown by label
 * colour. Start reads the saved points (default 100) into Constants.TOTAL_POINTS, reapplies the
 * saved music and sound states through SoundController, then starts the main-menu music. Each
 * button handler decides by the clicked button's name. It resets every label in its group to
 * white, colours the chosen one, and applies and stores the choice.
 */
using UnityEngine;

public class SettingsDialogue : MonoBehaviour 
{
	const string PREFS_SELECTED_POINTS = "PREFS_SELECTED_POINTS";

	static SettingsDialogue settingsDialogue;

	public UILabel 
	Points_50_Label, 
	Points_100_Label, 
	Points_150_Label;

	public UILabel 
	soundOnLabel, 
	soundOffLabel;

	public UILabel 
	musicOnLabel, 
	musicOffLabel;

	void Awake()
	{
		settingsDialogue = this;
	}

	void Start()
	{
		int points = PlayerPrefs.GetInt(PREFS_SELECTED_POINTS, 100);
		Constants.TOTAL_POINTS = points;
		// Any stored value other than 150 or 100 highlights the 50 label, though TOTAL_POINTS
		// keeps the stored value.
		if(points==150)
			Points_150_Label.color = Color.green;
		else if(points==100)
			Points_100_Label.color = Color.green;
		else
			Points_50_Label.color = Color.green;

		SoundController sc = SoundController.SharedController();

		// toggleMusic is called with the saved state so the source's mute flag matches the
		// preference; this also writes the same value back to PlayerPrefs.
		if(sc.isMusicEnabled()){
			sc.toggleMusic(true);
			musicOnLabel.color = Color.green;
		}
		else {
			musicOffLabel.color = Color.red;
			sc.toggleMusic(false);
		}
		// Music starts even when it is off; the source is muted, so turning music on later makes
		// it audible without restarting it.
		sc.PlayBackgroundMusic(sc.MainMenuBgMusic);
		
		if(sc.isSoundEnabled()){
			soundOnLabel.color = Color.green;
			sc.toggleSound(true);
		}
		else {
			soundOffLabel.color = Color.red;
			sc.toggleSound(false);
		}
	}

	public static void Show()
	{
		settingsDialogue.GetComponent<TweenPosition>().PlayForward();
	}

	public void Hide()
	{
		SoundController.SharedController().PlayButtonSound();

		settingsDialogue.GetComponent<TweenPosition>().PlayReverse();
	}

	public void OnClickMusicButton()
	{
		SoundController.SharedController().PlayButtonSound();
		string name = UIButton.current.name;
		
		musicOnLabel.color = Color.white;
		musicOffLabel.color = Color.white;
		// Any button other than MusicOnButton is treated as off.
		if(name == "MusicOnButton"){
			musicOnLabel.color = Color.green;
			SoundController.SharedController().toggleMusic(true);
		}
		else {
			musicOffLabel.color = Color.red;
			SoundController.SharedController().toggleMusic(false);
		}
	}
	
	public void OnClickSoundButton()
	{
		SoundController.SharedController().PlayButtonSound();
		string name = UIButton.current.name;
		
		soundOnLabel.color = Color.white;
		soundOffLabel.color = Color.white;
		// Any button other than SoundOnButton is treated as off.
		if(name == "SoundOnButton"){
			soundOnLabel.color = Color.green;
			SoundController.SharedController().toggleSound(true);
			
		}
		else {
			soundOffLabel.color = Color.red;
			SoundController.SharedController().toggleSound(false);
		}
	}

	public void OnClickTotalPointsChange()
	{
		SoundController.SharedController().PlayButtonSound();
		string name = UIButton.current.name;

		Points_50_Label.color = Color.white;
		Points_150_Label.color = Color.white;
		Points_100_Label.color = Color.white;

		// Any name other than 150Points or 100Points selects 50.
		if(name == "150Points"){
			Points_150_Label.color = Color.green;
			PlayerPrefs.SetInt(PREFS_SELECTED_POINTS, 150);
		}
		else if(name == "100Points"){
			Points_100_Label.color = Color.green;
			PlayerPrefs.SetInt(PREFS_SELECTED_POINTS, 100);
		}
		else {
			Points_50_Label.color = Color.green;
			PlayerPrefs.SetInt(PREFS_SELECTED_POINTS, 50);
		}
		// Reading back through PlayerPrefs keeps TOTAL_POINTS equal to the value just stored.
		Constants.TOTAL_POINTS = PlayerPrefs.GetInt(PREFS_SELECTED_POINTS, 100);
	}
}
