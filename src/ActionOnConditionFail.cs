/// <summary>
/// What ShowIfAttribute does with a field whose conditions fail.
/// </summary>
public enum ActionOnConditionFail
{
    DONT_DRAW
}
