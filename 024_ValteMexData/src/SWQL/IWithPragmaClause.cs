using System;

namespace ValteMex.Data.SWQL
{
    public interface IWithPragmaClause : IWithClause
    {
        string Type { get; }
    }
}
