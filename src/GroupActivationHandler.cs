using System;

/// <summary>
/// Runs a group's clear and tells the listeners of each stage.
/// </summary>
public static class GroupActivationHandler
{
    public static event Action<CubesCleared> OnGroupJustActivatedBeforeClear;
}
