/*
 * A MonoBehaviour whose Awake hook is empty, so attaching it changes nothing.
 */
using UnityEngine;
public class GameCenterInit : MonoBehaviour
{
    void Awake()
    {
    }
}
