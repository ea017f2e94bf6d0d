/*
 * Keeps this continue button visible on enable only outside build scene 0 and with network access,
 * and hides it otherwise. When its rewarded-video button raises onShow with reward type 1, the
 * player is resurrected through the game manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class CheckContinueButton : MonoBehaviour
{
	public ShopItem DeadAnimalImage = null;
	RewardedVideoButton reward;
	bool isActive = false;

	void OnEnable()
	{
		isActive = false;
		if (SceneManager.GetActiveScene().buildIndex != 0 && Application.internetReachability != NetworkReachability.NotReachable)
		{
			isActive = true;
			reward = GetComponent<RewardedVideoButton>();
			if (reward)
			{
				reward.onShow.AddListener(Resurrect);
			}
		}

		if (DeadAnimalImage != null)
		{
			DeadAnimalImage.OnStart();
		}
		
		gameObject.SetActive(isActive);
	}

	void OnDisable()
	{
		if (reward)
		{
			reward.onShow.RemoveListener(Resurrect);
		}
	}

	void Resurrect()
	{
		if (isActive && GameCore.GameManager.Instance != null && reward.rewardType == 1)
		{
			GameCore.GameManager.Instance.Resurrect();
		}
	}
}
