// Stand-in for the ads SDK's rewarded-video button: plays no ad and invokes onShow.
using UnityEngine;
using UnityEngine.Events;

public class RewardedVideoButton : MonoBehaviour
{
    public UnityEvent onShow = new UnityEvent();
    public int rewardType = 1;

    public void Show()
    {
        onShow.Invoke();
    }
}
