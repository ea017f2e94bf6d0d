/*
 * Lets the animal carry food in its mouth. CheckItem claims the first food in the trigger that is
 * no larger than the animal, and it also tracks active children nearby. Act does one of three
 * things: it turns loose food into a bag through the MakeBag coroutine, picks up a bag, or drops
 * what is carried. A drop by the player is used to feed children when MakeChildAbility exists and
 * an active child is near. While carrying, the AttackAbility is blocked and Update shows the feed
 * or release sprite. UncheckItem forgets the claimed food when an activator leaves and rescans for
 * another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GrabAbility : ActiveAbility
{
    [Header("Grab")]
    public PlayerTriggerCollider triggerCollider;
    [ColorBackground(ColorBackground.ColorType.ModelDependent)]
    public Transform mouth;
    public Image buttonImage;
    public Sprite grabSprite;
    public Sprite releaseSprite;
    public Sprite feedSprite;

    private EatAbility eatAbility;
    private AttackAbility attackAbility;
    private MakeChildAbility makeChildAbility;
    /// <summary>
    /// Children seen in the trigger; destroyed entries stay until Update prunes them.
    /// </summary>
    private List<ChildAbility> childs;
    [HideInInspector]
    public Food food;
    [HideInInspector]
    public Food foodInMouth;

    /// <summary>
    /// Cached on pickup so the drop can restore physics without searching again.
    /// </summary>
    private Rigidbody foodRigidbody;

    public override void AbilityStart()
    {
        base.AbilityStart();

        eatAbility = GetAbility<EatAbility>();
        attackAbility = GetAbility<AttackAbility>();
        triggerCollider.itemCheckers.Add(this);

        makeChildAbility = GetAbility<MakeChildAbility>();
        // Made also without a MakeChildAbility, since Update walks it whenever food is held.
        childs = new List<ChildAbility>();
    }

    public override void Act()
    {
        base.Act();

        if ( foodInMouth == null )
        {
            if ( food != null )
            {
                // Plain food is never carried as it is; MakeBag replaces it with a bag placed in
                // the mouth.
                if ( !food.isBag )
                {
                    StartCoroutine(MakeBag());
                }
                else
                {
                    foodInMouth = food;
                    if ( attackAbility != null )
                    {
                        // Blocks attacking while carrying; Update lifts the block once nothing is
                        // carried.
                        attackAbility.AddDeactivator(this);
                        if ( attackAbility.enemyHealthBar != null )
                            attackAbility.enemyHealthBar.gameObject.SetActive(false);
                    }

                    foodInMouth.transform.parent = mouth;
                    foodInMouth.transform.localPosition = Vector3.zero;
                    foodInMouth.transform.localRotation = Quaternion.identity;
                    foodRigidbody = foodInMouth.GetComponent<Rigidbody>();
                    if ( foodRigidbody )
                    {
                        // Kinematic and gravity-free so the food simply follows the mouth
                        // transform.
                        foodRigidbody.isKinematic = true;
                        foodRigidbody.useGravity = false;
                    }
                    foodInMouth.SetTrigger(true);

                    if ( playerAbility )
                        buttonImage.sprite = releaseSprite;
                }
            }
        }
        else
        {
            if ( playerAbility )
            {
                buttonImage.sprite = grabSprite;

                // A drop counts as feeding only for the player with an active child in reach. The
                // food is sent far below the world before Fed is called, so it leaves play instead
                // of landing.
                if ( makeChildAbility != null && childs.Exists(o => o != null && o.active) )
                {
                    foodInMouth.transform.position = Vector3.down * 9999f;
                    makeChildAbility.Fed();
                }
            }

            foodInMouth.SetTrigger(false);

            foodInMouth.transform.parent = null;

            attackAbility.RemoveDeactivator(foodInMouth);
            if ( foodRigidbody == null )
                foodRigidbody = foodInMouth.GetComponentInChildren<Rigidbody>();
            if ( foodRigidbody )
            {
                foodRigidbody.isKinematic = false;
                foodRigidbody.useGravity = true;
            }

            foodInMouth = null;

            // Re-offers objects already inside the trigger, stopping at the first one CheckItem
            // accepts.
            foreach ( var col in triggerCollider.collidedObjects )
            {
                if ( CheckItem(col) ) break;
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        if ( foodInMouth == null )
        {
            // Runs every frame with nothing carried, lifting the attack block set on pickup.
            attackAbility.RemoveDeactivator(this);
        }
        else
        {
            var isChildExist = false;

            // Removing at i and stepping i back keeps the next entry from being skipped: in [a,
            // null, b], index 1 is removed, i returns to 0, and b is then checked at index 1.
            for ( var i = 0; i < childs.Count; i++ )
            {
                if ( childs[i] == null )
                {
                    childs.RemoveAt(i);
                    i--;
                }
                else if ( childs[i].active )
                    isChildExist = true;
            }

            if ( makeChildAbility != null && isChildExist )
                buttonImage.sprite = feedSprite;
            else
                buttonImage.sprite = releaseSprite;
        }
    }

    public override bool CheckItem(GameObject item)
    {
        if ( item != null && item.CompareTag("food") )
        {
            // Only one food is claimed at a time; while one is held, further food is still added
            // as an activator but does not replace it.
            if ( food == null )
            {
                food = Food.Check(item);
                // Food larger than the animal is rejected and the claim is cleared.
                if ( food == null || food.size > animal.size )
                {
                    food = null;
                    return false;
                }
            }

            AddActivator(item);
        }
        else if ( item != null && item.CompareTag("ally") )
        {
            var animal = item.GetComponent<Animal>();
            if ( animal != null )
            {
                var ally = animal.GetAbility<ChildAbility>();
                // Only children whose GameObject is active are tracked.
                if ( ally != null )
                    if ( ally.gameObject.activeSelf )
                        childs.Add(ally);
            }
        }

        return base.CheckItem(item);
    }

    public override void UncheckItem(GameObject item)
    {
        if ( item.CompareTag("ally") )
        {
            var animal = item.GetComponent<Animal>();
            if ( animal != null )
            {
                var ally = animal.GetAbility<ChildAbility>();
                if ( ally != null )
                {
                    childs.Remove(ally);
                }
            }
        }

        // RemoveActivator reports whether the item was registered. Whichever registered item left,
        // the claimed food is cleared and the remaining trigger contents are rescanned for a new
        // claim.
        if ( RemoveActivator(item) )
        {
            if ( food == null ) return;

            if ( playerAbility )
                buttonImage.sprite = grabSprite;

            food = null;

            foreach ( var col in triggerCollider.collidedObjects )
            {
                if ( CheckItem(col) ) break;
            }
        }

        if ( foodInMouth == null )
            attackAbility.RemoveDeactivator(this);

        base.UncheckItem(item);
    }

    /// <summary>
    /// Fades to black, shows a 2.5 s progress bar, waits 3 s and fades back. It then spawns a bag
    /// at the animal with the source food's size and puts the bag in the mouth, the same way Act
    /// picks one up.
    /// </summary>
    IEnumerator MakeBag()
    {
        // The food can be cleared by UncheckItem during the 3 s wait, so the one being turned into
        // a bag is kept from the start.
        var sourceFood = food;
        UIController.Instance.FadeTo(Color.black, 1f);

        UIController.Instance.ShowProgressBar(grabSprite, 0, 1, 2.5f, true);

        yield return new WaitForSeconds(3);

        UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1);

        var foodBag = Instantiate(GamePrefabs.Instance.FoodBag,
            animal.transform.position,
            Quaternion.identity);

        var foodBagFood = foodBag.GetComponent<Food>();
        if ( sourceFood != null )
        {
            foodBagFood.size = sourceFood.size;
        }

        foodBagFood.isBag = true;

        foodInMouth = foodBagFood;
        attackAbility.AddDeactivator(this);

        if ( attackAbility.enemyHealthBar != null )
            attackAbility.enemyHealthBar.gameObject.SetActive(false);

        foodInMouth.transform.parent = mouth;
        foodInMouth.transform.localPosition = Vector3.zero;
        foodInMouth.transform.localRotation = Quaternion.identity;
        foodRigidbody = foodInMouth.GetComponentInChildren<Rigidbody>();
        if ( foodRigidbody == null )
            foodRigidbody = foodInMouth.gameObject.AddComponent<Rigidbody>();
        foodRigidbody.isKinematic = true;
        foodInMouth.SetTrigger(true);

        if ( playerAbility )
            buttonImage.sprite = releaseSprite;

        // The source food is moved out of play rather than destroyed.
        sourceFood.transform.position = new Vector3(999, 999, 999);
    }
}
