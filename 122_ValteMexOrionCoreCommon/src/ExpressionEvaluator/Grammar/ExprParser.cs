using System.Collections.Generic;
using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator.Grammar
{
	/// <summary>
	/// Parser of the expression grammar (Expr.g, inferred from ExprTreeWalker.g). It builds the
	/// tree that ExprTreeWalker reads:
	/// <code>
	/// start      : expression EOF! ;
	/// expression : mult ( ( '+'^ | '-'^ ) mult )* ;
	/// mult       : unary ( ( '*'^ | '/'^ ) unary )* ;
	/// unary      : '-' unary -> ^(UNARY_MIN unary) | atom ;
	/// atom       : INT | DOUBLE | '$'^ '{' ID '}' | ID^ '('! ( expression ( ','! expression )* )? ')'! | '('! expression ')'! ;
	/// </code>
	/// The first syntax error is recorded in Errors and ends the parse with no tree. The variable
	/// names and the functions (with their argument counts) met on the way are collected for the
	/// engine's checks.
	/// </summary>
	[System.CLSCompliant(false)]
	public class ExprParser : Parser
	{
		internal static readonly string[] tokenNames = new string[] {
			"<invalid>", "<EOR>", "<DOWN>", "<UP>", "DOUBLE", "ID", "INT", "UNARY_MIN", "WS",
			"'$'", "'('", "')'", "'*'", "'+'", "','", "'-'", "'/'", "'{'", "'}'"
		};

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

		private readonly ITreeAdaptor adaptor = new CommonTreeAdaptor();

		public ExprParser(ITokenStream input)
			: this(input, new RecognizerSharedState())
		{
		}

		public ExprParser(ITokenStream input, RecognizerSharedState state)
			: base(input, state)
		{
		}

		public override string[] TokenNames { get { return tokenNames; } }
		public override string GrammarFileName { get { return "Expr.g"; } }

		public List<ExprEvalErrorDescription> Errors { get; } = new List<ExprEvalErrorDescription>();

		public List<string> RecognizedVariables { get; } = new List<string>();

		internal List<RecognizedFunctionInfo> RecognizedFunctions { get; } = new List<RecognizedFunctionInfo>();

		public override void DisplayRecognitionError(string[] tokenNames, RecognitionException e)
		{
			Errors.Add(new ExprEvalErrorDescription
			{
				Type = ExprEvalErrorType.ParsingError,
				CharPosition = e.CharPositionInLine,
				InvalidText = e.Token != null && e.Token.Type != EOF ? e.Token.Text : string.Empty,
				Message = GetErrorMessage(e, tokenNames)
			});
		}

		[GrammarRule("start")]
		public AstParserRuleReturnScope<object, IToken> start()
		{
			var retval = new AstParserRuleReturnScope<object, IToken>();
			retval.Start = input.LT(1);
			try
			{
				object tree = expression();
				Match(input, EOF, null);
				retval.Stop = input.LT(-1);
				retval.Tree = adaptor.RulePostProcessing(tree);
			}
			catch (RecognitionException e)
			{
				ReportError(e);
				retval.Tree = null;
			}
			return retval;
		}

		[GrammarRule("expression")]
		private object expression()
		{
			object root = mult();
			while (input.LA(1) == T__13 || input.LA(1) == T__15)
			{
				object op = adaptor.Create(input.LT(1));
				input.Consume();
				object right = mult();
				root = BinaryTree(op, root, right);
			}
			return root;
		}

		[GrammarRule("mult")]
		private object mult()
		{
			object root = unary();
			while (input.LA(1) == T__12 || input.LA(1) == T__16)
			{
				object op = adaptor.Create(input.LT(1));
				input.Consume();
				object right = unary();
				root = BinaryTree(op, root, right);
			}
			return root;
		}

		[GrammarRule("unary")]
		private object unary()
		{
			if (input.LA(1) == T__15)
			{
				IToken minus = input.LT(1);
				input.Consume();
				object operand = unary();
				object root = adaptor.Create(UNARY_MIN, minus, "UNARY_MIN");
				adaptor.AddChild(root, operand);
				return root;
			}
			return atom();
		}

		[GrammarRule("atom")]
		private object atom()
		{
			switch (input.LA(1))
			{
				case INT:
				case DOUBLE:
				{
					object number = adaptor.Create(input.LT(1));
					input.Consume();
					return number;
				}
				case T__9:
				{
					object root = adaptor.Create((IToken)Match(input, T__9, null));
					adaptor.AddChild(root, adaptor.Create((IToken)Match(input, T__17, null)));
					IToken name = (IToken)Match(input, ID, null);
					adaptor.AddChild(root, adaptor.Create(name));
					adaptor.AddChild(root, adaptor.Create((IToken)Match(input, T__18, null)));
					RecognizedVariables.Add(name.Text);
					return root;
				}
				case ID:
				{
					IToken name = (IToken)Match(input, ID, null);
					object root = adaptor.Create(name);
					Match(input, T__10, null);
					int arguments = 0;
					if (input.LA(1) != T__11)
					{
						adaptor.AddChild(root, expression());
						arguments++;
						while (input.LA(1) == T__14)
						{
							input.Consume();
							adaptor.AddChild(root, expression());
							arguments++;
						}
					}
					Match(input, T__11, null);
					RecognizedFunctions.Add(new RecognizedFunctionInfo(name.Text, arguments));
					return root;
				}
				case T__10:
				{
					input.Consume();
					object inner = expression();
					Match(input, T__11, null);
					return inner;
				}
				default:
					throw new NoViableAltException("", 0, 0, input);
			}
		}

		private object BinaryTree(object op, object left, object right)
		{
			adaptor.AddChild(op, left);
			adaptor.AddChild(op, right);
			return op;
		}
	}
}
