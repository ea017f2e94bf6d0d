using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A creature: its side, size, parts and the abilities on it and its children (not those of an
/// animal nested inside it), which it wakes and starts.
/// </summary>
public class Animal : MonoBehaviour
{
    public enum Side
    {
        Neutral,
        Player
    }

    public Side side;
    public float size = 1;
    [HideInInspector]
    public Animator animator;
    [HideInInspector]
    public AudioSource audioSource;
    [HideInInspector]
    public Rigidbody rb;
    [HideInInspector]
    public List<Ability> collisionCheckers = new List<Ability>();
    [HideInInspector]
    public GameObject mapMark;

    public List<Ability> abilities { get; private set; }

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        audioSource = GetComponent<AudioSource>();
        rb = GetComponent<Rigidbody>();

        abilities = new List<Ability>();
        foreach ( var ability in GetComponentsInChildren<Ability>(true) )
        {
            var owner = ability.transform;
            while ( owner != transform && owner.GetComponent<Animal>() == null )
                owner = owner.parent;

            if ( owner == transform )
                abilities.Add(ability);
        }

        foreach ( var ability in abilities )
        {
            ability.animal = this;
            ability.playerAbility = this is Player;
            ability.AbilityAwake();
        }
    }

    void Start()
    {
        foreach ( var ability in abilities )
            ability.ForceStart();

        if ( GamePrefabs.Instance != null && GamePrefabs.Instance.mapMark != null )
            mapMark = Instantiate(GamePrefabs.Instance.mapMark, transform.position + Vector3.up * 100, Quaternion.identity);
    }

    void LateUpdate()
    {
        // The mark stays 100 above the animal, where the map camera sees it.
        if ( mapMark != null )
            mapMark.transform.position = transform.position + Vector3.up * 100;
    }

    void OnCollisionEnter(Collision collision)
    {
        // A copy, because a checker may remove itself while it handles the collision.
        foreach ( var checker in collisionCheckers.ToArray() )
            checker.AnimalOnCollisionEnter(collision);
    }

    public T GetAbility<T>() where T : Component
    {
        return GetComponentInChildren<T>(true);
    }
}
