/*
 * Base tutorial behaviour, with fixed spawning and a hint watcher required.
 */
using UnityEngine;

using MoreLinq;

[RequireComponent(typeof(TutorialFixedSpawning))]
[RequireComponent(typeof(HintWatcherHandyHint))]
public class TutorialStep_HandyHint_Grouping : TutorialStep {

	
}
