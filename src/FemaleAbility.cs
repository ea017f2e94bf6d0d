/*
 * A passive ability that only carries a female flag, which is true by default.
 */
using UnityEngine;

public class FemaleAbility : PassiveAbility
{
    public bool isFemale = true;
}
