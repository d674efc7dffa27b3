using System.Collections.Generic;

namespace ValteMex.Compatibility.Framework.Interfaces
{
    public interface IRuleFactory
    {
        IEnumerable<T> GetRuleInstancesFor<T>();
        T GetRuleInstanceFor<T>(string typeName);
    }
}
