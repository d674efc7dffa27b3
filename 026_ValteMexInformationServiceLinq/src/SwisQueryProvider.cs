/*
 * Turns LINQ expression trees into query text through Parse and runs them through a LinqProxy,
 * returning a sequence or a single value. Execute first lets the proxy supply an override result.
 * Otherwise it parses and takes one of three paths: a DataTable query when hierarchical binding is
 * disabled, hierarchical XML for entity-attributed element types, or flat XML converted to a
 * DataTable. Count and Any queries are recognised by the prefix of the generated text.
 * Single-value operators take the first element: First, Single, Last and ElementAt throw on an
 * empty result, and the others return the type's default. Dispose also disposes the proxy.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using ValteMex.InformationService.Linq.Core;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using ValteMex.InformationService.Linq.Helpers;

namespace ValteMex.InformationService.Linq
{
	internal class SwisQueryProvider : BaseQueryProvider
	{
		private LinqProxy proxy;

		internal SwisQueryProvider(LinqProxy proxy)
		{
			this.proxy = proxy;
		}

		/// <summary>
		/// Gets the current LinqProxy under the query provider
		/// </summary>
		public LinqProxy Proxy
		{
			get { return proxy; }
		}


		public override string GetQueryText(Expression expression)
		{
			StringBuilder sb = new StringBuilder();

			ParsingResult pr = Parse(expression);
			sb.Append(pr.Query.QueryString);

			if (pr.Query.QueryParameters.Count > 0)
			{
				sb.AppendLine();
				sb.AppendLine();
				sb.AppendLine("Parameters:");
				foreach (var parameter in pr.Query.QueryParameters)
				{
					sb.AppendLine();
					sb.Append("Name: ");
					sb.Append("@");
					sb.Append(parameter.Key);
					sb.Append(", Value: '");

					if (parameter.Value.GetType().IsArray)
					{
						sb.Append("(");
						sb.Append(string.Join(", ", ((Array)parameter.Value).Cast<object>()));
						sb.Append(")");
					}
					else
					{
						sb.Append(parameter.Value);
					}

					sb.Append("'");
				}
			}

			return sb.ToString();
		}

		public string GetQueryTextWithInlineParameters(Expression expression)
		{
			ParsingResult pr = Parse(expression);

			string query = pr.Query.QueryString;
			foreach (var parameter in pr.Query.QueryParameters)
			{
				// Each "@name" occurrence is replaced by the literal text of its value, giving a
				// query that needs no separate parameters.
				query = query.Replace("@" + parameter.Key, FormatParamValue(parameter.Value));
			}

			return query;
		}

		/// <summary>
		/// String is tested before IEnumerable because a string is itself an IEnumerable of char.
		/// Example: "O'Neil" becomes 'O''Neil', and {1, "a"} becomes (1, 'a') through the recursive
		/// call. A null value reaches Convert.ToString and becomes an empty string.
		/// </summary>
		private string FormatParamValue(object value)
		{
			if (value is string)
			{
				return "'" + ((string)value).Replace("'", "''") + "'";
			}

			if (value is DateTime)
			{
				return "'" + ((DateTime)value).ToString(CultureInfo.InvariantCulture) + "'";
			}

			if (value is IEnumerable)
			{
				return "(" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(FormatParamValue)) + ")";
			}

			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public override object Execute(Expression expression, bool singleValueResult)
		{
			// The callback builds an IQueryable for the same expression so the proxy can match it.
			// A non-null result is returned without parsing or querying.
			var overridedResult = proxy.GetResultForQuery(() =>
			{
				return ((IQueryProvider)this).CreateQuery(expression);
			});
			if (overridedResult != null)
			{
				return overridedResult;
			}


			var queryParsingWatch = new Stopwatch();
			queryParsingWatch.Start();
			ParsingResult result = Parse(expression);
			queryParsingWatch.Stop();
			Proxy.Logger.DebugFormat("Linq2Swis - Processing of query took: {0}", queryParsingWatch.ElapsedMilliseconds);

			// Compiled once and handed to ResultPresenter, which applies it to rows on the
			// DataTable paths.
			var compiledProjector = result.Projector.Compile();
			DataTable response = null;
			object instance = null;

			Type elementType = TypeHelper.GetElementType(result.Projector.Body.Type);
			string request = result.Query.QueryString;

			Proxy.Logger.DebugFormat("Linq2Swis - Translated query: {0}", request);

			// On this path the proxy returns a DataTable directly, and the XML append-error check
			// is not made.
			if (proxy.Settings.DisableHierarchicalBinding)
			{
				var queryWatch = new Stopwatch();
				queryWatch.Start();
				response = proxy.Query(request, result.Query.QueryParameters);

				queryWatch.Stop();
				Proxy.Logger.DebugFormat("Linq2Swis - Received data from SWIS took: {0} ms", queryWatch.ElapsedMilliseconds);
				queryWatch.Restart();

				bool countQuery = IsCountQuery(request);
				if (countQuery)
				{
					instance = CreateCountQueryResultInstance(response);
				}
				else
				{
					//try to find out if resulting query is 'Any'
					bool anyQuery = IsAnyQuery(request);
					if (anyQuery)
					{
						instance = CreateAnyQueryResultInstance(response);
					}
					else
					{
						instance = CreateResultInstance(elementType, response, compiledProjector, singleValueResult, IsValueRequired(expression));
					}
				}
			}
			else if (IsWellKnownType(elementType) && !IsCountQuery(request) && !IsAnyQuery(request))
			{
				var queryWatch = new Stopwatch();
				queryWatch.Start();
				var xmlResultHierarchical = proxy.QueryXml(request, result.Query.QueryParameters, true);
				queryWatch.Stop();
				// Errors reported inside the XML are added to AppendErrors instead of being
				// thrown.
				this.CheckAppendErrorsInQueryResult(xmlResultHierarchical);
				Proxy.Logger.DebugFormat("Linq2Swis - Received data from SWIS took: {0} ms", queryWatch.ElapsedMilliseconds);
				var resultHierarchical = CreateHierarchicalResultInstance(elementType, xmlResultHierarchical, singleValueResult, IsValueRequired(expression));

				instance = resultHierarchical;
			}
			else
			{
				// proceed with not hierarchical format
				var queryWatch = new Stopwatch();
				queryWatch.Start();
				var xmlResult = proxy.QueryXml(request, result.Query.QueryParameters, false);
				queryWatch.Stop();
				this.CheckAppendErrorsInQueryResult(xmlResult);
				Proxy.Logger.DebugFormat("Linq2Swis - Received data from SWIS took: {0} ms", queryWatch.ElapsedMilliseconds);

				queryWatch.Restart();
				response = QueryResultTranslator.ToDataTable(xmlResult);
				queryWatch.Stop();
				Proxy.Logger.DebugFormat("Linq2Swis - Convert XML data to DataTable took: {0} ms", queryWatch.ElapsedMilliseconds);

				queryWatch.Restart();
				bool countQuery = IsCountQuery(request);
				if (countQuery)
				{
					instance = CreateCountQueryResultInstance(response);
				}
				else
				{
					//try to find out if resulting query is 'Any'
					bool anyQuery = IsAnyQuery(request);
					if (anyQuery)
					{
						instance = CreateAnyQueryResultInstance(response);
					}
					else
					{
						instance = CreateResultInstance(elementType, response, compiledProjector, singleValueResult, IsValueRequired(expression));
					}
				}
			}

			return instance;
		}

		private object CreateCountQueryResultInstance(DataTable data)
		{
			// The count is read from the first column of the first row.
			return Convert.ToInt32(data.Rows[0][0]);
		}
		
		private object CreateAnyQueryResultInstance(DataTable data)
		{
			// The generated Any query selects at most one row, so one row means true.
			return data.Rows.Count == 1;
		}

		private object CreateHierarchicalResultInstance(Type elementType, XElement xmlResult, bool singleValueResult, bool singleValueRequired)
		{
			// The presenter type is built for the element type at run time, so the constructor is
			// found by reflection with the XML and the settings.
			var requestedType = typeof(HierarchicalResultPresenter<>).MakeGenericType(new[] { elementType });
			var result = (IHierarchicalResultPresenter)Activator.CreateInstance(
				requestedType,
				BindingFlags.Instance | BindingFlags.Public,
				null, 
				new object[] { xmlResult, Proxy.Settings }, 
				null);
			var instance = result.GetResult() as IList;
			if (!singleValueResult) return instance;
			// First, Single, Last and ElementAt throw on an empty result; the other single-value operators
			// return the default of the element type.
			if ((instance == null ? 0 : instance.Count) <= 0)
			{
				if (singleValueRequired)
				{
					throw new Exception("Sequence contains no elements");
				}
				return GetDefault(elementType);
			}
			if (instance == null)
				return instance;
			return instance[0];
		}

		private object CreateResultInstance(Type elementType, DataTable data, Delegate projector, bool singleValueResult, bool singleValueRequired)
		{
			var instance = Activator.CreateInstance(
				 typeof(ResultPresenter<>).MakeGenericType(new Type[] { elementType }),
				BindingFlags.Instance | BindingFlags.Public,
				null,
				new object[] { data, projector, this },
				null);
			if (!singleValueResult) return instance;
			// A table with zero rows gives the throw-or-default outcome. Otherwise the first
			// element the presenter yields is the result.
			if ((instance is IEnumerable && data != null ? data.Rows.Count : 0) <= 0)
			{
				if (singleValueRequired)
				{
					throw new Exception("Sequence contains no elements");
				}
				return GetDefault(elementType);
			}
			var enumerator = ((IEnumerable)instance).GetEnumerator();
			if (!enumerator.MoveNext())
			{
				if (singleValueRequired)
				{
					throw new Exception("Sequence contains no elements");
				}
				return GetDefault(elementType);
			}
			return enumerator.Current;
		}

		#region GetDefault
		/// <summary>
		/// Returns the default value of the specified type.
		/// </summary>
		public static object GetDefault(Type type)
		{
			// Value types get a zero-initialised instance, so int gives 0. Reference types give
			// null.
			if (type.IsValueType)
				return Activator.CreateInstance(type);
			else return null;
		}
		#endregion

		/// <summary>
		/// Each child of the first "errors" element becomes one AppendError. A missing errorType,
		/// context or message child leaves that field unset.
		/// </summary>
		private void CheckAppendErrorsInQueryResult(XElement xmlResult)
		{
			XNamespace ns = "http://schemas.valtemex.com/2007/08/informationservice";
			var errorsNode = xmlResult.Descendants(ns + "errors").FirstOrDefault();
			if (errorsNode != null && errorsNode.HasElements)
			{
				foreach (var e in errorsNode.Elements())
				{
					var appendError = new AppendError();
					var errorTypeNode = e.Element(ns + "errorType");
					if (errorTypeNode != null) 
					{
						appendError.ErrorType = errorTypeNode.Value;
					}
					var contextNode = e.Element(ns + "context");
					if (contextNode != null) 
					{
						appendError.Context = contextNode.Value;
					}
					var messageNode = e.Element(ns + "message");
					if (messageNode != null) 
					{
						appendError.Message = messageNode.Value;
					}
					this.AppendErrors.Add(appendError);
				}
			}
		}

		/// <summary>
		/// Determines whether the specified type is known type. The well known type is type which is decorated with EntityAttribute.
		/// </summary>
		/// <param name="type">The type.</param>
		private bool IsWellKnownType(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			if (!TypeHelper.IsUnknownType(type))
			{
				return (Attribute.GetCustomAttribute(type, typeof(EntityAttribute)) != null);
			}
			return false;
		}

		private bool IsCountQuery(string query)
		{
			// The text is lowered first, so the prefix match ignores case.
			return query.ToLower().StartsWith(@"select count(*) as cnt");
		}

		private bool IsAnyQuery(string query)
		{
			return query.ToLower().StartsWith(@"select top 1 true as _any_");
		}

		/// <summary>
		/// Only the outermost call's name is checked. For example, query.First() requires a value,
		/// while query.FirstOrDefault() does not and yields a default on an empty result.
		/// </summary>
		private bool IsValueRequired(Expression expression)
		{
			var requiredMethods = new[] {"First", "Single", "Last", "ElementAt"};
			var method = expression as MethodCallExpression;
			if (method == null) return false;
			return requiredMethods.Contains(method.Method.Name);
		}

		public override void Dispose()
		{
			// The base is disposed before the proxy it uses.
			base.Dispose();
			if (proxy != null)
			{
				proxy.Dispose();
			}
		}
	}
}
