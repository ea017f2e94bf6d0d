/*
 * Uniformly scales its own transform to the linked age ability's current age scale, at Start and
 * on each later SetScale call; Instance finds the scene's component lazily.
 */
using UnityEngine;

public class CameraRigAgeScaler : MonoBehaviour {
    static private CameraRigAgeScaler instance;

    public AgeAbility ageAbility;
    public Transform objectToScale;

    public static CameraRigAgeScaler Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<CameraRigAgeScaler>();
            }
            return instance;
        }
    }

    void Start() {
        SetScale();
    }

    public void SetScale() {
        transform.localScale = Vector3.one * ageAbility.currentAge.scale;
    }
}
