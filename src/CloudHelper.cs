/*
 * Reads balance values from spreadsheet sheets under GameManager.balanceSheetId and writes them
 * into game objects: food prefab stats, the standard reward, a one-time paid-version starting
 * money and, if GameRewardsController allows it, named rewards. LoadData does nothing when no
 * sheet id is set, and any sheet that comes back null is skipped. Rows are matched to their
 * targets by exact name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class CloudHelper : MonoBehaviour
{
    private static CloudHelper instance;

    [Header( "Подгрузка значений еды из облака в префабы. Меняет префабы!" )]
    public bool loadFoodParameters;
    public List<Food> foodPrefabs;

    public static CloudHelper Instance
    {
        get
        {
            if ( instance == null )
            {
                instance = FindObjectOfType<CloudHelper>();
            }
            return instance;
        }
    }
    
    public void LoadData()
    {
        if ( GameManager.balanceSheetId == null )
        {
            return;
        }

        if ( loadFoodParameters )
        {
            FoodCloudData[] foodDatas = SpreadSheetReader.ReadSheet<FoodCloudData>( GameManager.balanceSheetId, "Food" );

            if ( foodDatas != null )
            {
                foreach ( FoodCloudData d in foodDatas )
                {
                    // Rows with no prefab of the same name are ignored; if several prefabs share a
                    // name, only the first one found is updated.
                    Food prefab = foodPrefabs.Find( o => o.name.Equals( d.name ) );

                    if ( prefab != null )
                    {
                        prefab.healthRestore = d.health;
                        prefab.satietyRestore = d.satiety;
                        prefab.isSpecial = d.isSpecial;
                    }
                }
            }
        }

        BaseCloudData[] shopParameters = SpreadSheetReader.ReadSheet<BaseCloudData>( GameManager.balanceSheetId, "ShopParameters" );

        if ( shopParameters != null )
        {
            List<BaseCloudData> all = new List<BaseCloudData>( shopParameters );

            if ( all != null )
            {
                BaseCloudData reward = all.Find( o => o.name.Equals( "REWARD" ) );

                if ( reward != null )
                {
                    GameManager.Instance.standartReward = reward.value;
                }

                // The readAmazon key is set to 1 after the first read that finds an AMAZON row, so
                // paidVersionStartMoney comes from the sheet only while that key is absent or 0.
                int addPaidMoney = 0;
                if ( PlayerPrefs.HasKey( "readAmazon" ) )
                {
                    addPaidMoney = PlayerPrefs.GetInt( "readAmazon" );
                }

                BaseCloudData amazon = all.Find( o => o.name.Equals( "AMAZON" ) );
                if ( amazon != null && addPaidMoney == 0 )
                {
                    PlayerPrefs.SetInt( "readAmazon", 1 );
                    GameManager.Instance.paidVersionStartMoney = amazon.value;
                    PlayerPrefs.Save();
                }
            }
        }

        // Rewards load last, and only when a sheet id is set, since the early return above covers
        // this call too.
        if ( GameRewardsController.Instance.loadFromCloud )
        {
            LoadGameRewards();
        }
    }

    /// <summary>
    /// Rewards with a matching name get the new value and names not yet in the list are appended,
    /// so loading twice adds no duplicates.
    /// </summary>
    public void LoadGameRewards()
    {
        BaseCloudData[] rewards = SpreadSheetReader.ReadSheet<BaseCloudData>( GameManager.balanceSheetId, "Rewards" );

        if ( rewards != null )
        {
            List<GameRewardsController.Reward> list = GameRewardsController.Instance.rewards;

            foreach ( BaseCloudData d in rewards )
            {
                GameRewardsController.Reward reward = list.Find( o => o.name.Equals( d.name ) );

                if ( reward != null )
                {
                    reward.value = d.value;
                }
                else
                {
                    list.Add( new GameRewardsController.Reward( d.name, d.value ) );
                }
            }
        }
    }

    [Serializable]
    public class FoodCloudData
    {
        public string name;
        public float health;
        public float satiety;
        public bool isSpecial;
    }
}

/// <summary>
/// Generic name and integer row, used for the ShopParameters and Rewards sheets.
/// </summary>
[Serializable]
public class BaseCloudData
{
    public string name;
    public int value;
}
