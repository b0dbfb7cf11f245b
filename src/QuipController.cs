using System;
using UnityEngine;

/// <summary>
/// The quip settings of the board.
/// </summary>
[Serializable]
public class QuipController
{
    public void Initialise()
    {
    }
}
