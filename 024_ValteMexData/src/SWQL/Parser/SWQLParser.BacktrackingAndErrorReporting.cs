/*
 * Part of an ANTLR parser. It holds the token name table, two syntactic-predicate fragments, a
 * helper that runs a fragment speculatively, and the error-reporting overrides. Each fragment
 * matches a fixed token sequence and, while backtracking, sets state.failed and returns instead of
 * throwing. EvaluatePredicate raises the backtracking depth, marks the input, runs a fragment,
 * reads the outcome and rewinds, so probing never consumes tokens. The error overrides throw
 * rather than recover, and the messages they build name the expected token and append the
 * innermost paraphrase.
 */
using System;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using ANTLR = Antlr.Runtime;

namespace ValteMex.Data.SWQL.Parser {
using System.Linq;
using Enumerable = global::System.Linq.Enumerable;



#pragma warning disable 168, 219
#pragma warning disable 162

internal partial class SWQLParser : Antlr.Runtime.Parser {
	/// <summary>
	/// The index of each name equals its token type, because GetDisplayStringForToken reads
	/// tokenNames[token] directly; entries must stay in token-type order.
	/// </summary>
	internal static readonly string[] tokenNames = new string[] {
		"<invalid>", "<EOR>", "<DOWN>", "<UP>", "ALIAS", "ALL", "AND", "ANY", "AS", "ASCENDING", "AUTO", "AVG", "BETWEEN", "BITWISEAND", "BITWISENOT", "BITWISEOR", "CASE", "CASE2", "CLASS", "CLOSE", "CLOSE_BRACKET", "COLON", "COMMA", "COMMENT", "CONCAT", "CONSTANT", "COUNT", "DESCENDING", "DIGIT", "DISTINCT", "DIV", "DOT", "ELSE", "END", "EQ", "ESCqs", "EXISTS", "EXPR_LIST", "Exponent", "FALSE", "FILTER", "FROM", "FULL", "FUNC", "GE", "GROUPBY", "GROUPING_SET", "GT", "HAVING", "IDENT", "ID_ANY_LETTER", "ID_LETTER", "ID_START_LETTER", "IN", "INDEX_OP", "INNER", "INTO", "IN_LIST", "IS", "ISA", "IS_NOT_NULL", "IS_NULL", "JOIN", "LE", "LEFT", "LIKE", "LIMITATION", "LT", "LiteralText", "MAX", "METHOD_CALL", "MIN", "MINUS", "MODULO", "NE", "NOT", "NOT_BETWEEN", "NOT_IN", "NOT_LIKE", "NULL", "NUM_DOUBLE", "NUM_FLOAT", "NUM_INT", "NUM_LONG", "ON", "OPEN", "OPEN_BRACKET", "OR", "ORDERBY", "OUTER", "PARAM", "PLUS", "QUERY", "QUOTED_IDENT", "QUOTED_STRING", "RANGE", "RAW", "RETURN", "RIGHT", "ROWS", "ROW_STAR", "SELECT", "SELECT_FROM", "SET", "SOME", "STAR", "SUM", "THEN", "TO", "TOP", "TOTALROWS", "TRUE", "UNARY_MINUS", "UNARY_PLUS", "UNION", "VECTOR_EXPR", "WHEN", "WHERE", "WITH", "WS", "XML", "'ascending'", "'by'", "'descending'", "'group'", "'order'", "'percent'"
	};

	#region Backtracking

	/// <summary>
	/// Probes for "WITH ROWS &lt;paramOrInt&gt; TO &lt;paramOrInt&gt; WITH totalrows".
	/// </summary>
	public void synpred2_SWQL_fragment() {
		{
		Match(input,WITH,Follow._WITH_in_synpred2_SWQL1511); if (state.failed) return ;

		Match(input,ROWS,Follow._ROWS_in_synpred2_SWQL1513); if (state.failed) return ;

		PushFollow(Follow._paramOrInt_in_synpred2_SWQL1515);
		paramOrInt();
		PopFollow();
		if (state.failed) return ;

		Match(input,TO,Follow._TO_in_synpred2_SWQL1517); if (state.failed) return ;

		PushFollow(Follow._paramOrInt_in_synpred2_SWQL1519);
		paramOrInt();
		PopFollow();
		if (state.failed) return ;

		Match(input,WITH,Follow._WITH_in_synpred2_SWQL1521); if (state.failed) return ;

		// totalrows is not a token type here, so it arrives as an IDENT and is accepted only when
		// the lookahead text matches case-insensitively; "TotalRows" passes, "total" fails.
		if (!((input.LT(1).Text.Equals("totalrows", StringComparison.OrdinalIgnoreCase)))) 
		{
		    // While speculating, a failed predicate only sets the flag so EvaluatePredicate can
		    // return false; outside backtracking it raises FailedPredicateException.
		    if (state.backtracking>0) {state.failed = true; return ;}
		    throw new FailedPredicateException(input, "synpred2_SWQL", " input.LT(1).Text.Equals(\"totalrows\", System.StringComparison.OrdinalIgnoreCase) ");
		}

		Match(input,IDENT,Follow._IDENT_in_synpred2_SWQL1525); if (state.failed) return ;

		}

	}

