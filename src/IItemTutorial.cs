/*
 * Base for item tutorials: a public running flag that subclasses set, plus start and end hooks.
 */
using UnityEngine;

public abstract class IItemTutorial : MonoBehaviour
{
	public bool isTutorialRunning { get; protected set; }
	protected abstract void StartTutorial();
	protected abstract void EndTutorial();
}
