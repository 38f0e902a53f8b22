namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules
{
    public enum OrderRuleExecutionResultType
    {
        Success,
        NotMatched,
        Failed
    }

    public enum BusinessRuleConditionType
    {
        OrderType,
        Status,
        Attribute,
        SlaState
    }

    /// <summary>
    /// Equals and NotEquals test the value against all the condition's values, Contains looks for any of them in the
    /// text, GreaterThan and LessThan compare a number or a date with the first.
    /// </summary>
    public enum ConditionOperator
    {
        Equals,
        NotEquals,
        Contains,
        IsEmpty,
        IsNotEmpty,
        GreaterThan,
        LessThan
    }

    public enum BusinessRuleActionType
    {
        SetStatus,
        SetAttribute,
        SendEmail,
        SendInAppNotification
    }
}
