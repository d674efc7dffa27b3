using System.Collections.Generic;
using Antlr.Runtime;
using ValteMex.Orion.Core.Common.ExpressionEvaluator.AntlrSupport;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator.Grammar
{
	/// <summary>
	/// Lexer of the expression grammar (Expr.g, inferred from ExprTreeWalker.g); its token types
	/// are those of ExprParser and ExprTreeWalker. It reads a CaseInsensitiveStringStream, so
	/// letters are matched in lower case while token text keeps the case it was written in. A
	/// character that starts no token is recorded in Errors and skipped.
	/// </summary>
	[System.CLSCompliant(false)]
	public class ExprLexer : Lexer
	{
		public const int EOF = -1;
		public const int T__9 = 9;
		public const int T__10 = 10;
		public const int T__11 = 11;
		public const int T__12 = 12;
		public const int T__13 = 13;
		public const int T__14 = 14;
		public const int T__15 = 15;
		public const int T__16 = 16;
		public const int T__17 = 17;
		public const int T__18 = 18;
		public const int DOUBLE = 4;
		public const int ID = 5;
		public const int INT = 6;
		public const int UNARY_MIN = 7;
		public const int WS = 8;

		public ExprLexer(string expression)
			: this(new CaseInsensitiveStringStream(expression))
		{
		}

		public ExprLexer(ICharStream input)
			: this(input, new RecognizerSharedState())
		{
		}

		public ExprLexer(ICharStream input, RecognizerSharedState state)
			: base(input, state)
		{
		}

		public List<ExprEvalErrorDescription> Errors { get; } = new List<ExprEvalErrorDescription>();

		public override string GrammarFileName { get { return "Expr.g"; } }

		// Tokens : '$' | '(' | ')' | '*' | '+' | ',' | '-' | '/' | '{' | '}' | DOUBLE | ID | INT | WS ;
		public override void mTokens()
		{
			int c = input.LA(1);
			switch (c)
			{
				case ' ': case '\t': case '\r': case '\n':
					mWS(); break;
				case '$': MatchSingle(T__9); break;
				case '(': MatchSingle(T__10); break;
				case ')': MatchSingle(T__11); break;
				case '*': MatchSingle(T__12); break;
				case '+': MatchSingle(T__13); break;
				case ',': MatchSingle(T__14); break;
				case '-': MatchSingle(T__15); break;
				case '/': MatchSingle(T__16); break;
				case '{': MatchSingle(T__17); break;
				case '}': MatchSingle(T__18); break;
				default:
					if (IsDigit(c))
						mNUMBER();
					else if (IsIdStart(c))
						mID();
					else
						throw new NoViableAltException("", 0, 0, input);
					break;
			}
		}

		public override void DisplayRecognitionError(string[] tokenNames, RecognitionException e)
		{
			Errors.Add(new ExprEvalErrorDescription
			{
				Type = ExprEvalErrorType.LexerError,
				CharPosition = e.CharPositionInLine,
				InvalidText = e.Character > 0 ? ((char)e.Character).ToString() : string.Empty,
				Message = GetErrorMessage(e, tokenNames)
			});
		}

		private void MatchSingle(int type)
		{
			MatchAny();
			state.type = type;
		}

		// WS : ( ' ' | '\t' | '\r' | '\n' )+ { Skip(); } ;
		private void mWS()
		{
			while (input.LA(1) == ' ' || input.LA(1) == '\t' || input.LA(1) == '\r' || input.LA(1) == '\n')
				MatchAny();
			state.type = WS;
			Skip();
		}

		// INT : DIGIT+ ;  DOUBLE : DIGIT+ '.' DIGIT+ ;
		private void mNUMBER()
		{
			mDIGITS();
			state.type = INT;
			if (input.LA(1) == '.' && IsDigit(input.LA(2)))
			{
				Match('.');
				mDIGITS();
				state.type = DOUBLE;
			}
		}

		private void mDIGITS()
		{
			MatchRange('0', '9');
			while (IsDigit(input.LA(1)))
				MatchAny();
		}

		// ID : ( 'a'..'z' | '_' ) ( 'a'..'z' | '0'..'9' | '_' | '.' )* ;
		private void mID()
		{
			MatchAny();
			while (IsIdStart(input.LA(1)) || IsDigit(input.LA(1)) || input.LA(1) == '.')
				MatchAny();
			state.type = ID;
		}

		private static bool IsDigit(int c)
		{
			return c >= '0' && c <= '9';
		}

		private static bool IsIdStart(int c)
		{
			return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_';
		}
	}
}
