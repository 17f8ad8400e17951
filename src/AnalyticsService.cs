/*
 * Forwards gameplay and purchase signals to Google Analytics as event hits. Awake registers the
 * handlers and starts tracking. Each handler builds an action name, a label and an integer value,
 * then sends them through TrackEvent with the category enum's name.
 */
using UnityEngine;
using System;

public class AnalyticsService : MonoBehaviour
{
	void Awake()
	{
		SceneManager.ON_SCENE_CHANGE.Add(gameObject, "OnSceneChange");

		FinishPanelController.NEW_MEDAL_ACHEIVED.Add(gameObject, "OnMedalAcheived");
		GameController.ON_DEATH_SIGNAL.Add(gameObject, "OnPlayerDeath");
		Destructable.ON_PLAYER_COLLIDE_DEATH.Add(gameObject, "OnDestructableCollide");
		GameController.ON_PLAYER_FINISH_SIGNAL.Add(gameObject, "OnRaceComplete");

		MarketController.ON_PRODUCT_PURCHASED.Add(gameObject, "OnProductPurchased");
		MarketController.ON_PRODUCT_EQUIPT.Add(gameObject, "OnProductEquipt");
		IAPService.ON_PURCHASE_SUCCESS_SIGNAL.Add(gameObject, "OnIAP");


		GoogleAnalytics.StartTracking();
	}

	private void OnSceneChange(string scene)
	{
		// Entering Play from another scene counts as a start, and entering it from Play itself
		// counts as a restart; the value is the mountain's enum number.
		if(scene == "Play" && SceneManager.PreviousScene != "Play")
		{
			TrackEvent(EventCategory.GameBehaviour, "MountainStarted", ProgressModel.CurrentMountain.ToString(), (int)ProgressModel.CurrentMountain);
		}
		else if(scene == "Play" && SceneManager.PreviousScene == "Play")
		{
			TrackEvent(EventCategory.GameBehaviour, "MountainRestarted", ProgressModel.CurrentMountain.ToString(), (int)ProgressModel.CurrentMountain);
		}
	}

	private void OnMedalAcheived(Medal m)
	{
		TrackEvent(EventCategory.GameBehaviour, "MedalAchieved", ProgressModel.CurrentMountain.ToString(), (int)m);
	}

	private void OnPlayerDeath(Death d)
	{
		// The label is the player's body position as text, while the value identifies the
		// mountain.
		TrackEvent(EventCategory.GameBehaviour, "PlayerDeath", PlayerPhysicsController.BodyPosition.ToString(), (int)ProgressModel.CurrentMountain);

	}

	private void OnDestructableCollide()
	{
		// Box collisions are logged only while Charge is disabled.
		if(!Charge.ChargeEnabled)
			TrackEvent(EventCategory.GameBehaviour, "PlayerDeath: Box Collide (No Apples)", PlayerPhysicsController.BodyPosition.ToString(), (int)ProgressModel.CurrentMountain);
	}

	private void OnRaceComplete()
	{
		TrackEvent(EventCategory.GameBehaviour, "MountainFinished", ProgressModel.CurrentMountain.ToString(), (int)ProgressModel.CurrentMountain);
	}

	private void OnProductPurchased(Product product)
	{
		TrackEvent(EventCategory.Monetisation, "ProductPurchased", product.iClass + ": " + product.label, product.price);
	}

	private void OnProductEquipt(YakSkinItem i)
	{
		Product p = MarketConstants.GetProduct(i);
		TrackEvent(EventCategory.Monetisation, "ProductEquipped", p.iClass + ": " + p.label, p.price);
	}

	private void OnIAP(string identifier)
	{
		// A missing key returns -1, so this branch runs only on a player's first purchase; the
		// flag is set at once, so later purchases skip it even when no birth time is stored.
		if(PlayerPrefs.GetInt("hasPurchasedBefore-"+PlayerModel.id, -1) == -1)
		{
			PlayerPrefs.SetInt("hasPurchasedBefore-"+PlayerModel.id, 1);

			// The stored value is the racer's birth in whole minutes (an int cannot hold DateTime
			// ticks); -1 means none was saved. Label and value are elapsed minutes, so 2 days gives
			// 2880.
			int birthMinutes = PlayerPrefs.GetInt("DOB-"+PlayerModel.id, -1);
			
			if(birthMinutes != -1)
			{
				DateTime now = DateTime.Now;
				DateTime then = new DateTime(birthMinutes * TimeSpan.TicksPerMinute);
				
				// Convert.ToInt32 rounds the minute count to the nearest whole number for the
				// value, while the label keeps the single-precision text.
				TrackEvent(EventCategory.Monetisation, "TotalDaysToMonetise", Convert.ToSingle(  (now-then).TotalMinutes  ).ToString(), Convert.ToInt32((now-then).TotalMinutes ));
			}
		}
	}

	
	private void TrackEvent(EventCategory category, string action, string label, int value)
	{
		// Sends through the shared Google Analytics client, with the category sent as the enum
		// member's name.
		GoogleAnalytics.Client.SendEventHit(category.ToString(), action, label, value);
	}

}
