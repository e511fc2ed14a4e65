namespace NodeGraph.Editor.Models
{
    /// <summary>
    /// The run state of a node. Idle comes first, so a new node shows none of the run-state
    /// styles.
    /// </summary>
    public enum ExecutionStatus
    {
        Idle,
        Executing,
        Executed,
        Exception,
        Waiting
    }
}
