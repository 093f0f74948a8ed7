// Stand-in for NGUI's UIRect (headless, for this game's scripts).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
