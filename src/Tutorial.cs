/*
 * Holds the tutorial's state in the scene's Tutorial object, which is looked up by type whenever
 * the cached reference is null.
 */
using UnityEngine;

public enum TutorialState
{
    None,
    InProcess,
    Done
}

public class Tutorial : MonoBehaviour
{
    private static Tutorial instance;

    public TutorialState State;

    public static Tutorial Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<Tutorial>();

            return instance;
        }
    }
}
