/*
 * Keeps a Platform reference. OnBecameVisible has an empty body, so becoming visible does nothing.
 */
using UnityEngine;

public class RendererCheck : MonoBehaviour
{
    public Platform platform;

    private void OnBecameVisible()
    {
    }
}
