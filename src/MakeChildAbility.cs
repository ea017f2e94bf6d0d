/*
 * Runs the player's breeding loop. Standing at a Home object with an eligible ally lets the
 * ability fire, and a coroutine then plays a fade-out scene, spawns children, turns the female
 * neutral and counts down a growth timer that feeding shortens. When the timer ends, one child
 * grows up and is saved as a grown child, and the rest are destroyed; AllDie ends the cycle early
 * instead. Counts of allies, children and grown children live in PlayerPrefs, and AbilityStart
 * rebuilds saved children from them. AbilityStart creates the childs and grownChilds lists, so it
 * must run before the other members use them.
 */
using UnityEngine;
using GameCore;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 618

public class MakeChildAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public GameObject effectCamera;

    /// <summary>
    /// Maximum children per birth; with the default of 1, every birth gives exactly one child.
    /// </summary>
    public int childsPerBirth = 1;

    public StatBar childsTimerBar;
    /// <summary>
    /// Length of the growth countdown in seconds, since the coroutine subtracts Time.deltaTime from
    /// it each frame; it is also the divisor for the timer bar's fill.
    /// </summary>
    public float childGrowidgTime = 200;
    /// <summary>
    /// Seconds taken off the running countdown by each Fed call.
    /// </summary>
    public float feedTimeBonus = 10;

    GetAllysAbility getAllysAbility;
    MoveAbility moveAbility;
    /// <summary>
    /// Set by Act from the Home activator and handed to every child MakeChild creates; it is null
    /// until Act finds one.
    /// </summary>
    Transform home;
    AgeAbility ageAbility;

    /// <summary>
    /// Children still growing; MakeChild appends to it, and AllGrowUp, StartGrowUp and AllDie empty
    /// it.
    /// </summary>
    List<ChildAbility> childs;
    List<GrownChild> grownChilds;
    /// <summary>
    /// Mirrors the saved childsCount key; it is read in AbilityStart and lowered by AddGrownChild.
    /// </summary>
    public int childsCount;

    AllyAbility rememberedFemale;

    float growingTime;
    Coroutine makeChildCoroutine;

    [SerializeField]
    int TimesFeedNeedForGrow = 5;

    public ParticleSystem particle;

    /// <summary>
    /// Pairs a grown child with the position captured when it was recorded; AddGrownChild and
    /// RemoveGrownChild write the saved position strings from these entries.
    /// </summary>
    public class GrownChild
    {
        public ChildAbility child;
        public Vector3 position;

        public GrownChild(ChildAbility _child, Vector3 _position)
        {
            child = _child;
            position = _position;
        }
    }

    public override void AbilityStart()
    {
        base.AbilityStart();

        // On the scene with build index 0 the method stops here and the lists stay null.
        if (Application.loadedLevel == 0)
            return;

        childs = new List<ChildAbility>();
        grownChilds = new List<GrownChild>();
        triggerCollider.itemCheckers.Add(this);
        getAllysAbility = GetAbility<GetAllysAbility>();
        moveAbility = GetAbility<MoveAbility>();
        ageAbility = GetAbility<AgeAbility>();

        childsCount = PlayerPrefs.GetInt("childsCount");

        // Respawns one child for each saved count.
        for (int i = 0; i < childsCount; i++)
        {
            var child = MakeChild();
            child.animal.transform.position = child.animal.transform.position.RandomizeXZ(1);
        }

        
        // Children are force-started before StartGrowUp, which grows each one up, makes it an ally
        // and clears the list, so restored children come back already grown rather than restarting
        // the timer.
        foreach (var child in childs)
            child.ForceStart();

        if (childs.Count > 0)
            StartGrowUp();


        if (particle != null)
            particle.Stop();
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        // The button stays hidden while children are growing, so a new birth cannot be started
        // until the list is emptied.
        if (childs.Count > 0)
            button.gameObject.SetActive(false);
    }

    public override void Act()
    {
        base.Act();

        // Finds the first activator that is a GameObject tagged Home; CheckItem is what adds the
        // Home item as an activator.
        foreach (var activ in activators)
        {
            if (activ != null)
            {
                var _home = activ as GameObject;

                if (_home != null)
                    if (_home.CompareTag("Home"))
                    {
                        home = _home.transform;
                        break;
                    }
            }
        }

        var allies = getAllysAbility.allies;
        // Drops allies already flagged iFuckedWithYou or carrying a ChildAbility, so the female is
        // drawn only from the rest.
        allies.RemoveAll(o => o.iFuckedWithYou || (o.GetAbility<ChildAbility>() != null));
        var female = allies.RandomItem();
        // Without a female or a Home the activation is abandoned and the activators are cleared,
        // so the Home has to be entered again.
        if (female == null || home == null)
        {
            ClearActivators();
            return;
        }
        // The female is moved onto the Home before the scene, and the ability adds itself as an
        // activator, which AllGrowUp or AllDie later clear.
        female.animal.transform.position = home.position;
        AddActivator(this);
        makeChildCoroutine = StartCoroutine(MakeChildCoroutine(female));
    }

    public override bool CheckItem(GameObject item)
    {
        // Only a Home item matters, and only while there is at least one ally.
        if (item.CompareTag("Home") && getAllysAbility.allies.Count > 0)
        {
            bool hasMarriedAlly = false;
            foreach (var ally in getAllysAbility.allies)
            {
                var allyAbility = ally.GetAbility<AllyAbility>();
                var childAbility = ally.GetAbility<ChildAbility>();
                
                // An ally qualifies when it has an AllyAbility, is not flagged, is active and is
                // not a child; the age test is on this animal's own AgeAbility, which must be at
                // ages[2].
                if (allyAbility == null || allyAbility.iFuckedWithYou || !allyAbility.gameObject.activeSelf || childAbility != null || ageAbility.currentAge != ageAbility.ages[2])
                    continue;
                hasMarriedAlly = true;
                break;
            }

            // The Home becomes an activator only when a qualifying ally exists, and the mission
            // step counts each such entry.
            if (hasMarriedAlly)
            {
                if (particle != null)
                    particle.Play();

                Mission.Progress(TaskType.MoveFemaleToHome, 1);
                AddActivator(item);
            }
        }

        // Returns false on every path; the effect is the activator added above.
        return false;
    }

    public void Restart()
    {
        // Zeroes the three saved counters; the grownChild_ position strings are left in place.
        PlayerPrefs.SetInt("alliesCount", 0);
        PlayerPrefs.SetInt("childsCount", 0);
        PlayerPrefs.SetInt("grownChildsCount", 0);
        
        PlayerPrefs.Save();
    }

    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);

        // Leaving the Home stops the particle and withdraws the activator added by CheckItem.
        if (item != null)
            if (item.CompareTag("Home"))
            {
                if (particle != null)
                    particle.Stop();

                RemoveActivator(item);
            }
    }

    IEnumerator MakeChildCoroutine(AllyAbility female)
    {
        // Freezes this animal, by deactivating movement and making the rigidbody kinematic, and
        // freezes the female, whose path target is set to this animal, while the birth scene
        // plays.
        animal.transform.LookAt(female.transform.position.XZ(animal.transform.position));
        moveAbility.AddDeactivator(this);
        button.gameObject.SetActive(false);
        female.GetAbility<PathFindAbility>().target = animal.transform;
        female.AddDeactivator(this);
        effectCamera.SetActive(true);
        Destroy(Instantiate(GamePrefabs.Instance.makeChildParticles, female.animal.transform.position, Quaternion.identity), 5);
        animal.rb.isKinematic = true;
        // Waits two seconds of game time by polling each frame, then fades to black over one
        // second, holds for four seconds and fades back, with the main buttons hidden meanwhile.
        var _time = Time.time + 2;
        while(_time > Time.time)
            yield return 0;

        UIController.Instance.SetMainButtons(false);
        UIController.Instance.FadeTo(Color.black, 1);

        yield return new WaitForSeconds(4);

        UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1);
        UIController.Instance.SetMainButtons(true);

        // Velocity is cleared before physics is restored, so the body resumes from rest.
        animal.rb.velocity = Vector3.zero;
        animal.rb.isKinematic = false;
        rememberedFemale = female;
        // The upper bound of the int Random.Range is exclusive, so a birth makes 1 to
        // childsPerBirth children.
        int kids = Random.Range(1, childsPerBirth + 1);
        for (int i = 0; i < kids; i++)
            MakeChild(female);

        // The female leaves the ally list and the saved alliesCount drops by one; the flag keeps
        // Act and CheckItem from picking her again.
        if (female != null)
        {
            getAllysAbility.allies.Remove(female);
            getAllysAbility.alliesCount--;
            PlayerPrefs.SetInt("alliesCount", getAllysAbility.alliesCount);
            PlayerPrefs.Save();

            female.iFuckedWithYou = true;
            female.MakeThisAllyNeutral();
        }
        moveAbility.RemoveDeactivator(this);
        childsTimerBar.gameObject.SetActive(true);
        Mission.Progress(TaskType.MakeAChild, 1);
        // With childGrowidgTime at 200 and 50 seconds left, the bar shows 50 / 200 = 0.25; Fed
        // cuts growingTime, so ten feeds of 10 take 100 seconds off before AllGrowUp runs.
        growingTime = childGrowidgTime;
        while (growingTime > 0)
        {
            growingTime -= Time.deltaTime;
            childsTimerBar.fillAmount = growingTime / childGrowidgTime;
            yield return null;
        }

        AllGrowUp();
    }

    public void LoadGrownsChilds()
    {
        // Recreates each saved grown child; MakeChild also appends it to childs, and its
        // grownChilds entry lets StartGrowUp skip it when making allies.
        int grownChildsCount = PlayerPrefs.GetInt("grownChildsCount");

        for (int i = 0; i < grownChildsCount; i++)
        {
            // Every loaded grown child spawns at the same spot, 2 right and 1 up from the player;
            // the saved position strings are not read.
            Vector3 pos = Player.Instance.transform.position + (Vector3.up + Vector3.right * 2f);
            var child = MakeChild();
            child.ForceStart();
            child.animal.transform.position = pos;

            grownChilds.Add(new GrownChild(child, pos));

            child.GrowUp();
        }
    }

    public void AddGrownChild(ChildAbility grownChild)
    {
        // Records the child with its current position, and in PlayerPrefs moves one child from the
        // growing count to the grown count.
        int grownChildsCount = PlayerPrefs.GetInt("grownChildsCount");

        grownChilds.Add(new GrownChild(grownChild, grownChild.animal.transform.position));

        // The count goes up by one, but only the first grownChildsCount entries are written, so the
        // newest position is not saved until a later rewrite.
        PlayerPrefs.SetInt("grownChildsCount", grownChildsCount + 1);
        for (int i = 0; i < grownChildsCount; i++)
        {
            PlayerPrefs.SetString("grownChild_" + i.ToString(), grownChilds[i].position.ToString());
        }

        childsCount--;
        PlayerPrefs.SetInt("childsCount", childsCount);//вычитаем 1 ребёнка
        PlayerPrefs.Save();
    }

    public void RemoveGrownChild(ChildAbility grownChild)
    {
        // Removes only the first entry holding this exact child, then rewrites the count and every
        // remaining position from index 0, so later indices shift down; keys at or beyond the new
        // count are left in place.
        for (int i = 0; i < grownChilds.Count; i++)
        {
            if (grownChilds[i].child == grownChild)
            {
                grownChilds.RemoveAt(i);
                break;
            }
           
        }

        PlayerPrefs.SetInt("grownChildsCount", grownChilds.Count);
        for (int i = 0; i < grownChilds.Count; i++)
        {
            PlayerPrefs.SetString("grownChild_" + i.ToString(), grownChilds[i].position.ToString());
        }

        PlayerPrefs.Save();
    }

    ChildAbility MakeChild(AllyAbility female = null)
    {
        // Spawns the child prefab 0.1 above this animal; if the prefab has no ChildAbility the
        // result is null and nothing is tracked.
        var child = Instantiate(GamePrefabs.Instance.childBot, animal.transform.position + 0.1f * Vector3.up, Quaternion.identity);
        var childAnimal = child.GetComponent<Animal>();
        var childAbility = childAnimal.GetAbility<ChildAbility>();
        if (childAbility != null)
        {
            childs.Add(childAbility);
            childAbility.home = home;
            childAbility.parent = this;
            childAbility.parentFemale = female;
        }
        return childAbility;
    }

    public void Fed()
    {
        // growingTime may drop below zero here, which just ends the countdown loop at its next
        // check.
        growingTime -= feedTimeBonus;
    }

    public void AllGrowUp()
    {
        // Only the first child in the list grows up and is saved; every other child of the birth
        // is killed with heavy damage and destroyed with its map mark, so a multi-child birth ends
        // with one grown child.
        var firstGrown = false;
        foreach (var child in childs)
        {
            if (!firstGrown)
            {
                child.GrowUp();

                AddGrownChild(child);
                firstGrown = true;
            }
            else
            {
                child.animal.GetAbility<Health>().ApplyDamage(100000, true, true);//страшный убийца
                Destroy(child.animal.mapMark);
                Destroy(child.gameObject);
            }
        }
        childs.Clear();
        Mission.Progress(TaskType.GrowAChild, 1);
        childsTimerBar.gameObject.SetActive(false);
        // Clearing the activators ends the Home activation, and a reward of 50 money follows.
        ClearActivators();
        GameManager.Instance.AddMoney(50);
    }

    public void StartGrowUp()
    {
        // Each child is grown and its ally part force-started; children not listed in grownChilds
        // are also bound to this animal and added to the ally list.
        foreach (var child in childs)
        {
            child.GrowUp();
            var ally = child.GetAbility<AllyAbility>();
            if (ally != null)
            {
                ally.ForceStart();
                if (!grownChilds.Exists(o => o.child == child))
                {
                    ally.SetAlly(animal);
                    getAllysAbility.allies.Add(ally);
                }
            }
        }

        childs.Clear();
        childsTimerBar.gameObject.SetActive(false);
    }

    public void AllDie()
    {
        // Stops the birth coroutine if one was started, so its countdown cannot reach AllGrowUp
        // afterwards.
        if ( makeChildCoroutine != null ) StopCoroutine(makeChildCoroutine);
        // The first child's parentFemale stands for the whole brood: her AllyAbility leaves the
        // ally list and her object is destroyed.
        if (childs.Count > 0 && childs[0] != null && childs[0].parentFemale != null)
        {  
            getAllysAbility.allies.Remove(childs[0].parentFemale.GetAbility<AllyAbility>());
            Destroy(childs[0].parentFemale.gameObject);
        }
        foreach (var _child in childs)
        {
            if (_child != null)
            {
                _child.animal.GetAbility<Health>().ApplyDamage(100000, true, true);
                Destroy(_child.animal.mapMark);
                Destroy(_child.gameObject);
            }
        }
       
        // Resets the saved child count and the missions, hides the timer and clears the activators
        // before saving.
        PlayerPrefs.SetInt("childsCount", 0);
        childs.Clear();
        GameManager.Instance.ShowInfo("你所有的孩子都饿死了!", 3);
        MissionManager.Instance.Reset();
        childsTimerBar.gameObject.SetActive(false);
        ClearActivators();
        PlayerPrefs.Save();
    }
}
