/*
 * Slides the rules panel in and out with its TweenPosition; Awake stores the instance that the
 * static Show and Hide use, so Awake must run before Show is called.
 */
using UnityEngine;

public class RulesDialogue : MonoBehaviour 
{
	static RulesDialogue rulesDialogue;

	void Awake()
	{
		rulesDialogue = this;
	}

	public static void Show()
	{
		rulesDialogue.GetComponent<TweenPosition>().PlayForward();
	}

	public void Hide()
	{
		SoundController.SharedController().PlayButtonSound();
		rulesDialogue.GetComponent<TweenPosition>().PlayReverse();
	}
}
