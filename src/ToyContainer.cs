/*
 * Exposes a single public UIGrid field; it has no behaviour.
 */
using UnityEngine;

public class ToyContainer : MonoBehaviour
{
	public UIGrid grid;
}