	/// <summary>
	/// Probes for "WITH filter ON &lt;qualifiedName&gt; WHERE &lt;logicalExpression&gt;", with
	/// filter checked by the same case-insensitive text predicate.
	/// </summary>
	public void synpred3_SWQL_fragment() {
		{
		Match(input,WITH,Follow._WITH_in_synpred3_SWQL1744); if (state.failed) return ;

		if (!((input.LT(1).Text.Equals("filter", StringComparison.OrdinalIgnoreCase)))) 
		{
		    if (state.backtracking>0) {state.failed = true; return ;}
		    throw new FailedPredicateException(input, "synpred3_SWQL", " input.LT(1).Text.Equals(\"filter\", System.StringComparison.OrdinalIgnoreCase)");
		}

		Match(input,IDENT,Follow._IDENT_in_synpred3_SWQL1748); if (state.failed) return ;

		Match(input,ON,Follow._ON_in_synpred3_SWQL1750); if (state.failed) return ;

		PushFollow(Follow._qualifiedName_in_synpred3_SWQL1752);
		qualifiedName();
		PopFollow();
		if (state.failed) return ;

		Match(input,WHERE,Follow._WHERE_in_synpred3_SWQL1754); if (state.failed) return ;

		PushFollow(Follow._logicalExpression_in_synpred3_SWQL1756);
		logicalExpression();
		PopFollow();
		if (state.failed) return ;

		}

	}


	#region DFA

	/// <summary>
	/// Returns true only if the fragment ran to its end without setting state.failed. The input is
	/// always rewound to the mark, so the caller then parses the same tokens for real.
	/// </summary>
	private bool EvaluatePredicate(System.Action fragment)
	{
	    bool success = false;
	    state.backtracking++;
	    try
	    {
	        int start = input.Mark();
	        try
	        {
	            fragment();
	        }
	        catch (RecognitionException e)
	        {
	            // The exception is only written to standard error; the result still comes from
	            // state.failed.
	            Console.Error.WriteLine("impossible: "+e);
	        }
	        success = !state.failed;
	        input.Rewind(start);
	    }

	    finally { }
	    state.backtracking--;
	    // Cleared so a failed probe does not leave the caller's parse marked as failed.
	    state.failed = false;
	    return success;
	}

	#endregion

	#endregion


	#region ErrorReporting

	/// <summary>
	/// Throws at once, so the runtime never skips a single extra token to resynchronise.
	/// </summary>
	public override bool MismatchIsUnwantedToken( IIntStream input, int ttype )
	{
	throw new MismatchedTokenException(ttype, input);
	}

	/// <summary>
	/// Rethrows the original exception, so a token that matches no member of an expected set ends
	/// the parse instead of being recovered.
	/// </summary>
	public override object RecoverFromMismatchedSet( IIntStream input, RecognitionException e, BitSet follow )
	{
	throw e;
	}

	public override string GetErrorMessage(RecognitionException e, string[] tokenNames)
	{
		string msg = InternalGetErrorMessage(e, tokenNames);
		// _paraphrases is used as a stack; only the top entry, the innermost context, is appended.
		if (_paraphrases.Count > 0)
		{
			string paraphrase = _paraphrases.Peek();

			msg += " " + paraphrase;
		}
		return msg;
	}

	private string InternalGetErrorMessage(RecognitionException exception, string[] tokenNames)
	{
		var mte = exception as MismatchedTokenException;
		if (mte != null)
		{
			// When CLOSE is expected, the message reads "mismatched input ... expecting ')'"
			// rather than using the raw token name.
			string expecting = this.GetDisplayStringForToken(mte.Expecting);

			return "mismatched input " + this.GetTokenErrorDisplay(exception.Token) + " expecting '" + expecting + "'";
		}

		return base.GetErrorMessage(exception, tokenNames);
	}

	private string GetDisplayStringForToken(int token)
	{
		// EOF is -1 in the ANTLR runtime, which is no valid index into tokenNames, so it is
		// handled before the lookup.
		if (token == EOF)
		{
			return "EOF";
		}

		string tokenString;
		switch (token)
		{
			case OPEN:
				tokenString = "(";
				break;
			case CLOSE:
				tokenString = ")";
				break;
			case COMMA:
				tokenString = ",";
				break;
			case IDENT:
				tokenString = "Identifier";
				break;
			default:
				tokenString = tokenNames[token];
				break;
		}

		return tokenString;
	}

	#endregion
}

}
