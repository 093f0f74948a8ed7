// Stand-in for Doozy's DoozyUI namespace: BlockerPopup and BlockedPopup import it and call nothing of it, so only the popup element component is here.
using UnityEngine;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
    }
}
