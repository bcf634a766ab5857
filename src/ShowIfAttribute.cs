/*
 * Inspector attribute that only records an action, an operator and any number of condition
 * strings, to be read by whatever draws the field.
 */
using System;
using UnityEngine;

public class ShowIfAttribute : PropertyAttribute
{
	public ActionOnConditionFail Action { get; private set; }
	public ConditionOperator Operator { get; private set; }
	public string[] Conditions { get; private set; }

    public ShowIfAttribute(ActionOnConditionFail action, ConditionOperator conditionOperator, params string[] conditions)
    {
        Action = action;
        Operator = conditionOperator;
        Conditions = conditions;
    }
}
