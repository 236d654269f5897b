/*
 * A skill that, once applied, shows its effect object and makes the player invulnerable for the
 * inherited duration, then clears both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Invulnerable : Skill
{
    public GameObject maintainFX;

    public override void Apply()
    {
        base.Apply();

        StartCoroutine(_Invulnerable());
    }

    private IEnumerator _Invulnerable()
    {
        maintainFX.SetActive(true);

        player.Invulnerable = true;

        yield return new WaitForSeconds(duration);

        player.Invulnerable = false;

        maintainFX.SetActive(false);
    }
}
