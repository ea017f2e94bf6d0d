/*
 * Persistent holder of named reward values, kept as a single instance across scene loads;
 * CloudHelper overwrites or extends the list from the cloud when loadFromCloud is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GameRewardsController : MonoBehaviour
{
    private static GameRewardsController instance;

    [Header( "Награды за действия. Подгружаются из облака." )]
    public bool loadFromCloud;
    public List<Reward> rewards;

    public static GameRewardsController Instance
    {
        get
        {
            if ( instance == null )
            {
                instance = FindObjectOfType<GameRewardsController>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // The one of a reloaded scene goes, so the first keeps the rewards loaded from the cloud.
        if ( Instance != this )
        {
            Destroy( gameObject );
            return;
        }

        // Only the instance that stays is marked to survive scene loads.
        DontDestroyOnLoad( gameObject );
    }

    [Serializable]
    public class Reward
    {
        public string name;
        public int value;

        /// <summary>
        /// Used when a cloud row names a reward not yet in the list.
        /// </summary>
        public Reward( string _name, int _value )
        {
            name = _name;
            value = _value;
        }
    }
}
