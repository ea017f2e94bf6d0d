/*
 * Builds and grows the animal's group of allies. At start it binds the AllyAbility on every
 * ChildAbility object already in the scene, but only when this animal has a MakeChildAbility. It
 * then spawns random ally prefabs to make up the count saved in PlayerPrefs. As one of the trigger
 * collider's item checkers, CheckItem registers nearby recruits as activators; Act picks one at
 * random and AddAlly binds it, unless the group has reached its level cap. AddAlly saves the
 * counts that SpawnAllies reads back on the next start.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using UnityEngine.UI;

public class GetAllysAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public List<AllyAbility> allies;
    public int alliesCount;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    [SerializeField]
    private List<AllyAbility> inTriggerAllies;
    private MakeChildAbility makeChildAbility;
    public int alliesPerLevel = 1;

    public override void AbilityAwake()
    {
        base.AbilityAwake();

        // In the scene with build index 0 nothing is set up, so CheckTask is never subscribed
        // there.
        if ( Application.loadedLevel == 0 ) return;

        if ( MissionManager.Instance )
            MissionManager.Instance.CurrentMissionTaskEvent += CheckTask;
    }

    public override void AbilityStart()
    {
        base.AbilityStart();

        if ( Application.loadedLevel == 0 ) return;

        // The lists must exist before SpawnAllies, which fills allies.
        inTriggerAllies = new List<AllyAbility>();
        allies = new List<AllyAbility>();
        triggerCollider.itemCheckers.Add(this);

        // Fetched before SpawnAllies because its presence decides whether scene children are
        // scanned.
        makeChildAbility = GetAbility<MakeChildAbility>();

        SpawnAllies();
    }

    private void SpawnAllies()
    {
        alliesCount = PlayerPrefs.GetInt("alliesCount");

        // 1) 集中刷新当前场景所有预置的 Ally
        if ( makeChildAbility != null )
        {
            var childObjs = FindObjectsOfType<ChildAbility>();
            foreach ( var co in childObjs )
            {
                var ally = co.GetAbility<AllyAbility>();
                if ( ally != null )
                {
                    ally.SetAlly(animal);
                    allies.Add(ally);
                }
            }
        }

        // 2) 再按 PlayerPrefs 记录里“剩余”要补足的数量去 Spawn
        int saved = PlayerPrefs.GetInt("childsCount");
        // Spawns alliesCount minus the saved childsCount allies: with alliesCount 5 and
        // childsCount 2, i runs 2, 3 and 4, so three are spawned. None are spawned when
        // childsCount is at least alliesCount.
        for ( int i = saved; i < alliesCount; i++ )
        {
            var go = Instantiate(
                GamePrefabs.Instance.allys.RandomItem(),
                animal.transform.position.RandomizeXZ(2f),
                animal.transform.rotation
            );
            var ag = go.GetComponent<Animal>();
            var ally = ag.GetAbility<AllyAbility>();
            ally.ForceStart();
            ally.SetAlly(animal);
            allies.Add(ally);
        }
    }




    public override void Act()
    {
        base.Act();

        // The cap is one more than level times alliesPerLevel: at level 2 with 1 per level, a
        // third ally is the last, and a fourth attempt only shows the info message.
        if ( allies.Count >= level * alliesPerLevel + 1 )
        {
            GameManager.Instance.ShowInfo("升级你在角色面板的团队能力，获得更多的动物！");
            return;
        }

        // Only activators that are AllyAbility components are candidates; item is checked for null
        // in case none is in reach.
        var item = activators.FindAll(o => o as AllyAbility != null).RandomItem();
        if ( item != null )
            AddAlly(item as AllyAbility);
    }


    public void AddAlly(AllyAbility ally)
    {
        // An already bound ally is ignored, so the counters are never bumped twice for it.
        if ( ally.isAlly ) return;

        ally.SetAlly(animal);
        alliesCount++;
        PlayerPrefs.SetInt("alliesCount", alliesCount);

        // Removed from the activators so Act cannot pick it again.
        RemoveActivator(ally);
        allies.Add(ally);

        GameManager.Instance.ShowInfo("你的小组里有了新的动物！", 3f);

        // An ally without a ChildAbility counts toward finding a female. A child instead raises
        // and saves childsCount and leaves the MakeChildAbility's list.
        if ( ally.GetAbility<ChildAbility>() == null )
        {
            Mission.Progress(TaskType.FindFemale);
        }
        else
        {
            makeChildAbility.childsCount++;
            PlayerPrefs.SetInt("childsCount", makeChildAbility.childsCount);

            // 接著呼叫清單移除，讓 makeChildAbility.childs 裡面也移除這隻
            makeChildAbility.RemoveGrownChild(ally.GetAbility<ChildAbility>());

            Mission.Progress(TaskType.GetChildToAGroup);
        }


        // Writes both saved keys to disk in one go.
        PlayerPrefs.Save();
    }


    void CheckTask(TaskType type)
    {
        if ( type == TaskType.FindFemale )
        {
            // Reports progress at most once per event, on the first ally that has no ChildAbility.
            foreach ( var ally in allies )
            {
                if ( ally.GetAbility<ChildAbility>() == null )
                {
                    Mission.Progress(TaskType.FindFemale);
                    return;
                }
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        var animalItem = item.GetComponent<Animal>();

        if ( animalItem != null && animalItem.side == animal.side )
        {
            var allyAbility = animalItem.GetAbility<AllyAbility>();
            bool isActive = allyAbility != null && allyAbility.active && allyAbility.isAlly == false;
            var health = animalItem.GetAbility<Health>();
            // An animal without a Health component counts as alive.
            bool isAlive = health == null || health.Value > 0.0f;

            if ( isActive && isAlive )
            {
                AddActivator(allyAbility);
                return true;
            }
        }

        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        // CheckItem registered the AllyAbility rather than the GameObject, so the component is
        // removed as well.
        RemoveActivator(item);

        // An animal destroyed in reach compares equal to null, yet its AllyAbility is still held.
        var animal = item.GetComponent<Animal>();
        if ( !ReferenceEquals(animal, null) )
        {
            var ally = animal.GetAbility<AllyAbility>();
            RemoveActivator(ally);
        }
    }
}
