using System.Collections;
using UnityEngine;

/// <summary>
/// A rare boost that also plays out when the round's time has run out, before game over.
/// </summary>
public abstract class BoostsPostGame : MonoBehaviour
{
    public abstract IEnumerator RunBoost();
}
