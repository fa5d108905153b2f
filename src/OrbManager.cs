/*
 * Offers a one-time refill orb after the last wave. Awake reads the portal choice stored by
 * PortalManager, gives the orb the mana or HP material and hides it. EnemySpawner later activates
 * this object and calls LoadOrb. While the player is inside the trigger, the matching prompt
 * shows, and pressing F plays Claim, sets mana or health back to 1, hides the orb and ends further
 * claims.
 */
using UnityEngine;

public class OrbManager : MonoBehaviour
{
    [SerializeField] private HealthManager healthManager;

    [SerializeField] private WeaponManager weaponManager;

    [SerializeField] private GameObject orb;

    [SerializeField] private Material manaMat;
    [SerializeField] private Material HPMat;

    [SerializeField] private GameObject textMana;

    [SerializeField] private GameObject textHP;

    public bool isMana;

    bool playerInside;

    public AudioManager am;
    void Awake()
    {
        // The static flag was set by a portal before the scene load, and it keeps its value across
        // that load.
        isMana = PortalManager.isManaChoosen;

        // A scene object named "AM" with an AudioManager must exist here.
        am = GameObject.Find("AM").GetComponent<AudioManager>();
        
        if(isMana)
        {
            orb.GetComponent<MeshRenderer>().material = manaMat;
        }
        else
            orb.GetComponent<MeshRenderer>().material = HPMat;

        // The orb stays hidden until LoadOrb runs.
        orb.SetActive(false);
    }

    public void LoadOrb()
    {
        // LoadOrb re-reads isMana, so a change to the public field after Awake still picks the
        // matching material.
        if (isMana)
        {
            orb.GetComponent<MeshRenderer>().material = manaMat;
        }
        else
            orb.GetComponent<MeshRenderer>().material = HPMat;
        orb.SetActive(true);
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            Debug.Log("hit");
            // EnemySpawner keeps this object inactive until all waves are cleared, so this trigger
            // only reacts after that.
            playerInside = true;
            if (isMana)
            {
                textMana.SetActive(true);
            }
            else
            {
                textHP.SetActive(true);
            }
        }
    }

    private void Update()
    {
        // F counts only while playerInside is true, which the trigger enter and exit handlers
        // maintain.
        if(playerInside && Input.GetKeyDown(KeyCode.F))
        {
            if (isMana)
            {
                am.Play("Claim");
                // Setting mana to 1 refills the mana bar completely; WeaponManager shows this
                // value on its bar.
                weaponManager.mana = 1;
                textMana.SetActive(false);
            }
            else
            {
                am.Play("Claim");
                healthManager.heath = 1;
                textHP.SetActive(false);
            } 
             
            orb.SetActive(false);
            // Disabling the collider and clearing playerInside stop a second claim.
            GetComponent<SphereCollider>().enabled = false;
            playerInside = false;

                 
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            // Leaving the trigger hides the prompt and cancels any pending claim.
            playerInside = false;
            if (isMana)
            {
                textMana.SetActive(false);
            }
            else
            {
                textHP.SetActive(false);
            }
        }
    }
}
