/*
 * Declares two empty public classes that carry no members, data or behaviour.
 */
namespace ValteMex.Orion.Licensing.Lease
{
    public class RemoteChange { }
    public class LocalChange { }
}
