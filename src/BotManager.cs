/*
 * Keeps a population of enemy bots around the player, spawned at waypoints lying within a ring of
 * distances from the player and destroyed once they go past its outer radius. Start squares the
 * radii, places a first batch and the allies at once, then starts an endless coroutine that
 * refills free waypoints over several frames. Update checks one slice of the bot list each frame.
 * The bots list and the spawnedTransforms list of occupied waypoints are shared state: RemoveBot
 * frees a bot's entries in both, and the coroutine reads spawnedTransforms to decide which points
 * are free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BotManager : MonoBehaviour
{
    private static BotManager instance;
    /// <summary>
    /// Spawn ring radii in world units, compared squared; with the defaults a point qualifies only
    /// when strictly between 100 and 150 units from the player.
    /// </summary>
    public float minBotSpawnDistance = 100f;
    public float maxBotSpawnDistance = 150f;
    public int maxActiveBots = 30;
    public int allysCount = 5;
    /// <summary>
    /// Number of waypoints the coroutine tries before it waits a frame; the wait comes once the
    /// counter exceeds this value, so 11 tries per frame with the default 10.
    /// </summary>
    public int respawnSpeed = 10;
    public int currentStep = 0;
    /// <summary>
    /// currentStep picks which slice of botCheckStep bots Update checks this frame; with 25 bots
    /// and a step of 10, frames check 0–9, 10–19 and 20–24, then start again at 0.
    /// </summary>
    public int botCheckStep = 10;
    public Transform wayPointsContainer;
    [HideInInspector]
    public Transform[] wayPoints;
    /// <summary>
    /// Waypoints that hold a spawned bot, one entry per spawn; an entry is removed only by
    /// RemoveBot through the bot's spawnPoint.
    /// </summary>
    public List<Transform> spawnedTransforms;
    public Transform allysPointsContainer;
    [HideInInspector]
    public Transform[] allysPoints;

    [HideInInspector]
    public List<Bot> bots;
    /// <summary>
    /// Squared radii let the distance checks use sqrMagnitude without square roots; they are set in
    /// Start and stay zero before it.
    /// </summary>
    private float sqrMaxBotDistance;
    private float sqrMinBotDistance;

    private Transform player;
    private Transform botContainer;

    public static BotManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BotManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Caches the waypoint and ally point children here so they are ready when Start and the
    /// coroutine pick from them.
    /// </summary>
    private void Awake()
    {
        wayPoints = wayPointsContainer.Childs();
        allysPoints = allysPointsContainer.Childs();
    }

    void Start()
    {
        // Parent for every spawned bot and ally, grouping them in the hierarchy.
        botContainer = new GameObject("BotsContainer").transform;
        player = Player.Instance.transform;
        sqrMaxBotDistance = maxBotSpawnDistance * maxBotSpawnDistance;
        sqrMinBotDistance = minBotSpawnDistance * minBotSpawnDistance;

        // Initialize runs synchronously, so the first batch is already in spawnedTransforms when
        // the coroutine's first cycle counts it.
        Initialize();
        StartCoroutine(InstantiateBotsCoroutine());
    }

    private void Update()
    {
        int startIndex = currentStep * botCheckStep;

        for (int i = startIndex; i < startIndex + botCheckStep; i++)
        {
            // The guard covers the last slice, which may run past the end of the list.
            if (i < bots.Count) CheckBot(bots[i]);
        }

        currentStep++;

        // Wraps once the next slice would start at or past the list end; a bot added meanwhile is
        // picked up on a later pass.
        if (currentStep * botCheckStep >= bots.Count)
        {
            currentStep = 0;
        }
    }

    void Initialize()
    {
        // A copy, so picking without replacement leaves wayPoints intact; every try removes its
        // point whether or not a bot spawned, so the loop ends after at most wayPoints.Length
        // tries.
        List<Transform> availableWayPoints = new List<Transform>(wayPoints);
        int spawnedBotsCount = 0;

        if (GamePrefabs.Instance.bots.Length > 0)
        {
            while (spawnedBotsCount < maxActiveBots && availableWayPoints.Count > 0)
            {
                int randomIndex = Random.Range(0, availableWayPoints.Count);
                Transform point = availableWayPoints[randomIndex];
                float sqrDist = (player.position - point.position).sqrMagnitude;

                if ((sqrDist > sqrMinBotDistance) && (sqrDist < sqrMaxBotDistance))
                {
                    Bot bot = Instantiate(GamePrefabs.Instance.bots.RandomItem(), point.position, point.rotation, botContainer);
                    bots.Add(bot);
                    bot.spawnPoint = point;
                    spawnedTransforms.Add(point);
                    spawnedBotsCount++;
                }

                availableWayPoints.RemoveAt(randomIndex);
            }
        }

        // Each ally goes to a random ally point, repeats allowed, moved by RandomizeXZ(2f); allies
        // are not added to bots, so CheckBot never destroys them.
        for (int i = 0; i < allysCount; i++)
        {
            Transform allyPoint = allysPoints.RandomItem();
            GameObject ally = Instantiate(GamePrefabs.Instance.allys.RandomItem(), allyPoint.position.RandomizeXZ(2f), allyPoint.rotation, botContainer);
        }
    }

    IEnumerator InstantiateBotsCoroutine()
    {
        while (true)
        {
            // Rebuilt every cycle from all waypoints minus the occupied ones, so points freed by
            // RemoveBot become usable again. The occupied ones are copied first, as RemoveBot may
            // shrink the list while this waits at a yield.
            List<Transform> availableWayPoints = new List<Transform>(wayPoints);
            List<Transform> occupiedWayPoints = new List<Transform>(spawnedTransforms);

            for (int i = 0; i < occupiedWayPoints.Count; i++)
            {
                availableWayPoints.Remove(occupiedWayPoints[i]);

                // Waits a frame after removals 0, 3, 6 and so on, spreading the list removals over
                // several frames.
                if (i%3 == 0)
                {
                    yield return null;
                }
            }

            // Counts occupied waypoints, not bots, so a destroyed bot still counts toward
            // maxActiveBots until RemoveBot frees its point.
            int spawnedBotsCount = spawnedTransforms.Count;

            int spawnedThisCicle = 0;

            while (spawnedBotsCount < maxActiveBots && availableWayPoints.Count > 0)
            {
                int randomIndex = Random.Range(0, availableWayPoints.Count);
                Transform point = availableWayPoints[randomIndex];
                float sqrDist = (player.position - point.position).sqrMagnitude;

                if ((sqrDist > sqrMinBotDistance) && (sqrDist < sqrMaxBotDistance))
                {
                    Bot bot = Instantiate(GamePrefabs.Instance.bots.RandomItem(), point.position, point.rotation, botContainer);
                    bots.Add(bot);
                    bot.spawnPoint = point;
                    spawnedTransforms.Add(point);
                    spawnedBotsCount++;
                }

                availableWayPoints.RemoveAt(randomIndex);

                spawnedThisCicle++;

                if (spawnedThisCicle > respawnSpeed)
                {
                    spawnedThisCicle = 0;
                    yield return null;
                }
            }

            // A cycle that tried too few points to yield above still waits a frame.
            yield return null;
        }
    }

    void CheckBot(Bot bot)
    {
        CheckBot(bot.gameObject);
    }

    void CheckBot(GameObject bot)
    {
        // Only the outer radius is checked here; a bot that comes inside the inner radius stays.
        float sqrDist = (player.position - bot.transform.position).sqrMagnitude;
        if (sqrDist > sqrMaxBotDistance)
        {
            // Destroys the GameObject only; its entries in bots and spawnedTransforms remain until
            // RemoveBot is called for it.
            Destroy(bot);
        }
    }

    /// <summary>
    /// Makes the bot's waypoint free for the coroutine and drops the bot from the checked list; a
    /// null bot is ignored, and a bot without a spawnPoint is only removed from bots.
    /// </summary>
    public void RemoveBot(Bot bot)
    {
        if (bot != null)
        {
            if (bot.spawnPoint != null)
            {
                spawnedTransforms.Remove(bot.spawnPoint);
            }

            bots.Remove(bot);
        }
    }
}
