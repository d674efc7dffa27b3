namespace ValteMex.AgentManagement.Contract.Models
{
    /// <summary>
    /// Whether the agent connects to the server or the server connects to the agent.
    /// </summary>
    public enum AgentType
    {
        Active = 0,
        Passive = 1
    }

    /// <summary>
    /// Operating system family an agent runs on; AgentInfo.UseJsonFormat tells Linux and macOS apart.
    /// </summary>
    public enum OsType
    {
        Windows = 0,
        Linux = 1,
        MacOs = 2
    }
}
