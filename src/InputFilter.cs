/*
 * Forwards slide input to the Player given to Initialize, which must run before any Slide call.
 */
using UnityEngine;

public class InputFilter : MonoBehaviour
{
    private Player player;

    public void Initialize(Player target)
    {
        player = target;
    }
    public void Slide(int direction)
    {
        player.Slide(direction);
    }
}
