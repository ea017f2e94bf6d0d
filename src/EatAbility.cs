using UnityEngine;

/// <summary>
/// Bites the "food" in reach; each bite restores Satiety and Health by the food's values times what
/// it gained.
/// </summary>
public class EatAbility : ActiveAbility
{
    [HideInInspector]
    public Food food;
    public float bite = 1;

    GameObject foodItem;

    public override bool CheckItem(GameObject item)
    {
        if ( !item.CompareTag("food") ) return false;

        foodItem = item;
        food = Food.Check(item);
        AddActivator(item);
        return true;
    }

    public override void UncheckItem(GameObject item)
    {
        if ( RemoveActivator(item) && item == foodItem )
            NextFood();
    }

    public override void Act()
    {
        base.Act();

        // Eat may end the meal and clear food, so the bitten one is kept here.
        var meal = food;
        var gained = meal.Eat(this, bite);
        GetAbility<Satiety>().Value += meal.satietyRestore * gained;
        GetAbility<Health>().Value += meal.healthRestore * gained;
    }

    public void Ate(float size, bool isAnimal)
    {
        Mission.Progress(TaskType.Eat);
        // Infinite food starts over, so it stays the meal.
        if ( food.infinite ) return;

        RemoveActivator(foodItem);
        NextFood();
    }

    // Another food still in reach is the next meal.
    void NextFood()
    {
        food = null;
        foreach ( var activator in activators )
        {
            var item = activator as GameObject;
            if ( item != null )
            {
                foodItem = item;
                food = Food.Check(item);
                break;
            }
        }
    }
}
