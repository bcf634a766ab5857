/// <summary>
/// How ShowIfAttribute combines its conditions.
/// </summary>
public enum ConditionOperator
{
    AND
}
