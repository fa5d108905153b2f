/*
 * Holds player health as a fraction, which the bar's fill mirrors each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthManager : MonoBehaviour
{
    public float heath = 1;

    [SerializeField] private Image heathBarImage;

    private void Update()
    {
        heathBarImage.fillAmount = heath;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Each contact with an Enemy1 trigger costs 0.1 and each Enemy2 contact costs 0.2, so ten
        // Enemy1 hits empty a full bar.
        if(other.tag == "Enemy1")
        {
            heath -= 0.1f;
        }
        if (other.tag == "Enemy2")
        {
            heath -= 0.2f;
        }
    }
}
