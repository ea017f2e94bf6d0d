using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Active while it has an activator and no deactivator. Its button shows while it is active and
/// runs Act when clicked, then starts the button's cooldown.
/// </summary>
public class ActiveAbility : Ability
{
    public Button button;
    public btnCd buttonCoolDown;
    public float cooldown;

    public override void AbilityAwake()
    {
        base.AbilityAwake();

        if ( button != null )
            button.onClick.AddListener(OnClick);
    }

    public override void AbilityStart()
    {
        // Hidden until the first activation shows it.
        if ( button != null )
            button.gameObject.SetActive(false);

        base.AbilityStart();
    }

    void OnClick()
    {
        Act();

        if ( buttonCoolDown != null )
            buttonCoolDown.SetTimer(cooldown);
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        if ( button != null )
            button.gameObject.SetActive(true);
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        if ( button != null )
            button.gameObject.SetActive(false);
    }
}
