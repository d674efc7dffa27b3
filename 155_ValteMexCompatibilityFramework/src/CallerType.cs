namespace ValteMex.Compatibility.Framework
{
    public enum CallerType
    {
        LocalMachine,
        RemoteMachine,
        AppMain
    }
}
