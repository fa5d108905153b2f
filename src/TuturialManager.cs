/*
 * Shows the tutorial text at scene start and hides it after the set number of seconds through a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TuturialManager : MonoBehaviour
{

    [SerializeField] private float time;

    [SerializeField] private GameObject tutrialText;

    void Start()
    {
        tutrialText.SetActive(true);
        StartCoroutine(HideText());
    }

    private IEnumerator HideText()
    {
        // WaitForSeconds uses scaled time, so it is paused while Time.timeScale is 0, as
        // MenuManager sets it.
        yield return new WaitForSeconds(time);
        tutrialText.SetActive(false);
    }
}
