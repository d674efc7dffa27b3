using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.Helpers;

namespace ValteMex.InformationService.Linq.Core
{
    /// <summary>
    /// Presents the rows of a flat (DataTable) result as T, running the projector once per row.
    /// </summary>
    internal class ResultPresenter<T> : ProjectionRow, IEnumerable<T>
    {
        private readonly DataTable data;
        private readonly Func<ProjectionRow, T> projector;
        private readonly BaseQueryProvider provider;
        private DataRow current;

        public ResultPresenter(DataTable data, Delegate projector, BaseQueryProvider provider)
        {
            this.data = data;
            this.projector = (Func<ProjectionRow, T>)projector;
            this.provider = provider;
        }

        public override object GetValue(int index)
        {
            object value = current[index];
            return value == DBNull.Value ? null : value;
        }

        public override IEnumerable<TE> ExecuteSubQuery<TE>(LambdaExpression query)
        {
            // The sub-query reads this row's values as constants before it is sent on its own.
            Expression body = new Replacer().Replace(query.Body, query.Parameters[0], Expression.Constant(this));
            body = Evaluator.PartialEval(body);
            return ((IEnumerable<TE>)((IQueryProvider)provider).Execute(body)).ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            if (data == null)
            {
                yield break;
            }
            foreach (DataRow row in data.Rows)
            {
                current = row;
                yield return projector(this);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
