/*
 * Freezes game time from Awake until StartGame sets the animator's Down flag and restores normal
 * speed. ExitGame quits the application.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    [SerializeField] private Animator Animator;

    private void Awake()
    {
        Time.timeScale = 0;
    }
    public void StartGame()
    {
        Animator.SetBool("Down", true);
        Time.timeScale = 1f;
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
