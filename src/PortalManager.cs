/*
 * Lets the player choose a reward by standing in a portal's trigger and pressing F. The portal's
 * IsMana setting goes into a static flag, and the scene with the set build index is loaded. The
 * static flag outlives the scene load, so OrbManager in the next scene reads it in Awake to choose
 * a mana or health orb. A prompt shows while the player is inside and hides on exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PortalManager : MonoBehaviour
{
    /// <summary>
    /// This flag is shared by every portal, and the last portal used decides its value.
    /// </summary>
    public static bool isManaChoosen;
    [SerializeField] bool IsMana;

    [SerializeField] int sceneID;

    [SerializeField] GameObject textMana;

    [SerializeField] GameObject textHP;

    bool playerInside;

    void Awake()
    {
        // Both prompts start hidden, whichever reward this portal gives.
        textMana.SetActive(false);
        textHP.SetActive(false);
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            playerInside = true;
            if (IsMana)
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
        if (playerInside)
        {
            if (Input.GetKeyDown(KeyCode.F)) 
            {
                // The flag is written just before the load, so the new scene's Awake methods see
                // this portal's choice.
                if(IsMana)
                {
                    isManaChoosen = true;
                }
                else
                {
                    isManaChoosen = false;
                }

                LoadNextScene();
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            playerInside = false;
            if (IsMana)
            {
                textMana.SetActive(false);
            }
            else
            {
                textHP.SetActive(false);
            }
        }
    }

    public void LoadNextScene()
    {
        // sceneID is a build index in the scene list.
        SceneManager.LoadScene(sceneID);
    }


}
