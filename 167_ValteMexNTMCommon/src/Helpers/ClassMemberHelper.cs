/*
 * Returns the member name from a lambda, so x => x.A.B gives B. A body wrapped in a conversion,
 * such as an int property typed as object, throws.
 */
using System;
using System.Linq.Expressions;

namespace ValteMex.NTM.Common.Helpers
{
	public static class ClassMemberHelper
	{
		public static string GetMemberName<T, TValue>(Expression<Func<T, TValue>> expression)
		{
			var memberExpression = expression.Body as MemberExpression;
			if (memberExpression != null)
				return memberExpression.Member.Name;
			throw new InvalidOperationException("Member expression expected");
		}
	}
}
