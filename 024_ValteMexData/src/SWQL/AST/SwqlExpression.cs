/*
 * Abstract base for every SWQL syntax node: it stores the node kind, result type and processing
 * state, and subclasses supply text output and visitor dispatch. ToString renders a node by
 * running its WriteTo into a StringWriter. Base equality and hashing depend only on the kind, and
 * subclasses call base.Equals to require matching kinds.
 */
using System.IO;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
	abstract class SwqlExpression : ISwqlExpression
	{
		private readonly ExpressionKind _expressionType;
		private readonly TypeInformation _type;
		private readonly ProcessingState _processingState;

		public abstract void WriteTo(TextWriter writer);
		public abstract void Accept(ISwqlExpressionVisitor visitor);
		public abstract T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor);

		public ExpressionKind ExpressionKind
		{
			get { return _expressionType; }
		}

		public TypeInformation ResultType
		{
			get { return _type; }
		}

		public ProcessingState ProcessingState
		{
			// A node built without a processing state reports ProcessingState.Empty instead of
			// null.
			get { return _processingState ?? ProcessingState.Empty; }
		}

		protected SwqlExpression(ExpressionKind kind, TypeInformation type = default(TypeInformation), ProcessingState processingState = null)
		{
			_expressionType = kind;
			_type = type;
			_processingState = processingState;
		}

		public override string ToString()
		{
			// Each call allocates a new StringWriter and renders the whole subtree, so nested
			// nodes passed to Write(object) are rendered again each time.
			using (var writer = new StringWriter())
			{
				WriteTo(writer);
				return writer.ToString();
			}
		}

		/// <summary>
		/// Nodes that hold entity paths override this; every other node reports false.
		/// </summary>
		internal virtual bool ReferencesEntity(string path)
		{
			return false;
		}

		protected static void WriteWithParen(TextWriter writer, SwqlExpression exp)
		{
			writer.Write("(");
			exp.WriteTo(writer);
			writer.Write(")");
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			var other = obj as SwqlExpression;
			if (other == null)
			{
				return false;
			}
			// Result type is not compared, and GetHashCode leaves it out as well.
			return _expressionType == other._expressionType;
		}

		/// <summary>
		/// Hashes only the kind, which keeps equal nodes with equal hashes because Equals compares
		/// only the kind.
		/// </summary>
		public override int GetHashCode()
		{
			return _expressionType.GetHashCode();
		}
	}
}
