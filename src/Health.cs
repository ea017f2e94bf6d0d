using GameCore;

/// <summary>
/// Reaching 0 is death: the animal's other abilities stop until Resurrect. A dead Player loses the
/// game; any other dead animal becomes a carcass tagged "food".
/// </summary>
public class Health : StatAbility
{
    public override float Value
    {
        get { return base.Value; }
        set
        {
            var wasAlive = base.Value > 0;
            base.Value = value;
            if ( wasAlive && base.Value <= 0 )
                Die();
        }
    }

    void Die()
    {
        foreach ( var ability in animal.abilities )
            if ( ability != this )
                ability.AddDeactivator(this);

        if ( animal is Player )
            GameManager.Instance.Lose();
        else
            animal.tag = "food";
    }

    public bool ApplyDamage(float damage)
    {
        var wasAlive = Value > 0;
        Value -= damage;
        return wasAlive && Value <= 0;
    }

    public bool ApplyDamage(float damage, bool flag1, bool flag2)
    {
        return ApplyDamage(damage);
    }

    public void Resurrect()
    {
        Value = maxValue;

        foreach ( var ability in animal.abilities )
            ability.RemoveDeactivator(this);
    }
}
