/*
 * Scene-wide store of prefabs and spawner for item groups. Awake spawns every GameItem at the
 * children of its pointsContainer under a per-item container; Update has each item check one
 * spawned object per frame, freeing its point when the object is gone and, with keepCount,
 * spawning a replacement. Other classes read bots, allys and the other prefabs through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePrefabs : MonoBehaviour
{
    private static GamePrefabs instance;
    public List<GameItem> items;
    public Bot[] bots;
    public GameObject[] allys;
    public GameObject makeChildParticles;
    public GameObject childBot;
    public GameObject childGrowUpParticles;
    public GameObject mapMark;
    public GameObject mannequinCamera;
    public GameObject FoodBag;

    [System.Serializable]
    public class GameItem
    {
        public string name;
        public string tag;
        public GameObject[] items;
        public Transform pointsContainer;
        [HideInInspector]
        public Transform container;
        [HideInInspector]
        public Transform[] points;
        public bool spawnAll = true;
        public bool randomYRotation = true;
        public int spawnCount;
        public bool keepCount;


        /// <summary>
        /// Round-robin position in spawned; each CheckSpawned call looks at one entry.
        /// </summary>
        private int checkIndex = 0;

        private List<Spawned> spawned;
        /// <summary>
        /// Points without a live object: filled on the first Spawn, emptied by SpawnItem and
        /// refilled by CheckSpawned.
        /// </summary>
        private List<Transform> usefulPoints;


        public class Spawned
        {
            public GameObject go;
            public Transform point;

            public Spawned(GameObject _go, Transform _point)
            {
                go = _go;
                point = _point;
            }
        }

        /// <summary>
        /// Only the first call creates the container and the lists; a later call adds more objects
        /// to them.
        /// </summary>
        public void Spawn()
        {
            points = pointsContainer.Childs();

            if (container == null)
            {
                container = new GameObject(name).transform;
                container.parent = GamePrefabs.Instance.transform;

                usefulPoints = new List<Transform>(points);

                spawned = new List<Spawned>();
            }

            if (spawnAll)
            {
                for (int i = 0; i < points.Length; i++)
                {
                    SpawnItem(points[i]);
                }
            }
            else
            {
                // Each pick removes its point from usefulPoints, so the objects go to different
                // points while free points remain.
                for (int i = 0; i < spawnCount; i++)
                {
                    SpawnItem(usefulPoints.RandomItem());
                }
            }
        }

        private void SpawnItem(Transform point)
        {
            Quaternion rotation = (randomYRotation) ? QuaternionExtensions.RandomYRotation() : point.rotation;

            GameObject b = Instantiate(items.RandomItem(), point.position, rotation);
            b.transform.parent = container;
            // An empty tag keeps the prefab's own tag.
            if (!string.Equals(tag, string.Empty)) b.tag = tag;


            Spawned s = new Spawned(b, point);
            spawned.Add(s);
            usefulPoints.Remove(point);
        }

        public void CheckSpawned()
        {
            // Past the end of the list the index goes back to 0, and that call checks nothing.
            if (checkIndex >= spawned.Count || checkIndex < 0)
            {
                checkIndex = 0;
                return;
            }

            if (spawned[checkIndex].go == null)
            {
                if (keepCount)
                {
                    // The replacement is placed before the old point is returned to the pool, so
                    // it goes to a different point while one is free, else to the old one.
                    SpawnItem(usefulPoints.Count > 0 ? usefulPoints.RandomItem() : spawned[checkIndex].point);
                }

                usefulPoints.Add(spawned[checkIndex].point);
                spawned.RemoveAt(checkIndex);
                // Stepping back makes the increment below revisit this index, which now holds the
                // next entry.
                checkIndex--;
            }

            checkIndex++;
        }
    }

    private void Awake()
    {
        foreach (GameItem item in items)
        {
            item.Spawn();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        foreach (GameItem item in items)
        {
            item.CheckSpawned();
        }
    }

    public static GamePrefabs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GamePrefabs>();
            }
            return instance;
        }
    }
}
