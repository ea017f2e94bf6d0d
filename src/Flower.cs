/*
 * On Awake, collects every Ability on this object and its children and runs AbilityAwake on each
 * one. If any abilities were found and a map mark prefab is set, it spawns the mark 100 units
 * above the flower. It parents the mark under a scene object named Food and tints its mesh
 * material blue.
 */
using System.Collections.Generic;
using UnityEngine;

public class Flower : MonoBehaviour {
    [HideInInspector]
    public List<Ability> flowerAbilities;

    public GameObject mapMark;

    private void Awake() {
        flowerAbilities = new List<Ability>(GetComponentsInChildren<Ability>());

        if (flowerAbilities.Count > 0) {
            foreach (Ability ability in flowerAbilities) {
                if (ability != null) {
                    ability.AbilityAwake();
                }
            }
            if (mapMark != null) {
                GameObject mark = Instantiate(mapMark, transform.position + new Vector3(0, 100, 0), Quaternion.identity);
                GameObject food = GameObject.Find("Food");
                if (food != null) {
                    mark.transform.SetParent(food.transform);
                }
                MeshRenderer mesh = mark.GetComponentInChildren<MeshRenderer>();
                if (mesh != null) {
                    mesh.sharedMaterial.color = Color.blue;
                }
            }
         }
    }
}
