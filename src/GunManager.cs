/*
 * Keeps the Gun found among its children and passes Fire to it. It swaps guns by type by
 * destroying the current one and spawning the matching model under the same parent.
 */
using UnityEngine;

public class GunManager : MonoBehaviour
{
    public Transform[] gunModels;
    public Gun.Type[] gunTypes;
    public Gun currentGun;
    public bool equipOnStart;

    private void OnEnable()
    {
        // A gun already in the hierarchy is kept, and Regular is spawned only when none is found.
        GetEquippedGun();
        if(equipOnStart && !currentGun)
            EquipGun(Gun.Type.Regular);
    }

    public BlockController.Direction Fire(int ammo)
    {
        if(!currentGun)
        {
            GetEquippedGun();
        }
        return currentGun.Fire(ammo);
    }

    // Equips the gun using the given Gun.Type
    public void EquipGun(Gun.Type wantedType)
    {
        if(!currentGun)
        {
            GetEquippedGun();
        }
        Transform oldParent = null;
        if(currentGun)
        {
            oldParent = currentGun.transform.parent;
            Destroy(currentGun.gameObject);
        }
        else
        {
            // With no gun, the mount is the first direct child tagged "Block".
            foreach(Transform child in transform)
            {
                if(child.tag == "Block")
                {
                    oldParent = child;
                    break;
                }
            }
        }
        // The first model whose gunTypes entry matches is used, or gunModels[0] if none does;
        // gunTypes needs at least as many entries as gunModels.
        Transform wantedGun = gunModels[0];
        for(int i = 0; i < gunModels.Length; i++)
        {
            if(gunTypes[i] == wantedType)
            {
                wantedGun = gunModels[i];
                break;
            }
        }
        Transform newGun = Instantiate(wantedGun, oldParent.position, oldParent.rotation) as Transform;
        newGun.parent = oldParent;
        this.currentGun = newGun.gameObject.GetComponent<Gun>();
    }

    // Retrieves the currently equipped gun from the children.
    public void GetEquippedGun()
    {
        currentGun = gameObject.GetComponentInChildren<Gun>();
    }
}
