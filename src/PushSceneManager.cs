/*
 * Waits 0.1 seconds after the scene starts, then loads the scene named default through a coroutine
 * callback.
 */
using UnityEngine;
using System.Collections;

public class PushSceneManager : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(delay(() =>
        {
            Application.LoadLevel("default");
        }));
    }

    private IEnumerator delay(System.Action callback)
    {
        yield return new WaitForSeconds(0.1f);
        callback();
    }
}
