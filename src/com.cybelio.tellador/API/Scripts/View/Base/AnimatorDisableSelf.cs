/*
 * Deactivates the GameObject it is attached to whenever DisableSelf is called.
 */
using UnityEngine;

public class AnimatorDisableSelf : MonoBehaviour
{
    public void DisableSelf()
    {
        gameObject.SetActive(false);
    }
}
