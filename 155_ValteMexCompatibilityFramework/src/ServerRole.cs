namespace ValteMex.Compatibility.Framework
{
    public enum ServerRole
    {
        Unspecified,
        Main,
        MainPoller,
        Primary
    }
}
