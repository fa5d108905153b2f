/*
 * Holds the current weapon, fires its projectile on left click with a mana cost, and switches
 * weapons with keys 1 and 2. Index 0 of weapons costs 0.01 mana per shot with the Arrow sound, and
 * any other weapon costs 0.03 with Pistol. Switching also swaps the two HUD icons. The mana bar
 * mirrors mana every frame, and OrbManager can refill it to 1.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;

public class WeaponManager : MonoBehaviour
{
    [SerializeField] private Weapon[] weapons;

    [SerializeField] private Transform currentWeaponTrans;

    private Weapon currentWeapon;

    public float mana = 1;

    [SerializeField] private Image barmana;

    [SerializeField] private GameObject xBowicon;
    [SerializeField] private GameObject Pistolicon;

    private AudioManager am;

    private void Awake()
    {
        // The lookup runs in Awake so the AudioManager is ready when Start plays BG.
        am = GameObject.Find("AM").GetComponent<AudioManager>();
    }
    private void Start()
    {
        am.Play("BG");
        currentWeapon = weapons[0];
        // SetWeaponByIndex matches weapons by their Id field, not by their position in the array.
        SetWeaponByIndex(currentWeapon.Id);
        xBowicon.SetActive(true);
        Pistolicon.SetActive(false);
    }


    // Update is called once per frame
    void Update()
    {
        barmana.fillAmount = mana;
        if(Input.GetMouseButtonDown(0))
        {
            var projectil = Instantiate(currentWeapon.ProjectilPrefab, currentWeapon.Aim.position, currentWeapon.Aim.rotation);

            // Velocity points along Aim's local forward, so a ShootingSpeed of 20 sends the
            // projectile 20 units per second where Aim faces.
            projectil.velocity = currentWeapon.Aim.TransformDirection(new Vector3(0,0, currentWeapon.ShootingSpeed));

            if(currentWeapon == weapons[0])
            {
                // A full bar of 1 covers 100 shots from index 0, or about 33 shots from other
                // weapons.
                mana -= 0.01f;
                am.Play("Arrow");
            }
            else
            {
                mana -= 0.03f;
                am.Play("Pistol");
            }
        }

        if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            currentWeapon = weapons[1];
            SetWeaponByIndex(currentWeapon.Id);
            xBowicon.SetActive(false);
            Pistolicon.SetActive(true);
        }
        if(Input.GetKeyDown(KeyCode.Alpha1)) 
        {
            currentWeapon = weapons[0];
            SetWeaponByIndex(currentWeapon.Id);
            xBowicon.SetActive(true);
            Pistolicon.SetActive(false);
        }
        

    }


    public void SetWeaponByIndex(int id)
    {
        foreach (Weapon weapon in weapons)
        {
            // Every weapon whose Id differs is disabled and each match is enabled, so weapons that
            // share an Id are shown together.
            if(weapon.Id != id)
            {
                weapon.DisableWeapon();
                continue;
            }
            weapon.EnableWeapon();
        }
    }
}
