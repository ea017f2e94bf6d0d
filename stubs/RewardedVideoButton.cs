// Stand-in for the ads SDK's rewarded-video button (XPPuCRDflAv2580csKrO50624076uWsomA): plays no ad and invokes onShow.
using UnityEngine;
using UnityEngine.Events;

public class XPPuCRDflAv2580csKrO50624076uWsomA : MonoBehaviour
{
    public UnityEvent onShow = new UnityEvent();
    public int rewardType = 1;

    public void Show()
    {
        onShow.Invoke();
    }
}
