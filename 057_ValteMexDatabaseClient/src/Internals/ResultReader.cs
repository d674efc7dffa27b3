/*
 * Data reader wrapper that limits its caller to the current result set: both the sync and async
 * NextResult always report no further set.
 */
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Database.Client.Internals
{
    public class ResultReader : DatabaseReader
    {
        public ResultReader(IDataReader reader)
            : base(reader, true)
        {
        }

        public override bool NextResult()
        {
            return false;
        }

        public override Task<bool> NextResultAsync(CancellationToken cancelToken)
        {
            return Task.FromResult(false);
        }
    }
}
