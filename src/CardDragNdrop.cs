/*
 * Plays the user's card when it is dropped on the object named InvisibleTouchToPlayCards, turning
 * off its collider so it cannot be dragged again.
 */
using UnityEngine;

public class CardDragNdrop : UIDragDropItem {

	protected override void OnDragDropRelease (GameObject surface)
	{
		if( surface != null && surface.name == "InvisibleTouchToPlayCards") {
			GetComponent<BoxCollider>().enabled = false;
			Card card = gameObject.GetComponent<Card>();
			Player player = TrickManager.SharedInstance().players[Constants.USER_PLAYER_NO];
			player.MoveCardToTrickAreaUI(card);
			player.OnUserCardPlayed();
		}
		base.OnDragDropRelease (surface);
	}

	protected override void OnDragDropStart ()
	{
		base.OnDragDropStart ();
		// The button is forced back to its normal look as soon as a drag begins.
		GetComponent<UIButton>().SetState (UIButtonColor.State.Normal, true);
	}
}
