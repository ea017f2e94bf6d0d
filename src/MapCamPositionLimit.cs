/*
 * Keeps an orthographic map camera over the area between limitA and limitB. On enable it moves to
 * the player's x and z and keeps its own height. Each frame it clamps x and z to half the
 * orthographic size inside each limit.
 */
using UnityEngine;

public class MapCamPositionLimit : MonoBehaviour
{
    public Transform limitA, limitB;
    Camera cam;
    float x, z;
    private Transform camTransform;
    public Transform player;

    void OnEnable()
    {
        if (camTransform == null)
        {
            camTransform = transform;
        }

        camTransform.position = new Vector3(player.position.x, camTransform.position.y, player.position.z);
    }

    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        x = Mathf.Clamp(camTransform.position.x, limitA.position.x + cam.orthographicSize * 0.5f, limitB.position.x - cam.orthographicSize * 0.5f);
        z = Mathf.Clamp(camTransform.position.z, limitA.position.z + cam.orthographicSize * 0.5f, limitB.position.z - cam.orthographicSize * 0.5f);

        camTransform.position = new Vector3(x, camTransform.position.y, z);
    }
}
