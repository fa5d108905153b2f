/*
 * Settings for one weapon, used by WeaponManager: Id, projectile prefab, launch speed and Aim
 * point, plus calls that toggle its Prefab object.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public int Id;
    public int ProjectilsAmount;

    public float ShootingSpeed;
    public float ProjectilDamage;

    public GameObject Prefab;

    public Rigidbody ProjectilPrefab;

    public Transform Aim;

    public void DisableWeapon()
    {
        Prefab.SetActive(false);
    }

    public void EnableWeapon() 
    {
        Prefab.SetActive(true);
    }
}
