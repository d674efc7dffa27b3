/*
 * Finds the first attribute of a requested type for whatever a lambda's body points at. The body's
 * node type decides where attributes are read from, and any shape it cannot read from throws
 * instead of returning nothing.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace ValteMex.Internationalization
{
    internal static class ModelExplorer
    {
        public static TAttrib GetAttribute<TAttrib, TParameter, TValue>(Expression<Func<TParameter, TValue>> expression, bool inherit)
        {
            object[] attribs = null;
            switch (expression.Body.NodeType)
            {
                // For a call such as x => x.GetState(), attributes come from the method's declared
                // return type; a void method leaves attribs null and so throws below.
                case ExpressionType.Call:
                    Type declareReturnT = ((MethodCallExpression)expression.Body).Method.ReturnType;
                    if (typeof(void) != declareReturnT)
                    {
                        attribs = declareReturnT.GetCustomAttributes(typeof(TAttrib), inherit);
                    }
                    break;
                // Parameter and array-index bodies read attributes from the static type of the
                // expression, not from any member.
                case ExpressionType.Parameter:
                    attribs = expression.Body.Type.GetCustomAttributes(typeof(TAttrib), inherit);
                    break;
                case ExpressionType.ArrayIndex:
                    attribs = expression.Body.Type.GetCustomAttributes(typeof(TAttrib), inherit);
                    break;
                case ExpressionType.MemberAccess:
                    MemberExpression memberEx = (MemberExpression)expression.Body;
                    if ((memberEx.Member as PropertyInfo) != null)
                    {
                        attribs = (memberEx.Member as PropertyInfo).GetCustomAttributes(typeof(TAttrib), inherit);
                    }
                    else if ((memberEx.Member as FieldInfo) != null)
                    {
                        attribs = (memberEx.Member as FieldInfo).GetCustomAttributes(typeof(TAttrib), inherit);
                    }
                    break;
            }

            if (attribs == null)
            {
                throw new InvalidOperationException("Unsupported property/field targeting expression.");
            }

            // A supported expression with no matching attribute yields default, which is null for
            // attribute classes, instead of throwing.
            return attribs.Length < 1 ? default(TAttrib) : (TAttrib)attribs[0];
        }

    }
}
