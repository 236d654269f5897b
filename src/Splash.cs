/*
 * Plays the Walk animation, waits loadingTime seconds, then loads the Game scene; Start runs as a
 * coroutine so the wait happens before the load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    [SerializeField] float loadingTime;
    [SerializeField] Animator zombieLoading;

    private IEnumerator Start() {
        zombieLoading.Play("Walk");
        yield return new WaitForSeconds(loadingTime);
        SceneManager.LoadScene("Game");
    }
}
