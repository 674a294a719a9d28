using UnityEngine;

public class WorldsCalcomania : MonoBehaviour
{
	// The worlds in order.
	public WorldContent[] worldsAssets;
}
