/// <summary>
/// The stages of a clear at which GroupActivationHandler.OnGroupActivated listeners run, in order.
/// </summary>
public enum GroupActivationOrder
{
    BEFORE_CUBES_REMOVED,
    GroupFinalized
}
