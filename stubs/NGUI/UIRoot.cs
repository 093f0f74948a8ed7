// Stand-in for NGUI's UIRoot (headless, for this game's scripts).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 1280;
}
