/*
 * Tests eating, grabbing and feeding food, prey that becomes food when killed, the flower's
 * material choice, and items spawned at points. Of fetches a Player component, and Show returns
 * the game's state dump, where buttons and bars appear as "button Name" and "bar Name". RabbitAt
 * spawns the first bot prefab. Each test loads the scene fresh and moves objects or sets fields to
 * build a case. It then waits game time so the game reacts, and checks values and what the dump
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FoodTests
{
    static T Of<T>() { return TestGame.Get<T>("Player"); }
    static string Show() { return TestGame.Do("show"); }

    static Bot RabbitAt(float x)
    {
        // Only x varies, so tests place the rabbit near or far along one axis.
        return Object.Instantiate(GamePrefabs.Instance.bots[0], new Vector3(x, 0.5f, 0), Quaternion.identity);
    }

    [Fact]
    public void EatingRestoresByTheFoodsValuesAndEndsTheMeal()
    {
        TestGame.Load();
        var food = Of<EatAbility>().food;
        // Starting below the maximum leaves room to measure the restore.
        Of<Health>().Value = 50;
        Of<Satiety>().Value = 50;
        Assert.Contains("button EatButton", Show());

        while (food != null) TestGame.Do("press EatButton", "wait 0.6");
        // The ranges allow 2 points of slack: health may end up to 2 higher and satiety up to 2
        // lower than start plus the food's value.
        Assert.InRange(Of<Health>().Value, 50 + food.healthRestore, 52 + food.healthRestore);
        Assert.InRange(Of<Satiety>().Value, 48 + food.satietyRestore, 50 + food.satietyRestore);
        Assert.DoesNotContain("button EatButton", Show());
        TestGame.NoExceptions();
    }

    [Fact]
    public void BitesGainAFifthToTwoFifthsAndInfiniteFoodStartsAgain()
    {
        TestGame.Load();
        var eat = Of<EatAbility>();
        var food = eat.food;
        food.infinite = true;
        var gains = new List<float>();
        // Bites go on until progress wraps back to 0; with infinite set, the food starts again
        // instead of being used up.
        do gains.Add(food.Eat(eat, 1)); while (food.progress > 0);
        // The last bite is left out because it may be smaller; all gains together add up to
        // exactly one whole food.
        Assert.All(gains.Take(gains.Count - 1), g => Assert.InRange(g, 0.2f, 0.4f));
        Assert.Equal(1f, gains.Sum(), 3);
        Assert.Same(food, eat.food);
        Assert.Contains("button EatButton", Show());

        food.infinite = false;
        while (food.progress < 1) food.Eat(eat, 1);
        // A finished food gives nothing more and is destroyed within about a second.
        Assert.Equal(0f, food.Eat(eat, 1));
        TestGame.Do("wait 1.1");
        Assert.True(food == null);
        TestGame.NoExceptions();
    }

    [Fact]
    public void GrabMakesABagOfTheFoodAlsoWhenWalkedOffAndDropsIt()
    {
        TestGame.Load();
        var grab = Of<GrabAbility>();
        var food = grab.food;
        TestGame.Do("press GrabButton", "wait 1");
        // Grabbing fades the screen fully in within a second and shows the progress bar.
        Assert.Equal(1f, UIController.Instance.fadeImage.color.a, 2);
        Assert.Contains("bar ProgressBar", Show());

        // The player walks far off mid-grab, yet the bag is still made.
        TestGame.Find("Player").transform.position = new Vector3(0, 0.5f, -20);
        TestGame.Do("wait 2.5");
        var bag = grab.foodInMouth;
        Assert.True(bag.isBag);
        Assert.Equal(grab.mouth, bag.transform.parent);
        Assert.Single(Object.FindObjectsOfType<Food>(), f => f.isBag);
        // The grabbed food is parked at 999 on each axis rather than destroyed, while the bag sits
        // in the mouth.
        Assert.Equal(new Vector3(999, 999, 999), food.transform.position);
        Assert.Equal("Release", grab.buttonImage.sprite.name);

        TestGame.Do("press GrabButton", "wait 1");
        // Once released, the bag is unparented and settles between 0.2 and 0.4 high.
        Assert.Null(bag.transform.parent);
        Assert.InRange(bag.transform.position.y, 0.2f, 0.4f);
        Assert.Equal("Grab", grab.buttonImage.sprite.name);
        TestGame.NoExceptions();
    }

    [Fact]
    public void BiggerFoodIsNotGrabbedAndGrownYoungAreNotFed()
    {
        TestGame.Load();
        TestGame.Do("pref childsCount 1", "pref alliesCount 1", "load Game");
        var food = Of<EatAbility>().food;
        var at = food.transform.position;
        // Moving the food out and back lets the abilities see it again with its new size.
        food.transform.position = new Vector3(0, 0.5f, -20);
        TestGame.Do("wait 0.1");
        food.size = 2.5f;
        food.transform.position = at;
        TestGame.Do("wait 0.1");
        // At size 2.5 the food can still be eaten but not grabbed.
        Assert.Contains("button EatButton", Show());
        Assert.DoesNotContain("GrabButton", Show());

        food.size = 2;
        food.transform.position = new Vector3(0, 0.5f, -20);
        TestGame.Do("wait 0.1");
        food.transform.position = at;
        // At size 2 it can be grabbed. With young and allies present, the second press drops the
        // bag instead of feeding them.
        TestGame.Do("wait 0.1", "press GrabButton", "wait 3.5", "press GrabButton", "wait 1");
        var bag = Object.FindObjectsOfType<Food>().Single(f => f.isBag);
        Assert.InRange(bag.transform.position.y, 0.2f, 0.4f);
        TestGame.NoExceptions();
    }

    [Fact]
    public void FoodInTheMouthFeedsAGrowingChildAndFallenBagsGo()
    {
        TestGame.Load();
        var player = TestGame.Find("Player").transform;
        // At age 2 the grab starts first; the player then joins an ally and goes home to make a
        // child.
        TestGame.Do("call Player AgeAbility SetAge 2", "press GrabButton", "wait 3.5");
        var bag = Of<GrabAbility>().foodInMouth;
        player.position = TestGame.Find("Ally(Clone)").transform.position + new Vector3(-1.5f, 0, 0);
        TestGame.Do("wait 0.1", "press AllyButton");
        player.position = TestGame.Find("Home").transform.position + new Vector3(1, 0, 0);
        TestGame.Do("wait 0.1", "press ChildButton", "wait 7");
        Assert.Equal("Feed", Of<GrabAbility>().buttonImage.sprite.name);

        var bar = TestGame.Get<StatBar>("ChildTimerBar");
        float before = bar.fillAmount;
        TestGame.Do("press GrabButton");
        // Feeding takes 0.25 off the child timer bar's fill and throws the bag below the world,
        // where it is destroyed within 5 s.
        Assert.Equal(before - 0.25f, bar.fillAmount, 2);
        Assert.True(bag.transform.position.y < -20);
        TestGame.Do("wait 5");
        Assert.True(bag == null);
        TestGame.NoExceptions();
    }

    [Fact]
    public void PreyIsOfferedWhenItDiesAndDroppedWhenItLeaves()
    {
        TestGame.Load();
        var eat = Of<EatAbility>();
        var rabbit = RabbitAt(-1.5f);
        TestGame.Do("wait 0.1");
        // A living rabbit beside the player is not offered as food.
        Assert.DoesNotContain(rabbit.gameObject, eat.activators);

        rabbit.GetAbility<Health>().ApplyDamage(1000);
        TestGame.Do("wait 0.1");
        Assert.Contains(rabbit.gameObject, eat.activators);
        Assert.Equal(rabbit.GetComponent<Food>(), eat.food);
        // The dead rabbit's own Food component becomes the meal, at size 1.
        Assert.Equal(1f, eat.food.size);

        rabbit.transform.position = new Vector3(-10, 0.5f, 0);
        TestGame.Do("wait 0.1");
        // Moved 10 units away, the rabbit leaves both the activators and the meal.
        Assert.DoesNotContain(rabbit.gameObject, eat.activators);
        Assert.NotEqual(rabbit.GetComponent<Food>(), eat.food);
        TestGame.NoExceptions();
    }

    [Fact]
    public void AGrabberWithoutYoungOrEatingTakesPreyAndHoldsFood()
    {
        TestGame.Load();
        var holder = new GameObject("Holder");
        // Instantiating under an inactive parent keeps the copy inactive, so its young and eating
        // abilities can be removed before it runs.
        holder.SetActive(false);
        var grabber = Object.Instantiate(TestGame.Find("Player"), new Vector3(-7, 0.5f, 0.5f), Quaternion.identity, holder.transform);
        Object.Destroy(grabber.GetComponent<MakeChildAbility>());
        Object.Destroy(grabber.GetComponent<EatAbility>());
        var rabbit = RabbitAt(-20);
        rabbit.GetAbility<Health>().ApplyDamage(1000);
        TestGame.Do("wait 0.1");
        // Unparenting activates the grabber only after the rabbit is dead; the rabbit is then
        // moved beside it.
        grabber.transform.parent = null;
        rabbit.transform.position = new Vector3(-8, 0.5f, 0);
        TestGame.Do("wait 0.1");

        var grab = grabber.GetComponent<GrabAbility>();
        // Called directly, with no young or eat ability present, the grab takes the prey, which
        // becomes a bag within 3.5 s.
        grab.Act();
        TestGame.Do("wait 3.5");
        Assert.True(grab.foodInMouth.isBag);
        TestGame.NoExceptions();
    }

    [Fact]
    public void FlowerTakesItsMaterialsFoodAndAMarkAbove()
    {
        TestGame.Load();
        var look = TestGame.Get<CustomizeFlowerAbility>("Flower");
        var petals = TestGame.Get<Food>("Petals");
        var picked = look.materials[look.selected];
        Assert.Equal(picked.material, petals.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Equal(picked.satiety, petals.satietyRestore);
        Assert.Equal(picked.health, petals.healthRestore);

        // The Food object's first child is its map mark, raised to y 100 above the flower and
        // coloured blue, while the player's mark is white.
        var mark = TestGame.Find("Food").transform.GetChild(0);
        Assert.Equal(new Vector3(3, 100, -3), mark.position);
        Assert.Equal(Color.blue, mark.GetComponent<MeshRenderer>().sharedMaterial.color);
        Assert.Equal(Color.white, TestGame.Get<Animal>("Player").mapMark.GetComponent<MeshRenderer>().sharedMaterial.color);
    }

    [Fact]
    public void TheLargestRangeAtOrBelowTheRollWins()
    {
        TestGame.Load();
        var look = TestGame.Get<CustomizeFlowerAbility>("Flower");
        // The test relies on 0.002 lying below almost any roll and above material 0's range, so
        // material 1 wins ten times running. At 0, material 0 is chosen.
        look.materials[1].range = 0.002f;
        for (int i = 0; i < 10; i++)
        {
            look.SetPubl();
            Assert.Equal(1, look.selected);
        }
        look.materials[1].range = 0;
        look.SetPubl();
        Assert.Equal(0, look.selected);
        Assert.Equal(look.materials[0].satiety, TestGame.Get<Food>("Petals").satietyRestore);
    }

    [Fact]
    public void ItemsFillTheirPointsOrSomeAndKeepTheirCount()
    {
        TestGame.Load();
        var points = TestGame.Find("FoodPoints").transform.Childs().Select(p => p.position).ToList();
        // Every food point is filled, in the points' order.
        Assert.Equal(points, Placed("SpawnedFood"));

        var meatPoints = TestGame.Find("MeatPoints").transform.Childs().Select(p => p.position).ToList();
        var placed = Placed("KeptMeat");
        // Meat takes three distinct points out of its list.
        Assert.Equal(3, placed.Distinct().Count());
        Assert.All(placed, p => Assert.Contains(p, meatPoints));

        // Frees one meat point.
        Object.Destroy(TestGame.Find("KeptMeat").transform.GetChild(1).gameObject);
        // Kept with every point taken, the replacement goes to the freed point.
        GamePrefabs.Instance.items[0].keepCount = true;
        Object.Destroy(TestGame.Find("SpawnedFood").transform.GetChild(0).gameObject);
        TestGame.Do("wait 0.2");
        // Positions are sorted by point index because a replacement sits last among the
        // container's children.
        Assert.Equal(meatPoints.Except(new[] { placed[1] }), Placed("KeptMeat").OrderBy(p => meatPoints.IndexOf(p)));
        Assert.Equal(points, Placed("SpawnedFood").OrderBy(p => points.IndexOf(p)));
        GamePrefabs.Instance.items[0].keepCount = false;
        Object.Destroy(TestGame.Find("SpawnedFood").transform.GetChild(0).gameObject);
        TestGame.Do("wait 0.2");
        // With keepCount off the destroyed food is not replaced, leaving one fewer: two.
        Assert.Equal(2, Placed("SpawnedFood").Count);
        TestGame.NoExceptions();
    }

    static List<Vector3> Placed(string container)
    {
        return TestGame.Find(container).transform.Childs().Select(c => c.position).ToList();
    }
}
