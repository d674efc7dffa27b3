namespace  ValteMex.Data.SubscriptionSWQL.Parser  {
using System;
using Antlr.Runtime;
using Antlr.Runtime.Misc;
using Antlr.Runtime.Tree;
using IList 		= System.Collections.IList;
using ArrayList 	= System.Collections.ArrayList;

using IDictionary	= System.Collections.IDictionary;
using Hashtable 	= System.Collections.Hashtable;

using NumberStyles = System.Globalization.NumberStyles;
using CultureInfo = System.Globalization.CultureInfo;
using ValteMex.Data.Query;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.4")]
[System.CLSCompliant(false)]
public class SWQLSubParser : Antlr.Runtime.Parser {
	protected sealed class AggregateExpressions_scope {
		public bool allowed;
		public AggregateExpressions_scope(SWQLSubParser grammar) {
		}
	}
	protected readonly ListStack<AggregateExpressions_scope> AggregateExpressions_stack = new ListStack<AggregateExpressions_scope>();
	    internal static readonly string[] tokenNames = new string[] {
		"<invalid>", "<EOR>", "<DOWN>", "<UP>", "ADDED", "AND", "AS", "AVG", "BY", 
		"CHANGED", "CHANGES", "CLOSE", "COMMA", "COUNT", "DELETED", "DIGIT", "DIGITS", 
		"DOT", "EQ", "ESCqs", "GE", "GROUP", "GT", "HAVING", "IDENT", "ID_ANY_LETTER", 
		"ID_LETTER", "ID_START_LETTER", "IN", "INCLUDE", "IS", "ISA", "IS_NOT_NULL", 
		"IS_NULL", "LE", "LIKE", "LT", "LiteralText", "MAX", "MIN", "MINUS", "NE", 
		"NOT", "NOT_IN", "NOT_LIKE", "NULL", "NUM_FLOAT", "NUM_INT", "ON", "OPEN", 
		"OR", "PREVIOUS", "QUOTED_IDENT", "QUOTED_STRING", "RETROACTIVE", "SECONDS", 
		"SOURCE", "SUBSCRIBE", "SUM", "TO", "WHEN", "WHERE", "WITHIN", "WS"
	};
	public const int EOF=-1;
	public const int ADDED=4;
	public const int AND=5;
	public const int AS=6;
	public const int AVG=7;
	public const int BY=8;
	public const int CHANGED=9;
	public const int CHANGES=10;
	public const int CLOSE=11;
	public const int COMMA=12;
	public const int COUNT=13;
	public const int DELETED=14;
	public const int DIGIT=15;
	public const int DIGITS=16;
	public const int DOT=17;
	public const int EQ=18;
	public const int ESCqs=19;
	public const int GE=20;
	public const int GROUP=21;
	public const int GT=22;
	public const int HAVING=23;
	public const int IDENT=24;
	public const int ID_ANY_LETTER=25;
	public const int ID_LETTER=26;
	public const int ID_START_LETTER=27;
	public const int IN=28;
	public const int INCLUDE=29;
	public const int IS=30;
	public const int ISA=31;
	public const int IS_NOT_NULL=32;
	public const int IS_NULL=33;
	public const int LE=34;
	public const int LIKE=35;
	public const int LT=36;
	public const int LiteralText=37;
	public const int MAX=38;
	public const int MIN=39;
	public const int MINUS=40;
	public const int NE=41;
	public const int NOT=42;
	public const int NOT_IN=43;
	public const int NOT_LIKE=44;
	public const int NULL=45;
	public const int NUM_FLOAT=46;
	public const int NUM_INT=47;
	public const int ON=48;
	public const int OPEN=49;
	public const int OR=50;
	public const int PREVIOUS=51;
	public const int QUOTED_IDENT=52;
	public const int QUOTED_STRING=53;
	public const int RETROACTIVE=54;
	public const int SECONDS=55;
	public const int SOURCE=56;
	public const int SUBSCRIBE=57;
	public const int SUM=58;
	public const int TO=59;
	public const int WHEN=60;
	public const int WHERE=61;
	public const int WITHIN=62;
	public const int WS=63;

    public SWQLSubParser(ITokenStream input)
    	: this(input, new RecognizerSharedState()) {
    }

    public SWQLSubParser(ITokenStream input, RecognizerSharedState state)
		: base(input, state) {
		ITreeAdaptor a = null;
		this.adaptor = a ?? new CommonTreeAdaptor();
    }

	private ITreeAdaptor adaptor;
	public ITreeAdaptor TreeAdaptor {
		get { return this.adaptor; }
		set { this.adaptor = value; }
	}

	public override string[] TokenNames { get { return SWQLSubParser.tokenNames; } }
	public override string GrammarFileName { get { return ".\\SWQLSub.g";} }


		public override void ReportError(Antlr.Runtime.RecognitionException ex) {
			throw new ParserException("Syntax error at " + GetErrorHeader(ex));
		} 



	// $ANTLR start "subscription"
	// .\\SWQLSub.g:32:1: subscription : ( subscribeChanges | subscribeEvents | subscribeCondition );
	[GrammarRule("subscription")]
	public AstParserRuleReturnScope<object, IToken> subscription()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken 
		EOF6=null;
		IToken 
		EOF8=null;
		IToken 
		EOF10=null;
		AstParserRuleReturnScope<object, IToken> subscribeChanges5 =null;
		AstParserRuleReturnScope<object, IToken> subscribeEvents7 =null;
		AstParserRuleReturnScope<object, IToken> subscribeCondition9 =null;

		object EOF6_tree=null;
		object EOF8_tree=null;
		object EOF10_tree=null;

		try 
    	{
			// .\\SWQLSub.g:32:13: ( subscribeChanges | subscribeEvents | subscribeCondition )
			int alt1 = 3;
			int LA1_0 = input.LA(1);
			if ((LA1_0==SUBSCRIBE))
			{
				switch ( input.LA(2) )
				{
				case CHANGES:
					{
					alt1 = 1;
					}
					break;
				case IDENT:
					{
					alt1 = 2;
					}
					break;
				case ON:
					{
					alt1 = 3;
					}
					break;
				default:
					NoViableAltException nvae_d1s1 =
						new NoViableAltException("", 1, 1, input);

					throw nvae_d1s1;
				}
			}
			else {
				NoViableAltException nvae_d1s0 =
					new NoViableAltException("", 1, 0, input);

				throw nvae_d1s0;
			}
			switch (alt1) 
			{
			case 1 :
				// .\\SWQLSub.g:32:15: subscribeChanges
				{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._subscribeChanges_in_subscription380);
				subscribeChanges5 = subscribeChanges();
				PopFollow();

				adaptor.AddChild(root_0, subscribeChanges5.Tree);
				EOF6=(IToken)Match(input,EOF,Follow._EOF_in_subscription382); 
				EOF6_tree = (object)adaptor.Create(EOF6);
				adaptor.AddChild(root_0, EOF6_tree);

				}
				break;
			case 2 :
				// .\\SWQLSub.g:33:15: subscribeEvents
				{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._subscribeEvents_in_subscription387);
				subscribeEvents7 = subscribeEvents();
				PopFollow();

				adaptor.AddChild(root_0, subscribeEvents7.Tree);
				EOF8=(IToken)Match(input,EOF,Follow._EOF_in_subscription389); 
				EOF8_tree = (object)adaptor.Create(EOF8);
				adaptor.AddChild(root_0, EOF8_tree);

				}
				break;
			case 3 :
				// .\\SWQLSub.g:34:15: subscribeCondition
				{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._subscribeCondition_in_subscription394);
				subscribeCondition9 = subscribeCondition();
				PopFollow();

				adaptor.AddChild(root_0, subscribeCondition9.Tree);
				EOF10=(IToken)Match(input,EOF,Follow._EOF_in_subscription396); 
				EOF10_tree = (object)adaptor.Create(EOF10);
				adaptor.AddChild(root_0, EOF10_tree);

				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "subscription"


	// $ANTLR start "subscribeChanges"
	// .\\SWQLSub.g:36:1: subscribeChanges : SUBSCRIBE CHANGES TO qualifiedName ( includeClause )? ( whenClause )? ( RETROACTIVE )? ( withinClause )? -> ^( SUBSCRIBE CHANGES TO qualifiedName ( includeClause )? ( whenClause )? ( RETROACTIVE )? ( withinClause )? ) ;
	[GrammarRule("subscribeChanges")]
	private AstParserRuleReturnScope<object, IToken> subscribeChanges()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken SUBSCRIBE11=null;
		IToken CHANGES12=null;
		IToken TO13=null;
		IToken RETROACTIVE17=null;
		AstParserRuleReturnScope<object, IToken> qualifiedName14 =null;
		AstParserRuleReturnScope<object, IToken> includeClause15 =null;
		AstParserRuleReturnScope<object, IToken> whenClause16 =null;
		AstParserRuleReturnScope<object, IToken> withinClause18 =null;

		RewriteRuleTokenStream stream_RETROACTIVE = new RewriteRuleTokenStream(adaptor,"token RETROACTIVE");
		RewriteRuleTokenStream stream_CHANGES = new RewriteRuleTokenStream(adaptor,"token CHANGES");
		RewriteRuleTokenStream stream_TO = new RewriteRuleTokenStream(adaptor,"token TO");
		RewriteRuleTokenStream stream_SUBSCRIBE = new RewriteRuleTokenStream(adaptor,"token SUBSCRIBE");
		RewriteRuleSubtreeStream stream_whenClause = new RewriteRuleSubtreeStream(adaptor,"rule whenClause");
		RewriteRuleSubtreeStream stream_includeClause = new RewriteRuleSubtreeStream(adaptor,"rule includeClause");
		RewriteRuleSubtreeStream stream_qualifiedName = new RewriteRuleSubtreeStream(adaptor,"rule qualifiedName");
		RewriteRuleSubtreeStream stream_withinClause = new RewriteRuleSubtreeStream(adaptor,"rule withinClause");
		try 
    	{
			// .\\SWQLSub.g:36:17: ( SUBSCRIBE CHANGES TO qualifiedName ( includeClause )? ( whenClause )? ( RETROACTIVE )? ( withinClause )? )
			// .\\SWQLSub.g:36:19: SUBSCRIBE CHANGES TO qualifiedName ( includeClause )? ( whenClause )? ( RETROACTIVE )? ( withinClause )?
			{
			SUBSCRIBE11=(IToken)Match(input,SUBSCRIBE,Follow._SUBSCRIBE_in_subscribeChanges407); 
			stream_SUBSCRIBE.Add(SUBSCRIBE11);

			CHANGES12=(IToken)Match(input,CHANGES,Follow._CHANGES_in_subscribeChanges409); 
			stream_CHANGES.Add(CHANGES12);

			TO13=(IToken)Match(input,TO,Follow._TO_in_subscribeChanges411); 
			stream_TO.Add(TO13);

			PushFollow(Follow._qualifiedName_in_subscribeChanges413);
			qualifiedName14 = qualifiedName();
			PopFollow();

			stream_qualifiedName.Add(qualifiedName14.Tree);
			// .\\SWQLSub.g:36:47: ( includeClause )?
			int alt2 = 2;
			int LA2_0 = input.LA(1);
			if ( (LA2_0 == INCLUDE) )
			{
				alt2 = 1;
			}
			switch (alt2) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: includeClause
				{
				PushFollow(Follow._includeClause_in_subscribeChanges415);
				includeClause15 = includeClause();
				PopFollow();

				stream_includeClause.Add(includeClause15.Tree);
				}
				break;

			}

			// .\\SWQLSub.g:36:62: ( whenClause )?
			int alt3 = 2;
			int LA3_0 = input.LA(1);
			if ( (LA3_0 == WHEN) )
			{
				alt3 = 1;
			}
			switch (alt3) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: whenClause
				{
				PushFollow(Follow._whenClause_in_subscribeChanges418);
				whenClause16 = whenClause();
				PopFollow();

				stream_whenClause.Add(whenClause16.Tree);
				}
				break;

			}

			// .\\SWQLSub.g:36:75: ( RETROACTIVE )?
			int alt4 = 2;
			int LA4_0 = input.LA(1);
			if ( (LA4_0 == RETROACTIVE) )
			{
				alt4 = 1;
			}
			switch (alt4) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: RETROACTIVE
				{
				RETROACTIVE17=(IToken)Match(input,RETROACTIVE,Follow._RETROACTIVE_in_subscribeChanges421);
				stream_RETROACTIVE.Add(RETROACTIVE17);

				}
				break;

			}

			// .\\SWQLSub.g:36:88: ( withinClause )?
			int alt5 = 2;
			int LA5_0 = input.LA(1);
			if ( (LA5_0 == WITHIN) )
			{
				alt5 = 1;
			}
			switch (alt5) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: withinClause
				{
				PushFollow(Follow._withinClause_in_subscribeChanges424);
				withinClause18 = withinClause();
				PopFollow();

				stream_withinClause.Add(withinClause18.Tree);
				}
				break;

			}


			// AST REWRITE
			// elements:          withinClause, includeClause, TO, whenClause, CHANGES, RETROACTIVE, qualifiedName, SUBSCRIBE
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			root_0 = (object)adaptor.Nil();
			// 36:100: -> ^( SUBSCRIBE CHANGES TO qualifiedName ( includeClause )? ( whenClause )? ( RETROACTIVE )? ( withinClause )? )
			{
				// .\\SWQLSub.g:36:103: ^( SUBSCRIBE CHANGES TO qualifiedName ( includeClause )? ( whenClause )? ( RETROACTIVE )? ( withinClause )? )
				{
				object root_1 = (object)adaptor.Nil();
				root_1 = (object)adaptor.BecomeRoot(stream_SUBSCRIBE.NextNode(), root_1);

				adaptor.AddChild(root_1, stream_CHANGES.NextNode());
				adaptor.AddChild(root_1, stream_TO.NextNode());
				adaptor.AddChild(root_1, stream_qualifiedName.NextTree());
				// .\\SWQLSub.g:36:140: ( includeClause )?
				if (stream_includeClause.HasNext)
				{
					adaptor.AddChild(root_1, stream_includeClause.NextTree());

				}
				stream_includeClause.Reset();
				// .\\SWQLSub.g:36:155: ( whenClause )?
				if (stream_whenClause.HasNext)
				{
					adaptor.AddChild(root_1, stream_whenClause.NextTree());

				}
				stream_whenClause.Reset();
				// .\\SWQLSub.g:36:168: ( RETROACTIVE )?
				if (stream_RETROACTIVE.HasNext)
				{
					adaptor.AddChild(root_1, stream_RETROACTIVE.NextNode());

				}
				stream_RETROACTIVE.Reset();
				// .\\SWQLSub.g:36:181: ( withinClause )?
				if (stream_withinClause.HasNext)
				{
					adaptor.AddChild(root_1, stream_withinClause.NextTree());

				}
				stream_withinClause.Reset();

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
			}
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "subscribeChanges"


	// $ANTLR start "includeClause"
	// .\\SWQLSub.g:41:1: includeClause : INCLUDE includeExpression ( COMMA ! includeExpression )* ;
	[GrammarRule("includeClause")]
	private AstParserRuleReturnScope<object, IToken> includeClause()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken INCLUDE19=null;
		IToken COMMA21=null;
		AstParserRuleReturnScope<object, IToken> includeExpression20 =null;
		AstParserRuleReturnScope<object, IToken> includeExpression22 =null;

		object INCLUDE19_tree=null;

		try 
    	{
			// .\\SWQLSub.g:41:13: ( INCLUDE includeExpression ( COMMA ! includeExpression )* )
			// .\\SWQLSub.g:41:15: INCLUDE includeExpression ( COMMA ! includeExpression )*
			{
			root_0 = (object)adaptor.Nil();

			INCLUDE19=(IToken)Match(input,INCLUDE,Follow._INCLUDE_in_includeClause462); 
			INCLUDE19_tree = (object)adaptor.Create(INCLUDE19);
			adaptor.AddChild(root_0, INCLUDE19_tree);

			PushFollow(Follow._includeExpression_in_includeClause464);
			includeExpression20 = includeExpression();
			PopFollow();

			adaptor.AddChild(root_0, includeExpression20.Tree);
			// .\\SWQLSub.g:42:8: ( COMMA ! includeExpression )*
			do 
			{
				int alt6 = 2;
				int LA6_0 = input.LA(1);
				if ( (LA6_0 == COMMA) )
				{
					alt6 = 1;
				}

				if (alt6 != 1)
				{
					break;
				}

				// .\\SWQLSub.g:43:12: COMMA ! includeExpression
				COMMA21=(IToken)Match(input,COMMA,Follow._COMMA_in_includeClause468); 
				PushFollow(Follow._includeExpression_in_includeClause471);
				includeExpression22 = includeExpression();
				PopFollow();

				adaptor.AddChild(root_0, includeExpression22.Tree);
			} while (true);


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "includeClause"


	// $ANTLR start "includeExpression"
	// .\\SWQLSub.g:46:1: includeExpression : expression ( AS ^ identifier )? ;
	[GrammarRule("includeExpression")]
	private AstParserRuleReturnScope<object, IToken> includeExpression()
	{
		AggregateExpressions_stack.Push(new AggregateExpressions_scope(this));
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken AS24=null;
		AstParserRuleReturnScope<object, IToken> expression23 =null;
		AstParserRuleReturnScope<object, IToken> identifier25 =null;

		object AS24_tree=null;

		 AggregateExpressions_stack.Peek().allowed = true; 
		try 
    	{
			// .\\SWQLSub.g:46:29: ( expression ( AS ^ identifier )? )
			// .\\SWQLSub.g:46:31: expression ( AS ^ identifier )?
			{
			root_0 = (object)adaptor.Nil();

			PushFollow(Follow._expression_in_includeExpression497);
			expression23 = expression(false, false);
			PopFollow();

			adaptor.AddChild(root_0, expression23.Tree);
			// .\\SWQLSub.g:46:42: ( AS ^ identifier )?
			int alt7 = 2;
			int LA7_0 = input.LA(1);
			if ( (LA7_0 == AS) )
			{
				alt7 = 1;
			}
			switch (alt7) 
			{
			case 1 :
				// .\\SWQLSub.g:46:44: AS ^ identifier
				{
				AS24=(IToken)Match(input,AS,Follow._AS_in_includeExpression502); 
				AS24_tree = (object)adaptor.Create(AS24);
				root_0 = (object)adaptor.BecomeRoot(AS24_tree, root_0);

				PushFollow(Follow._identifier_in_includeExpression505);
				identifier25 = identifier();
				PopFollow();

				adaptor.AddChild(root_0, identifier25.Tree);

				}
				break;

			}


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
			AggregateExpressions_stack.Pop();
		}
		return retval;
	}
	// $ANTLR end "includeExpression"


	// $ANTLR start "whenClause"
	// .\\SWQLSub.g:49:1: whenClause : WHEN expression -> ^( WHEN expression ) ;
	[GrammarRule("whenClause")]
	private AstParserRuleReturnScope<object, IToken> whenClause()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken WHEN26=null;
		AstParserRuleReturnScope<object, IToken> expression27 =null;

		RewriteRuleTokenStream stream_WHEN = new RewriteRuleTokenStream(adaptor,"token WHEN");
		RewriteRuleSubtreeStream stream_expression = new RewriteRuleSubtreeStream(adaptor,"rule expression");
		try 
    	{
			// .\\SWQLSub.g:49:11: ( WHEN expression )
			// .\\SWQLSub.g:49:13: WHEN expression
			{
			WHEN26=(IToken)Match(input,WHEN,Follow._WHEN_in_whenClause519); 
			stream_WHEN.Add(WHEN26);

			PushFollow(Follow._expression_in_whenClause521);
			expression27 = expression(true, true);
			PopFollow();

			stream_expression.Add(expression27.Tree);


			// AST REWRITE
			// elements:          expression, WHEN
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			root_0 = (object)adaptor.Nil();
			// -> ^( WHEN expression )
			{
				object root_1 = (object)adaptor.Nil();
				root_1 = (object)adaptor.BecomeRoot(stream_WHEN.NextNode(), root_1);

				adaptor.AddChild(root_1, stream_expression.NextTree());

				adaptor.AddChild(root_0, root_1);
			}

			retval.Tree = root_0;
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
			}
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "whenClause"


	// $ANTLR start "withinClause"
	// .\\SWQLSub.g:51:1: withinClause : WITHIN ( NUM_INT SECONDS | QUOTED_STRING ) ;
	[GrammarRule("withinClause")]
	private AstParserRuleReturnScope<object, IToken> withinClause()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken WITHIN28=null;
		IToken NUM_INT29=null;
		IToken SECONDS30=null;
		IToken QUOTED_STRING31=null;

		object WITHIN28_tree=null;
		object NUM_INT29_tree=null;
		object SECONDS30_tree=null;
		object QUOTED_STRING31_tree=null;

		try 
    	{
			// .\\SWQLSub.g:51:13: ( WITHIN ( NUM_INT SECONDS | QUOTED_STRING ) )
			// .\\SWQLSub.g:51:15: WITHIN ( NUM_INT SECONDS | QUOTED_STRING )
			{
			root_0 = (object)adaptor.Nil();

			WITHIN28=(IToken)Match(input,WITHIN,Follow._WITHIN_in_withinClause541); 
			WITHIN28_tree = (object)adaptor.Create(WITHIN28);
			adaptor.AddChild(root_0, WITHIN28_tree);

			// .\\SWQLSub.g:51:22: ( NUM_INT SECONDS | QUOTED_STRING )
			int alt8 = 2;
			int LA8_0 = input.LA(1);
			if ( (LA8_0 == NUM_INT) )
			{
				alt8 = 1;
			}
			else if ( (LA8_0 == QUOTED_STRING) )
			{
				alt8 = 2;
			}
			else {
				NoViableAltException nvae_d8s0 =
					new NoViableAltException("", 8, 0, input);

				throw nvae_d8s0;
			}
			switch (alt8) 
			{
			case 1 :
				// .\\SWQLSub.g:52:12: NUM_INT SECONDS
				{
				NUM_INT29=(IToken)Match(input,NUM_INT,Follow._NUM_INT_in_withinClause545); 
				NUM_INT29_tree = (object)adaptor.Create(NUM_INT29);
				adaptor.AddChild(root_0, NUM_INT29_tree);

				SECONDS30=(IToken)Match(input,SECONDS,Follow._SECONDS_in_withinClause547); 
				SECONDS30_tree = (object)adaptor.Create(SECONDS30);
				adaptor.AddChild(root_0, SECONDS30_tree);

				}
				break;
			case 2 :
				// .\\SWQLSub.g:53:13: QUOTED_STRING
				{
				QUOTED_STRING31=(IToken)Match(input,QUOTED_STRING,Follow._QUOTED_STRING_in_withinClause551); 
				QUOTED_STRING31_tree = (object)adaptor.Create(QUOTED_STRING31);
				adaptor.AddChild(root_0, QUOTED_STRING31_tree);

				}
				break;

			}


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "withinClause"


	// $ANTLR start "subscribeEvents"
	// .\\SWQLSub.g:56:1: subscribeEvents : SUBSCRIBE qualifiedName ( includeClause )? ( whereClause )? ;
	[GrammarRule("subscribeEvents")]
	private AstParserRuleReturnScope<object, IToken> subscribeEvents()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken SUBSCRIBE32=null;
		AstParserRuleReturnScope<object, IToken> qualifiedName33 =null;
		AstParserRuleReturnScope<object, IToken> includeClause34 =null;
		AstParserRuleReturnScope<object, IToken> whereClause35 =null;

		object SUBSCRIBE32_tree=null;

		try 
    	{
			// .\\SWQLSub.g:56:16: ( SUBSCRIBE qualifiedName ( includeClause )? ( whereClause )? )
			// .\\SWQLSub.g:56:18: SUBSCRIBE qualifiedName ( includeClause )? ( whereClause )?
			{
			root_0 = (object)adaptor.Nil();

			SUBSCRIBE32=(IToken)Match(input,SUBSCRIBE,Follow._SUBSCRIBE_in_subscribeEvents564); 
			SUBSCRIBE32_tree = (object)adaptor.Create(SUBSCRIBE32);
			adaptor.AddChild(root_0, SUBSCRIBE32_tree);

			PushFollow(Follow._qualifiedName_in_subscribeEvents566);
			qualifiedName33 = qualifiedName();
			PopFollow();

			adaptor.AddChild(root_0, qualifiedName33.Tree);
			// .\\SWQLSub.g:56:44: ( includeClause )?
			int alt9 = 2;
			int LA9_0 = input.LA(1);
			if ( (LA9_0 == INCLUDE) )
			{
				alt9 = 1;
			}
			switch (alt9) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: includeClause
				{
				PushFollow(Follow._includeClause_in_subscribeEvents568);
				includeClause34 = includeClause();
				PopFollow();

				adaptor.AddChild(root_0, includeClause34.Tree);
				}
				break;

			}

			// .\\SWQLSub.g:56:59: ( whereClause )?
			int alt10 = 2;
			int LA10_0 = input.LA(1);
			if ( ((LA10_0 >= WHEN && LA10_0 <= WHERE)) )
			{
				alt10 = 1;
			}
			switch (alt10) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: whereClause
				{
				PushFollow(Follow._whereClause_in_subscribeEvents571);
				whereClause35 = whereClause();
				PopFollow();

				adaptor.AddChild(root_0, whereClause35.Tree);
				}
				break;

			}


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "subscribeEvents"


	// $ANTLR start "subscribeCondition"
	// .\\SWQLSub.g:60:1: subscribeCondition : SUBSCRIBE conditionClause ( includeClause )? ;
	[GrammarRule("subscribeCondition")]
	private AstParserRuleReturnScope<object, IToken> subscribeCondition()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken SUBSCRIBE36=null;
		AstParserRuleReturnScope<object, IToken> conditionClause37 =null;
		AstParserRuleReturnScope<object, IToken> includeClause38 =null;

		object SUBSCRIBE36_tree=null;

		try 
    	{
			// .\\SWQLSub.g:60:20: ( SUBSCRIBE conditionClause ( includeClause )? )
			// .\\SWQLSub.g:60:22: SUBSCRIBE conditionClause ( includeClause )?
			{
			root_0 = (object)adaptor.Nil();

			SUBSCRIBE36=(IToken)Match(input,SUBSCRIBE,Follow._SUBSCRIBE_in_subscribeCondition583); 
			SUBSCRIBE36_tree = (object)adaptor.Create(SUBSCRIBE36);
			adaptor.AddChild(root_0, SUBSCRIBE36_tree);

			PushFollow(Follow._conditionClause_in_subscribeCondition585);
			conditionClause37 = conditionClause();
			PopFollow();

			adaptor.AddChild(root_0, conditionClause37.Tree);
			// .\\SWQLSub.g:60:51: ( includeClause )?
			int alt11 = 2;
			int LA11_0 = input.LA(1);
			if ( (LA11_0 == INCLUDE) )
			{
				alt11 = 1;
			}
			switch (alt11) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: includeClause
				{
				PushFollow(Follow._includeClause_in_subscribeCondition587);
				includeClause38 = includeClause();
				PopFollow();

				adaptor.AddChild(root_0, includeClause38.Tree);
				}
				break;

			}


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "subscribeCondition"


	// $ANTLR start "conditionClause"
	// .\\SWQLSub.g:62:1: conditionClause : ON ^ sources ( whereClause )? ( groupByClause )? ( havingClause )? ;
	[GrammarRule("conditionClause")]
	private AstParserRuleReturnScope<object, IToken> conditionClause()
	{
		AggregateExpressions_stack.Push(new AggregateExpressions_scope(this));
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken ON39=null;
		AstParserRuleReturnScope<object, IToken> sources40 =null;
		AstParserRuleReturnScope<object, IToken> whereClause41 =null;
		AstParserRuleReturnScope<object, IToken> groupByClause42 =null;
		AstParserRuleReturnScope<object, IToken> havingClause43 =null;

		object ON39_tree=null;

		 AggregateExpressions_stack.Peek().allowed = false; 
		try 
    	{
			// .\\SWQLSub.g:62:16: ( ON ^ sources ( whereClause )? ( groupByClause )? ( havingClause )? )
			// .\\SWQLSub.g:62:18: ON ^ sources ( whereClause )? ( groupByClause )? ( havingClause )?
			{
			root_0 = (object)adaptor.Nil();

			ON39=(IToken)Match(input,ON,Follow._ON_in_conditionClause611); 
			ON39_tree = (object)adaptor.Create(ON39);
			root_0 = (object)adaptor.BecomeRoot(ON39_tree, root_0);

			PushFollow(Follow._sources_in_conditionClause614);
			sources40 = sources();
			PopFollow();

			adaptor.AddChild(root_0, sources40.Tree);
			// .\\SWQLSub.g:62:32: ( whereClause )?
			int alt12 = 2;
			int LA12_0 = input.LA(1);
			if ( ((LA12_0 >= WHEN && LA12_0 <= WHERE)) )
			{
				alt12 = 1;
			}
			switch (alt12) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: whereClause
				{
				PushFollow(Follow._whereClause_in_conditionClause616);
				whereClause41 = whereClause();
				PopFollow();

				adaptor.AddChild(root_0, whereClause41.Tree);
				}
				break;

			}

			// .\\SWQLSub.g:62:45: ( groupByClause )?
			int alt13 = 2;
			int LA13_0 = input.LA(1);
			if ( (LA13_0 == GROUP) )
			{
				alt13 = 1;
			}
			switch (alt13) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: groupByClause
				{
				PushFollow(Follow._groupByClause_in_conditionClause619);
				groupByClause42 = groupByClause();
				PopFollow();

				adaptor.AddChild(root_0, groupByClause42.Tree);
				}
				break;

			}

			// .\\SWQLSub.g:62:60: ( havingClause )?
			int alt14 = 2;
			int LA14_0 = input.LA(1);
			if ( (LA14_0 == HAVING) )
			{
				alt14 = 1;
			}
			switch (alt14) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: havingClause
				{
				PushFollow(Follow._havingClause_in_conditionClause622);
				havingClause43 = havingClause();
				PopFollow();

				adaptor.AddChild(root_0, havingClause43.Tree);
				}
				break;

			}


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
			AggregateExpressions_stack.Pop();
		}
		return retval;
	}
	// $ANTLR end "conditionClause"


	// $ANTLR start "sources"
	// .\\SWQLSub.g:65:1: sources : source ( COMMA ! source )* ;
	[GrammarRule("sources")]
	private AstParserRuleReturnScope<object, IToken> sources()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken COMMA45=null;
		AstParserRuleReturnScope<object, IToken> source44 =null;
		AstParserRuleReturnScope<object, IToken> source46 =null;

		try 
    	{
			// .\\SWQLSub.g:65:8: ( source ( COMMA ! source )* )
			// .\\SWQLSub.g:65:10: source ( COMMA ! source )*
			{
			root_0 = (object)adaptor.Nil();

			PushFollow(Follow._source_in_sources634);
			source44 = source();
			PopFollow();

			adaptor.AddChild(root_0, source44.Tree);
			// .\\SWQLSub.g:66:8: ( COMMA ! source )*
			do 
			{
				int alt15 = 2;
				int LA15_0 = input.LA(1);
				if ( (LA15_0 == COMMA) )
				{
					alt15 = 1;
				}

				if (alt15 != 1)
				{
					break;
				}

				// .\\SWQLSub.g:66:10: COMMA ! source
				COMMA45=(IToken)Match(input,COMMA,Follow._COMMA_in_sources638); 
				PushFollow(Follow._source_in_sources641);
				source46 = source();
				PopFollow();

				adaptor.AddChild(root_0, source46.Tree);
			} while (true);


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "sources"


	// $ANTLR start "source"
	// .\\SWQLSub.g:69:1: source : sourceInput ( ( AS )? identifier )? ( withinClause )? ( ON expression )? -> ^( SOURCE sourceInput ( identifier )? ( withinClause )? ( ON expression )? ) ;
	[GrammarRule("source")]
	private AstParserRuleReturnScope<object, IToken> source()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken AS48=null;
		IToken ON52=null;
		AstParserRuleReturnScope<object, IToken> sourceInput47 =null;
		AstParserRuleReturnScope<object, IToken> identifier49 =null;
		AstParserRuleReturnScope<object, IToken> withinClause50 =null;
		SWQLSubParser.expression_return expression51 =null;

		RewriteRuleTokenStream stream_AS = new RewriteRuleTokenStream(adaptor,"token AS");
		RewriteRuleTokenStream stream_ON = new RewriteRuleTokenStream(adaptor,"token ON");
		RewriteRuleSubtreeStream stream_identifier = new RewriteRuleSubtreeStream(adaptor,"rule identifier");
		RewriteRuleSubtreeStream stream_expression = new RewriteRuleSubtreeStream(adaptor,"rule expression");
		RewriteRuleSubtreeStream stream_sourceInput = new RewriteRuleSubtreeStream(adaptor,"rule sourceInput");
		RewriteRuleSubtreeStream stream_withinClause = new RewriteRuleSubtreeStream(adaptor,"rule withinClause");
		try 
    	{
			// .\\SWQLSub.g:69:8: ( sourceInput ( ( AS )? identifier )? ( withinClause )? ( ON expression )? -> ^( SOURCE sourceInput ( identifier )? ( withinClause )? ( ON expression )? ) )
			// .\\SWQLSub.g:69:10: sourceInput ( ( AS )? identifier )? ( withinClause )? ( ON expression )?
			{
			PushFollow(Follow._sourceInput_in_source655);
			sourceInput47 = sourceInput();
			PopFollow();

			stream_sourceInput.Add(sourceInput47.Tree);
			// .\\SWQLSub.g:69:22: ( ( AS )? identifier )?
			int alt16 = 2;
			int LA16_0 = input.LA(1);
			if ( (LA16_0 == AS || LA16_0 == IDENT) )
			{
				alt16 = 1;
			}
			switch (alt16) 
			{
			case 1 :
				// .\\SWQLSub.g:69:23: ( AS )? identifier
				{
				// .\\SWQLSub.g:69:24: ( AS )?
				int alt17 = 2;
				int LA17_0 = input.LA(1);
				if ( (LA17_0 == AS) )
				{
					alt17 = 1;
				}
				switch (alt17) 
				{
				case 1 :
					// .\\SWQLSub.g:69:24: AS
					{
					AS48=(IToken)Match(input,AS,Follow._AS_in_source658);
					stream_AS.Add(AS48);

					}
					break;

				}

				PushFollow(Follow._identifier_in_source661);
				identifier49 = identifier();
				PopFollow();

				stream_identifier.Add(identifier49.Tree);
				}
				break;

			}

			// .\\SWQLSub.g:69:42: ( withinClause )?
			int alt18 = 2;
			int LA18_0 = input.LA(1);
			if ( (LA18_0 == WITHIN) )
			{
				alt18 = 1;
			}
			switch (alt18) 
			{
			case 1 :
				// .\\SWQLSub.g:0:0: withinClause
				{
				PushFollow(Follow._withinClause_in_source665);
				withinClause50 = withinClause();
				PopFollow();

				stream_withinClause.Add(withinClause50.Tree);
				}
				break;

			}

			// .\\SWQLSub.g:69:56: ( ON expression )?
			int alt19 = 2;
			int LA19_0 = input.LA(1);
			if ( (LA19_0 == ON) )
			{
				alt19 = 1;
			}
			switch (alt19) 
			{
			case 1 :
				// .\\SWQLSub.g:69:57: ON expression
				{
				ON52=(IToken)Match(input,ON,Follow._ON_in_source669);
				stream_ON.Add(ON52);

				PushFollow(Follow._expression_in_source671);
				expression51 = expression(false, true);
				PopFollow();

				stream_expression.Add(expression51.Tree);
				}
				break;

			}


			// AST REWRITE
			// elements:          expression, identifier, ON, sourceInput, withinClause
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			root_0 = (object)adaptor.Nil();
			// 69:74: -> ^( SOURCE sourceInput ( identifier )? ( withinClause )? ( ON expression )? )
			{
				// .\\SWQLSub.g:69:77: ^( SOURCE sourceInput ( identifier )? ( withinClause )? ( ON expression )? )
				{
				object root_1 = (object)adaptor.Nil();
				root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(SOURCE, "SOURCE"), root_1);

				adaptor.AddChild(root_1, stream_sourceInput.NextTree());
				// .\\SWQLSub.g:69:97: ( identifier )?
				if (stream_identifier.HasNext)
				{
					adaptor.AddChild(root_1, stream_identifier.NextTree());

				}
				stream_identifier.Reset();
				// .\\SWQLSub.g:69:109: ( withinClause )?
				if (stream_withinClause.HasNext)
				{
					adaptor.AddChild(root_1, stream_withinClause.NextTree());

				}
				stream_withinClause.Reset();
				// .\\SWQLSub.g:69:122: ( ON expression )?
				if (stream_expression.HasNext || stream_ON.HasNext)
				{
					adaptor.AddChild(root_1, stream_ON.NextNode());
					adaptor.AddChild(root_1, stream_expression.NextTree());

				}
				stream_expression.Reset();
				stream_ON.Reset();

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
			}
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "source"


	// $ANTLR start "sourceInput"
	// .\\SWQLSub.g:72:1: sourceInput : ( qualifiedName | OPEN ! QUOTED_STRING COMMA ! qualifiedName CLOSE !);
	[GrammarRule("sourceInput")]
	private AstParserRuleReturnScope<object, IToken> sourceInput()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken OPEN54=null;
		IToken QUOTED_STRING55=null;
		IToken COMMA56=null;
		IToken CLOSE58=null;
		AstParserRuleReturnScope<object, IToken> qualifiedName53 =null;
		AstParserRuleReturnScope<object, IToken> qualifiedName57 =null;

		object QUOTED_STRING55_tree=null;

		try 
    	{
			// .\\SWQLSub.g:72:12: ( qualifiedName | OPEN ! QUOTED_STRING COMMA ! qualifiedName CLOSE !)
			int alt20 = 2;
			int LA20_0 = input.LA(1);
			if ( (LA20_0 == IDENT) )
			{
				alt20 = 1;
			}
			else if ( (LA20_0 == OPEN) )
			{
				alt20 = 2;
			}
			else {
				NoViableAltException nvae_d20s0 =
					new NoViableAltException("", 20, 0, input);

				throw nvae_d20s0;
			}
			switch (alt20) 
			{
			case 1 :
				// .\\SWQLSub.g:73:10: qualifiedName
				{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._qualifiedName_in_sourceInput708);
				qualifiedName53 = qualifiedName();
				PopFollow();

				adaptor.AddChild(root_0, qualifiedName53.Tree);

				}
				break;
			case 2 :
				// .\\SWQLSub.g:74:13: OPEN ! QUOTED_STRING COMMA ! qualifiedName CLOSE !
				{
				root_0 = (object)adaptor.Nil();

				OPEN54=(IToken)Match(input,OPEN,Follow._OPEN_in_sourceInput713); 
				QUOTED_STRING55=(IToken)Match(input,QUOTED_STRING,Follow._QUOTED_STRING_in_sourceInput716); 
				QUOTED_STRING55_tree = (object)adaptor.Create(QUOTED_STRING55);
				adaptor.AddChild(root_0, QUOTED_STRING55_tree);

				COMMA56=(IToken)Match(input,COMMA,Follow._COMMA_in_sourceInput718); 
				PushFollow(Follow._qualifiedName_in_sourceInput721);
				qualifiedName57 = qualifiedName();
				PopFollow();

				adaptor.AddChild(root_0, qualifiedName57.Tree);
				CLOSE58=(IToken)Match(input,CLOSE,Follow._CLOSE_in_sourceInput723); 
				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "sourceInput"


	// $ANTLR start "whereClause"
	// .\\SWQLSub.g:78:1: whereClause : whereOrWhen ^ expression ;
	[GrammarRule("whereClause")]
	private AstParserRuleReturnScope<object, IToken> whereClause()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> whereOrWhen59 =null;
		AstParserRuleReturnScope<object, IToken> expression60 =null;


		try 
    	{
			// .\\SWQLSub.g:78:12: ( whereOrWhen ^ expression )
			// .\\SWQLSub.g:78:14: whereOrWhen ^ expression
			{
			root_0 = (object)adaptor.Nil();

			PushFollow(Follow._whereOrWhen_in_whereClause735);
			whereOrWhen59 = whereOrWhen();
			PopFollow();

			root_0 = (object)adaptor.BecomeRoot(whereOrWhen59.Tree, root_0);
			PushFollow(Follow._expression_in_whereClause738);
			expression60 = expression(true, true);
			PopFollow();

			adaptor.AddChild(root_0, expression60.Tree);

			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "whereClause"


	// $ANTLR start "whereOrWhen"
	// .\\SWQLSub.g:80:1: whereOrWhen : ( WHERE | WHEN -> WHERE );
	[GrammarRule("whereOrWhen")]
	private AstParserRuleReturnScope<object, IToken> whereOrWhen()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken WHERE61=null;
		IToken WHEN62=null;

		object WHERE61_tree=null;
		RewriteRuleTokenStream stream_WHEN = new RewriteRuleTokenStream(adaptor,"token WHEN");
		try 
    	{
			// .\\SWQLSub.g:80:12: ( WHERE | WHEN -> WHERE )
			int alt21 = 2;
			int LA21_0 = input.LA(1);
			if ( (LA21_0 == WHERE) )
			{
				alt21 = 1;
			}
			else if ( (LA21_0 == WHEN) )
			{
				alt21 = 2;
			}
			else {
				NoViableAltException nvae_d21s0 =
					new NoViableAltException("", 21, 0, input);

				throw nvae_d21s0;
			}
			switch (alt21) 
			{
			case 1 :
				// .\\SWQLSub.g:81:10: WHERE
				{
				root_0 = (object)adaptor.Nil();

				WHERE61=(IToken)Match(input,WHERE,Follow._WHERE_in_whereOrWhen750); 
				WHERE61_tree = (object)adaptor.Create(WHERE61);
				adaptor.AddChild(root_0, WHERE61_tree);

				}
				break;
			case 2 :
				// .\\SWQLSub.g:82:13: WHEN
				{
				WHEN62=(IToken)Match(input,WHEN,Follow._WHEN_in_whereOrWhen754); 
				stream_WHEN.Add(WHEN62);



				// AST REWRITE
				// elements:          
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 82:18: -> WHERE
				{
					adaptor.AddChild(root_0, (object)adaptor.Create(WHERE, "WHERE"));

				}

				retval.Tree = root_0;
				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "whereOrWhen"


	// $ANTLR start "groupByClause"
	// .\\SWQLSub.g:85:1: groupByClause : GROUP BY qualifiedName ( COMMA ! qualifiedName )* ;
	[GrammarRule("groupByClause")]
	private AstParserRuleReturnScope<object, IToken> groupByClause()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken GROUP63=null;
		IToken BY64=null;
		IToken COMMA66=null;
		AstParserRuleReturnScope<object, IToken> qualifiedName65 =null;
		AstParserRuleReturnScope<object, IToken> qualifiedName67 =null;

		object GROUP63_tree=null;
		object BY64_tree=null;

		try 
    	{
			// .\\SWQLSub.g:85:14: ( GROUP BY qualifiedName ( COMMA ! qualifiedName )* )
			// .\\SWQLSub.g:85:16: GROUP BY qualifiedName ( COMMA ! qualifiedName )*
			{
			root_0 = (object)adaptor.Nil();

			GROUP63=(IToken)Match(input,GROUP,Follow._GROUP_in_groupByClause769); 
			GROUP63_tree = (object)adaptor.Create(GROUP63);
			adaptor.AddChild(root_0, GROUP63_tree);

			BY64=(IToken)Match(input,BY,Follow._BY_in_groupByClause771); 
			BY64_tree = (object)adaptor.Create(BY64);
			adaptor.AddChild(root_0, BY64_tree);

			PushFollow(Follow._qualifiedName_in_groupByClause773);
			qualifiedName65 = qualifiedName();
			PopFollow();

			adaptor.AddChild(root_0, qualifiedName65.Tree);
			// .\\SWQLSub.g:85:41: ( COMMA ! qualifiedName )*
			do 
			{
				int alt22 = 2;
				int LA22_0 = input.LA(1);
				if ( (LA22_0 == COMMA) )
				{
					alt22 = 1;
				}

				if (alt22 != 1)
				{
					break;
				}

				// .\\SWQLSub.g:85:42: COMMA ! qualifiedName
				COMMA66=(IToken)Match(input,COMMA,Follow._COMMA_in_groupByClause777); 
				PushFollow(Follow._qualifiedName_in_groupByClause780);
				qualifiedName67 = qualifiedName();
				PopFollow();

				adaptor.AddChild(root_0, qualifiedName67.Tree);
			} while (true);


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "groupByClause"


	// $ANTLR start "havingClause"
	// .\\SWQLSub.g:88:1: havingClause : HAVING expression ;
	[GrammarRule("havingClause")]
	private AstParserRuleReturnScope<object, IToken> havingClause()
	{
		AggregateExpressions_stack.Push(new AggregateExpressions_scope(this));
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken HAVING68=null;
		AstParserRuleReturnScope<object, IToken> expression69 =null;

		object HAVING68_tree=null;

		 AggregateExpressions_stack.Peek().allowed = true; 
		try 
    	{
			// .\\SWQLSub.g:88:32: ( HAVING expression )
			// .\\SWQLSub.g:88:34: HAVING expression
			{
			root_0 = (object)adaptor.Nil();

			HAVING68=(IToken)Match(input,HAVING,Follow._HAVING_in_havingClause806); 
			HAVING68_tree = (object)adaptor.Create(HAVING68);
			adaptor.AddChild(root_0, HAVING68_tree);

			PushFollow(Follow._expression_in_havingClause808);
			expression69 = expression(true, true);
			PopFollow();

			adaptor.AddChild(root_0, expression69.Tree);

			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
			AggregateExpressions_stack.Pop();
		}
		return retval;
	}
	// $ANTLR end "havingClause"

	private enum ExprKind {
		QualifiedName,
		Value,
		Logical
	}


    private sealed class expression_return : AstParserRuleReturnScope<object, IToken> {
    	public SWQLSubParser.ExprKind exprKind;
    	public expression_return(SWQLSubParser grammar) {
    	}
    };

	// $ANTLR start "expression"
	// .\\SWQLSub.g:92:1: expression[bool acceptEvent, bool acceptLogical] returns [ExprKind exprKind] : logicalOrExpression[acceptEvent, acceptLogical] ;
	[GrammarRule("expression")]
	private SWQLSubParser.expression_return expression(bool acceptEvent, bool acceptLogical)
	{
		SWQLSubParser.expression_return retval = new SWQLSubParser.expression_return(this);
		retval.Start = input.LT(1);

		object root_0 = null;

		SWQLSubParser.logicalOrExpression_return logicalOrExpression70 =null;


		try 
    	{
			// .\\SWQLSub.g:93:3: ( logicalOrExpression[acceptEvent, acceptLogical] )
			// .\\SWQLSub.g:93:6: logicalOrExpression[acceptEvent, acceptLogical]
			{
			root_0 = (object)adaptor.Nil();

			PushFollow(Follow._logicalOrExpression_in_expression828);
			logicalOrExpression70 = logicalOrExpression(acceptEvent, acceptLogical);
			PopFollow();

			adaptor.AddChild(root_0, logicalOrExpression70.Tree);
			 retval.exprKind = logicalOrExpression70 != null ? logicalOrExpression70.exprKind : default(ExprKind); 
			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "expression"


    private sealed class logicalOrExpression_return : AstParserRuleReturnScope<object, IToken> {
    	public SWQLSubParser.ExprKind exprKind;
    	public logicalOrExpression_return(SWQLSubParser grammar) {
    	}
    };

	// $ANTLR start "logicalOrExpression"
	// .\\SWQLSub.g:96:1: logicalOrExpression[bool acceptEvent, bool acceptLogical] returns [ExprKind exprKind] : logicalAndExpression[acceptEvent, acceptLogical] ( {...}? OR ^ logicalAndExpression[acceptEvent, acceptLogical] )* ;
	[GrammarRule("logicalOrExpression")]
	private SWQLSubParser.logicalOrExpression_return logicalOrExpression(bool acceptEvent, bool acceptLogical)
	{
		SWQLSubParser.logicalOrExpression_return retval = new SWQLSubParser.logicalOrExpression_return(this);
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken OR72=null;
		SWQLSubParser.logicalAndExpression_return logicalAndExpression71 =null;
		SWQLSubParser.logicalAndExpression_return logicalAndExpression73 =null;

		object OR72_tree=null;

		try 
    	{
			// .\\SWQLSub.g:97:3: ( logicalAndExpression[acceptEvent, acceptLogical] ( {...}? OR ^ logicalAndExpression[acceptEvent, acceptLogical] )* )
			// .\\SWQLSub.g:97:5: logicalAndExpression[acceptEvent, acceptLogical] ( {...}? OR ^ logicalAndExpression[acceptEvent, acceptLogical] )*
			{
			root_0 = (object)adaptor.Nil();

			PushFollow(Follow._logicalAndExpression_in_logicalOrExpression852);
			logicalAndExpression71 = logicalAndExpression(acceptEvent, acceptLogical);
			PopFollow();

			adaptor.AddChild(root_0, logicalAndExpression71.Tree);
			 retval.exprKind = logicalAndExpression71 != null ? logicalAndExpression71.exprKind : default(ExprKind); 
			// .\\SWQLSub.g:98:7: ( {...}? OR ^ logicalAndExpression[acceptEvent, acceptLogical] )*
			do 
			{
				int alt23 = 2;
				int LA23_0 = input.LA(1);
				if ( (LA23_0 == OR) && ((acceptEvent || acceptLogical) && (retval.exprKind == ExprKind.Logical)) )
				{
					alt23 = 1;
				}

				if (alt23 != 1)
				{
					break;
				}

				// .\\SWQLSub.g:98:9: {...}? OR ^ logicalAndExpression[acceptEvent, acceptLogical]
				if ( !((acceptEvent || acceptLogical) && (retval.exprKind == ExprKind.Logical)) )
				{
					throw new FailedPredicateException(input, "logicalOrExpression", " ($acceptEvent || $acceptLogical) && $exprKind == ExprKind.Logical ");
				}
				OR72=(IToken)Match(input,OR,Follow._OR_in_logicalOrExpression868); 
				OR72_tree = (object)adaptor.Create(OR72);
				root_0 = (object)adaptor.BecomeRoot(OR72_tree, root_0);

				PushFollow(Follow._logicalAndExpression_in_logicalOrExpression871);
				logicalAndExpression73 = logicalAndExpression(acceptEvent, acceptLogical);
				PopFollow();

				adaptor.AddChild(root_0, logicalAndExpression73.Tree);
				retval.exprKind = ExprKind.Logical; 
			} while (true);


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "logicalOrExpression"


    private sealed class logicalAndExpression_return : AstParserRuleReturnScope<object, IToken> {
    	public SWQLSubParser.ExprKind exprKind;
    	public logicalAndExpression_return(SWQLSubParser grammar) {
    	}
    };

	// $ANTLR start "logicalAndExpression"
	// .\\SWQLSub.g:102:1: logicalAndExpression[bool acceptEvent, bool acceptLogical] returns [ExprKind exprKind] : negatedExpression[acceptEvent, acceptLogical] ( {...}? AND ^ negatedExpression[acceptEvent, acceptLogical] )* ;
	[GrammarRule("logicalAndExpression")]
	private SWQLSubParser.logicalAndExpression_return logicalAndExpression(bool acceptEvent, bool acceptLogical)
	{
		SWQLSubParser.logicalAndExpression_return retval = new SWQLSubParser.logicalAndExpression_return(this);
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken AND75=null;
		SWQLSubParser.negatedExpression_return negatedExpression74 =null;
		SWQLSubParser.negatedExpression_return negatedExpression76 =null;

		object AND75_tree=null;

		try 
    	{
			// .\\SWQLSub.g:103:3: ( negatedExpression[acceptEvent, acceptLogical] ( {...}? AND ^ negatedExpression[acceptEvent, acceptLogical] )* )
			// .\\SWQLSub.g:103:6: negatedExpression[acceptEvent, acceptLogical] ( {...}? AND ^ negatedExpression[acceptEvent, acceptLogical] )*
			{
			root_0 = (object)adaptor.Nil();

			PushFollow(Follow._negatedExpression_in_logicalAndExpression897);
			negatedExpression74 = negatedExpression(acceptEvent, acceptLogical);
			PopFollow();

			adaptor.AddChild(root_0, negatedExpression74.Tree);
			 retval.exprKind = negatedExpression74 != null ? negatedExpression74.exprKind : default(ExprKind); 
			// .\\SWQLSub.g:104:7: ( {...}? AND ^ negatedExpression[acceptEvent, acceptLogical] )*
			do 
			{
				int alt24 = 2;
				int LA24_0 = input.LA(1);
				if ( (LA24_0 == AND) && ((acceptEvent || acceptLogical) && (retval.exprKind == ExprKind.Logical)) )
				{
					alt24 = 1;
				}

				if (alt24 != 1)
				{
					break;
				}

				// .\\SWQLSub.g:104:9: {...}? AND ^ negatedExpression[acceptEvent, acceptLogical]
				if ( !((acceptEvent || acceptLogical) && (retval.exprKind == ExprKind.Logical)) )
				{
					throw new FailedPredicateException(input, "logicalAndExpression", " ($acceptEvent || $acceptLogical) && $exprKind == ExprKind.Logical ");
				}
				AND75=(IToken)Match(input,AND,Follow._AND_in_logicalAndExpression913); 
				AND75_tree = (object)adaptor.Create(AND75);
				root_0 = (object)adaptor.BecomeRoot(AND75_tree, root_0);

				PushFollow(Follow._negatedExpression_in_logicalAndExpression916);
				negatedExpression76 = negatedExpression(acceptEvent, acceptLogical);
				PopFollow();

				adaptor.AddChild(root_0, negatedExpression76.Tree);
				 retval.exprKind = ExprKind.Logical; 
			} while (true);


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "logicalAndExpression"


    private sealed class negatedExpression_return : AstParserRuleReturnScope<object, IToken> {
    	public SWQLSubParser.ExprKind exprKind;
    	public negatedExpression_return(SWQLSubParser grammar) {
    	}
    };

	// $ANTLR start "negatedExpression"
	// .\\SWQLSub.g:108:1: negatedExpression[bool acceptEvent, bool acceptLogical] returns [ExprKind exprKind] : ( {...}? NOT ^ negatedExpression[acceptEvent, acceptLogical] | eventExpression[acceptEvent, acceptLogical] );
	[GrammarRule("negatedExpression")]
	private SWQLSubParser.negatedExpression_return negatedExpression(bool acceptEvent, bool acceptLogical)
	{
		SWQLSubParser.negatedExpression_return retval = new SWQLSubParser.negatedExpression_return(this);
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken NOT77=null;
		SWQLSubParser.negatedExpression_return negatedExpression78 =null;
		SWQLSubParser.eventExpression_return eventExpression79 =null;

		object NOT77_tree=null;

		try 
    	{
			// .\\SWQLSub.g:109:3: ( {...}? NOT ^ negatedExpression[acceptEvent, acceptLogical] | eventExpression[acceptEvent, acceptLogical] )
			int alt25 = 2;
			int LA25_0 = input.LA(1);
			if ( (LA25_0 == NOT) && (acceptEvent || acceptLogical))
			{
				alt25 = 1;
			}
			else if ( (LA25_0 == ADDED || (LA25_0 >= CHANGED && LA25_0 <= CHANGES) || LA25_0 == DELETED) && (acceptEvent))
			{
				alt25 = 2;
			}
			else if ( LA25_0 == IDENT || (LA25_0 >= NULL && LA25_0 <= NUM_INT) || LA25_0 == OPEN || LA25_0 == PREVIOUS || LA25_0 == QUOTED_STRING )
			{
				alt25 = 2;
			}
			else if ( (LA25_0 == AVG || LA25_0 == COUNT || (LA25_0 >= MAX && LA25_0 <= MIN) || LA25_0 == SUM) && (AggregateExpressions_stack.Peek().allowed))
			{
				alt25 = 2;
			}
			else {
				NoViableAltException nvae_d25s0 =
					new NoViableAltException("", 25, 0, input);

				throw nvae_d25s0;
			}
			switch (alt25) 
			{
			case 1 :
				// .\\SWQLSub.g:109:5: {...}? NOT ^ negatedExpression[acceptEvent, acceptLogical]
				{
				root_0 = (object)adaptor.Nil();

				if ( !((acceptEvent || acceptLogical)) )
				{
					throw new FailedPredicateException(input, "negatedExpression", " $acceptEvent || $acceptLogical ");
				}
				NOT77=(IToken)Match(input,NOT,Follow._NOT_in_negatedExpression945); 
				NOT77_tree = (object)adaptor.Create(NOT77);
				root_0 = (object)adaptor.BecomeRoot(NOT77_tree, root_0);

				PushFollow(Follow._negatedExpression_in_negatedExpression950);
				negatedExpression78 = negatedExpression(acceptEvent, acceptLogical);
				PopFollow();

				adaptor.AddChild(root_0, negatedExpression78.Tree);
				retval.exprKind = negatedExpression78 != null ? negatedExpression78.exprKind : default(ExprKind); 
				}
				break;
			case 2 :
				// .\\SWQLSub.g:110:7: eventExpression[acceptEvent, acceptLogical]
				{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._eventExpression_in_negatedExpression962);
				eventExpression79 = eventExpression(acceptEvent, acceptLogical);
				PopFollow();

				adaptor.AddChild(root_0, eventExpression79.Tree);
				retval.exprKind = eventExpression79 != null ? eventExpression79.exprKind : default(ExprKind); 
				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "negatedExpression"


    private sealed class eventExpression_return : AstParserRuleReturnScope<object, IToken> {
    	public SWQLSubParser.ExprKind exprKind;
    	public eventExpression_return(SWQLSubParser grammar) {
    	}
    };

	// $ANTLR start "eventExpression"
	// .\\SWQLSub.g:113:1: eventExpression[bool acceptEvent, bool acceptLogical] returns [ExprKind exprKind] : ( {...}? event | equalityExpression[acceptEvent, acceptLogical] ( {...}? event )? );
	[GrammarRule("eventExpression")]
	private SWQLSubParser.eventExpression_return eventExpression(bool acceptEvent, bool acceptLogical)
	{
		SWQLSubParser.eventExpression_return retval = new SWQLSubParser.eventExpression_return(this);
		retval.Start = input.LT(1);

		object root_0 = null;

		SWQLSubParser.equalityExpression_return equalityExpression81 =null;
		AstParserRuleReturnScope<object, IToken> event80 =null;
		AstParserRuleReturnScope<object, IToken> event82 =null;


		try 
    	{
			// .\\SWQLSub.g:114:3: ( {...}? event | equalityExpression[acceptEvent, acceptLogical] ( {...}? event )? )
			int alt27 = 2;
			int LA27_0 = input.LA(1);
			if ( (LA27_0 == ADDED || (LA27_0 >= CHANGED && LA27_0 <= CHANGES) || LA27_0 == DELETED) && (acceptEvent))
			{
				alt27 = 1;
			}
			else if ( LA27_0 == IDENT || (LA27_0 >= NULL && LA27_0 <= NUM_INT) || LA27_0 == OPEN || LA27_0 == PREVIOUS || LA27_0 == QUOTED_STRING )
			{
				alt27 = 2;
			}
			else if ( (LA27_0 == AVG || LA27_0 == COUNT || (LA27_0 >= MAX && LA27_0 <= MIN) || LA27_0 == SUM) && (AggregateExpressions_stack.Peek().allowed))
			{
				alt27 = 2;
			}
			else {
				NoViableAltException nvae_d27s0 =
					new NoViableAltException("", 27, 0, input);

				throw nvae_d27s0;
			}
			switch (alt27) 
			{
			case 1 :
				// .\\SWQLSub.g:114:5: {...}? event
				{
				root_0 = (object)adaptor.Nil();

				if ( !(acceptEvent) )
				{
					throw new FailedPredicateException(input, "eventExpression", " $acceptEvent ");
				}
				PushFollow(Follow._event_in_eventExpression987);
				event80 = @event();
				PopFollow();

				adaptor.AddChild(root_0, event80.Tree);
				 retval.exprKind = ExprKind.Logical; 
				}
				break;
			case 2 :
				// .\\SWQLSub.g:115:7: equalityExpression[acceptEvent, acceptLogical] ( {...}? event )?
				{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._equalityExpression_in_eventExpression999);
				equalityExpression81 = equalityExpression(acceptEvent, acceptLogical);
				PopFollow();

				adaptor.AddChild(root_0, equalityExpression81.Tree);
				retval.exprKind = equalityExpression81 != null ? equalityExpression81.exprKind : default(ExprKind); 
					// .\\SWQLSub.g:116:6: ( {...}? event )?
				int alt26 = 2;
				int LA26_0 = input.LA(1);
				if ( (LA26_0 == ADDED || (LA26_0 >= CHANGED && LA26_0 <= CHANGES) || LA26_0 == DELETED) && (acceptEvent && (retval.exprKind == ExprKind.QualifiedName)))
				{
					alt26 = 1;
				}
				switch (alt26) 
				{
				case 1 :
					// .\\SWQLSub.g:116:8: {...}? event
					{
					if ( !(acceptEvent && (retval.exprKind == ExprKind.QualifiedName)) )
					{
						throw new FailedPredicateException(input, "eventExpression", " $acceptEvent && $lhs.exprKind == ExprKind.QualifiedName ");
					}
					PushFollow(Follow._event_in_eventExpression1015);
					event82 = @event();
					PopFollow();

					root_0 = (object)adaptor.BecomeRoot(event82.Tree, root_0);
					 retval.exprKind = ExprKind.Logical; 
					}
					break;

				}


				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "eventExpression"


	// $ANTLR start "event"
	// .\\SWQLSub.g:119:1: event : ( CHANGES -> CHANGED | CHANGED | ADDED | DELETED );
	[GrammarRule("event")]
	private AstParserRuleReturnScope<object, IToken> @event()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken CHANGES83=null;
		IToken CHANGED84=null;
		IToken ADDED85=null;
		IToken DELETED86=null;

		object CHANGED84_tree=null;
		object ADDED85_tree=null;
		object DELETED86_tree=null;
		RewriteRuleTokenStream stream_CHANGES = new RewriteRuleTokenStream(adaptor,"token CHANGES");
		try 
    	{
			// .\\SWQLSub.g:119:6: ( CHANGES -> CHANGED | CHANGED | ADDED | DELETED )
			int alt28 = 4;
			switch ( input.LA(1) )
			{
			case CHANGES:
				{
				alt28 = 1;
				}
				break;
			case CHANGED:
				{
				alt28 = 2;
				}
				break;
			case ADDED:
				{
				alt28 = 3;
				}
				break;
			case DELETED:
				{
				alt28 = 4;
				}
				break;
			default:
				NoViableAltException nvae_d28s0 =
					new NoViableAltException("", 28, 0, input);

				throw nvae_d28s0;
			}

			switch (alt28) 
			{
			case 1 :
				// .\\SWQLSub.g:120:6: CHANGES
				{
				CHANGES83=(IToken)Match(input,CHANGES,Follow._CHANGES_in_event1033);
				stream_CHANGES.Add(CHANGES83);



				// AST REWRITE
				// elements:          
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 120:14: -> CHANGED
				{
					adaptor.AddChild(root_0, (object)adaptor.Create(CHANGED, "CHANGED"));

				}

				retval.Tree = root_0;
				}
				break;
			case 2 :
				// .\\SWQLSub.g:121:8: CHANGED
				{
				root_0 = (object)adaptor.Nil();

				CHANGED84=(IToken)Match(input,CHANGED,Follow._CHANGED_in_event1041);
				CHANGED84_tree = (object)adaptor.Create(CHANGED84);
				adaptor.AddChild(root_0, CHANGED84_tree);

				}
				break;
			case 3 :
				// .\\SWQLSub.g:122:8: ADDED
				{
				root_0 = (object)adaptor.Nil();

				ADDED85=(IToken)Match(input,ADDED,Follow._ADDED_in_event1045);
				ADDED85_tree = (object)adaptor.Create(ADDED85);
				adaptor.AddChild(root_0, ADDED85_tree);

				}
				break;
			case 4 :
				// .\\SWQLSub.g:123:8: DELETED
				{
				root_0 = (object)adaptor.Nil();

				DELETED86=(IToken)Match(input,DELETED,Follow._DELETED_in_event1049);
				DELETED86_tree = (object)adaptor.Create(DELETED86);
				adaptor.AddChild(root_0, DELETED86_tree);

				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "event"


    private sealed class equalityExpression_return : AstParserRuleReturnScope<object, IToken> {
    	public SWQLSubParser.ExprKind exprKind;
    	public equalityExpression_return(SWQLSubParser grammar) {
    	}
    };

	// $ANTLR start "equalityExpression"
	// .\\SWQLSub.g:126:1: equalityExpression[bool acceptEvent, bool acceptLogical] returns [ExprKind exprKind] : relationalExpression[acceptEvent, acceptLogical] ( {...}? ( isNullOperator | ( EQ | ISA | NE ) relationalExpression[false, false] ) )? ;
	[GrammarRule("equalityExpression")]
	private SWQLSubParser.equalityExpression_return equalityExpression(bool acceptEvent, bool acceptLogical)
	{
		SWQLSubParser.equalityExpression_return retval = new SWQLSubParser.equalityExpression_return(this);
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set89=null;
		SWQLSubParser.relationalExpression_return relationalExpression88 =null;
		AstParserRuleReturnScope<object, IToken> isNullOperator87 =null;
		SWQLSubParser.relationalExpression_return relationalExpression90 =null;

		try 
    	{
			// .\\SWQLSub.g:127:3: ( relationalExpression[acceptEvent, acceptLogical] ( {...}? ( isNullOperator | ( EQ | ISA | NE ) relationalExpression[false, false] ) )? )
			// .\\SWQLSub.g:127:6: relationalExpression[acceptEvent, acceptLogical] ( {...}? ( isNullOperator | ( EQ | ISA | NE ) relationalExpression[false, false] ) )?
			{
			root_0 = (object)adaptor.Nil();

			PushFollow(Follow._relationalExpression_in_equalityExpression1068);
			relationalExpression88 = relationalExpression(acceptEvent, acceptLogical);
			PopFollow();

			adaptor.AddChild(root_0, relationalExpression88.Tree);
			 retval.exprKind = relationalExpression88 != null ? relationalExpression88.exprKind : default(ExprKind); 
				// .\\SWQLSub.g:128:7: ( {...}? ( isNullOperator | ( EQ | ISA | NE ) relationalExpression[false, false] ) )?
			int alt30 = 2;
			int LA30_0 = input.LA(1);
			if ( (LA30_0 == EQ || (LA30_0 >= IS && LA30_0 <= ISA) || LA30_0 == NE) && (acceptLogical && (retval.exprKind != ExprKind.Logical)))
			{
				alt30 = 1;
			}
			switch (alt30) 
			{
			case 1 :
				// .\\SWQLSub.g:128:9: {...}? ( isNullOperator | ( EQ | ISA | NE ) relationalExpression[false, false] )
				{
				if ( !(acceptLogical && (retval.exprKind != ExprKind.Logical)) )
				{
					throw new FailedPredicateException(input, "equalityExpression", " $acceptLogical && $lhs.exprKind != ExprKind.Logical ");
				}
				// .\\SWQLSub.g:128:28: ( isNullOperator | ( EQ | ISA | NE ) relationalExpression[false, false] )
				int alt29 = 2;
				int LA29_0 = input.LA(1);
				if ( (LA29_0 == IS) )
				{
					alt29 = 1;
				}
				else if ( LA29_0 == EQ || LA29_0 == ISA || LA29_0 == NE )
				{
					alt29 = 2;
				}
				else {
					NoViableAltException nvae_d29s0 =
						new NoViableAltException("", 29, 0, input);

					throw nvae_d29s0;
				}
				switch (alt29) 
				{
				case 1 :
					// .\\SWQLSub.g:130:13: isNullOperator
					{
					PushFollow(Follow._isNullOperator_in_equalityExpression1088);
					isNullOperator87 = isNullOperator();
					PopFollow();

					root_0 = (object)adaptor.BecomeRoot(isNullOperator87.Tree, root_0);
					}
					break;
				case 2 :
					// .\\SWQLSub.g:131:13: ( EQ | ISA | NE ) relationalExpression[false, false]
					{
					set89=(IToken)input.LT(1);
					set89=(IToken)input.LT(1);
					if ( input.LA(1)==EQ||input.LA(1)==ISA||input.LA(1)==NE ) 
					{
						input.Consume();
						root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(set89), root_0);
						state.errorRecovery=false;
					}
					else 
					{
						MismatchedSetException mse = new MismatchedSetException(null,input);
						throw mse;
					}

					PushFollow(Follow._relationalExpression_in_equalityExpression1109);
					relationalExpression90 = relationalExpression(false, false);
					PopFollow();

					adaptor.AddChild(root_0, relationalExpression90.Tree);
					}
					break;

				}

				 retval.exprKind = ExprKind.Logical; 
				}
				break;

			}


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "equalityExpression"


	// $ANTLR start "isNullOperator"
	// .\\SWQLSub.g:134:1: isNullOperator : ( IS NULL -> IS_NULL | IS NOT NULL -> IS_NOT_NULL );
	[GrammarRule("isNullOperator")]
	private AstParserRuleReturnScope<object, IToken> isNullOperator()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken IS91=null;
		IToken NULL92=null;
		IToken IS93=null;
		IToken NOT94=null;
		IToken NULL95=null;

		RewriteRuleTokenStream stream_NOT = new RewriteRuleTokenStream(adaptor,"token NOT");
		RewriteRuleTokenStream stream_NULL = new RewriteRuleTokenStream(adaptor,"token NULL");
		RewriteRuleTokenStream stream_IS = new RewriteRuleTokenStream(adaptor,"token IS");
		try 
    	{
			// .\\SWQLSub.g:134:15: ( IS NULL -> IS_NULL | IS NOT NULL -> IS_NOT_NULL )
			int alt31 = 2;
			int LA31_0 = input.LA(1);
			if ( (LA31_0 == IS) )
			{
				int LA31_1 = input.LA(2);
				if ( (LA31_1 == NULL) )
				{
					alt31 = 1;
				}
				else if ( (LA31_1 == NOT) )
				{
					alt31 = 2;
				}
				else {
					NoViableAltException nvae_d31s1 =
						new NoViableAltException("", 31, 1, input);

					throw nvae_d31s1;
				}
			}
			else {
				NoViableAltException nvae_d31s0 =
					new NoViableAltException("", 31, 0, input);

				throw nvae_d31s0;
			}
			switch (alt31) 
			{
			case 1 :
				// .\\SWQLSub.g:135:7: IS NULL
				{
				IS91=(IToken)Match(input,IS,Follow._IS_in_isNullOperator1130);
				stream_IS.Add(IS91);

				NULL92=(IToken)Match(input,NULL,Follow._NULL_in_isNullOperator1132);
				stream_NULL.Add(NULL92);



				// AST REWRITE
				// elements:          
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 135:15: -> IS_NULL
				{
					adaptor.AddChild(root_0, (object)adaptor.Create(IS_NULL, "IS_NULL"));

				}

				retval.Tree = root_0;
				}
				break;
			case 2 :
				// .\\SWQLSub.g:136:7: IS NOT NULL
				{
				IS93=(IToken)Match(input,IS,Follow._IS_in_isNullOperator1141);
				stream_IS.Add(IS93);

				NOT94=(IToken)Match(input,NOT,Follow._NOT_in_isNullOperator1143);
				stream_NOT.Add(NOT94);

				NULL95=(IToken)Match(input,NULL,Follow._NULL_in_isNullOperator1145);
				stream_NULL.Add(NULL95);



				// AST REWRITE
				// elements:          
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 136:19: -> IS_NOT_NULL
				{
					adaptor.AddChild(root_0, (object)adaptor.Create(IS_NOT_NULL, "IS_NOT_NULL"));

				}

				retval.Tree = root_0;
				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "isNullOperator"


	// $ANTLR start "inOperator"
	// .\\SWQLSub.g:139:1: inOperator : ( IN | NOT IN -> NOT_IN );
	[GrammarRule("inOperator")]
	private AstParserRuleReturnScope<object, IToken> inOperator()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken IN96=null;
		IToken NOT97=null;
		IToken IN98=null;

		object IN96_tree=null;
		RewriteRuleTokenStream stream_NOT = new RewriteRuleTokenStream(adaptor,"token NOT");
		RewriteRuleTokenStream stream_IN = new RewriteRuleTokenStream(adaptor,"token IN");
		try 
    	{
			// .\\SWQLSub.g:139:11: ( IN | NOT IN -> NOT_IN )
			int alt32 = 2;
			int LA32_0 = input.LA(1);
			if ( (LA32_0 == IN) )
			{
				alt32 = 1;
			}
			else if ( (LA32_0 == NOT) )
			{
				alt32 = 2;
			}
			else {
				NoViableAltException nvae_d32s0 =
					new NoViableAltException("", 32, 0, input);

				throw nvae_d32s0;
			}
			switch (alt32) 
			{
			case 1 :
				// .\\SWQLSub.g:140:9: IN
				{
				root_0 = (object)adaptor.Nil();

				IN96=(IToken)Match(input,IN,Follow._IN_in_inOperator1160); 
				IN96_tree = (object)adaptor.Create(IN96);
				adaptor.AddChild(root_0, IN96_tree);

				}
				break;
			case 2 :
				// .\\SWQLSub.g:141:9: NOT IN
				{
				NOT97=(IToken)Match(input,NOT,Follow._NOT_in_inOperator1165);
				stream_NOT.Add(NOT97);

				IN98=(IToken)Match(input,IN,Follow._IN_in_inOperator1167);
				stream_IN.Add(IN98);



				// AST REWRITE
				// elements:          
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 141:16: -> NOT_IN
				{
					adaptor.AddChild(root_0, (object)adaptor.Create(NOT_IN, "NOT_IN"));

				}

				retval.Tree = root_0;
				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "inOperator"


	// $ANTLR start "likeOperator"
	// .\\SWQLSub.g:144:1: likeOperator : ( LIKE | NOT LIKE -> NOT_LIKE );
	[GrammarRule("likeOperator")]
	private AstParserRuleReturnScope<object, IToken> likeOperator()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken LIKE99=null;
		IToken NOT100=null;
		IToken LIKE101=null;

		object LIKE99_tree=null;
		RewriteRuleTokenStream stream_NOT = new RewriteRuleTokenStream(adaptor,"token NOT");
		RewriteRuleTokenStream stream_LIKE = new RewriteRuleTokenStream(adaptor,"token LIKE");
		try 
    	{
			// .\\SWQLSub.g:144:13: ( LIKE | NOT LIKE -> NOT_LIKE )
			int alt33 = 2;
			int LA33_0 = input.LA(1);
			if ( (LA33_0 == LIKE) )
			{
				alt33 = 1;
			}
			else if ( (LA33_0 == NOT) )
			{
				alt33 = 2;
			}
			else {
				NoViableAltException nvae_d33s0 =
					new NoViableAltException("", 33, 0, input);

				throw nvae_d33s0;
			}
			switch (alt33) 
			{
			case 1 :
				// .\\SWQLSub.g:145:9: LIKE
				{
				root_0 = (object)adaptor.Nil();

				LIKE99=(IToken)Match(input,LIKE,Follow._LIKE_in_likeOperator1183); 
				LIKE99_tree = (object)adaptor.Create(LIKE99);
				adaptor.AddChild(root_0, LIKE99_tree);

				}
				break;
			case 2 :
				// .\\SWQLSub.g:146:9: NOT LIKE
				{
				NOT100=(IToken)Match(input,NOT,Follow._NOT_in_likeOperator1188);
				stream_NOT.Add(NOT100);

				LIKE101=(IToken)Match(input,LIKE,Follow._LIKE_in_likeOperator1190);
				stream_LIKE.Add(LIKE101);



				// AST REWRITE
				// elements:          
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 146:18: -> NOT_LIKE
				{
					adaptor.AddChild(root_0, (object)adaptor.Create(NOT_LIKE, "NOT_LIKE"));

				}

				retval.Tree = root_0;
				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "likeOperator"


    private sealed class relationalExpression_return : AstParserRuleReturnScope<object, IToken> {
    	public SWQLSubParser.ExprKind exprKind;
    	public relationalExpression_return(SWQLSubParser grammar) {
    	}
    };

	// $ANTLR start "relationalExpression"
	// .\\SWQLSub.g:149:1: relationalExpression[bool acceptEvent, bool acceptLogical] returns [ExprKind exprKind] : primaryExpression[acceptEvent, acceptLogical] ( {...}? ( ( GE | GT | LE | LT ) primaryExpression[false, false] | likeOperator constant ) )? ;
	[GrammarRule("relationalExpression")]
	private SWQLSubParser.relationalExpression_return relationalExpression(bool acceptEvent, bool acceptLogical)
	{
		SWQLSubParser.relationalExpression_return retval = new SWQLSubParser.relationalExpression_return(this);
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set103=null;
		SWQLSubParser.primaryExpression_return primaryExpression102 =null;
		SWQLSubParser.primaryExpression_return primaryExpression104 =null;
		AstParserRuleReturnScope<object, IToken> likeOperator105 =null;
		AstParserRuleReturnScope<object, IToken> constant106 =null;

		try 
    	{
			// .\\SWQLSub.g:150:3: ( primaryExpression[acceptEvent, acceptLogical] ( {...}? ( ( GE | GT | LE | LT ) primaryExpression[false, false] | likeOperator constant ) )? )
			// .\\SWQLSub.g:150:6: primaryExpression[acceptEvent, acceptLogical] ( {...}? ( ( GE | GT | LE | LT ) primaryExpression[false, false] | likeOperator constant ) )?
			{
			root_0 = (object)adaptor.Nil();

			PushFollow(Follow._primaryExpression_in_relationalExpression1213);
			primaryExpression102 = primaryExpression(acceptEvent, acceptLogical);
			PopFollow();

			adaptor.AddChild(root_0, primaryExpression102.Tree);
			 retval.exprKind = primaryExpression102 != null ? primaryExpression102.exprKind : default(ExprKind); 
				// .\\SWQLSub.g:151:6: ( {...}? ( ( GE | GT | LE | LT ) primaryExpression[false, false] | likeOperator constant ) )?
			int alt35 = 2;
			int LA35_0 = input.LA(1);
			if ( ((LA35_0 == GE || LA35_0 == GT || (LA35_0 >= LE && LA35_0 <= LT) || LA35_0 == NOT) && (acceptLogical && (retval.exprKind != ExprKind.Logical))) )
			{
				alt35 = 1;
			}
			switch (alt35) 
			{
			case 1 :
				// .\\SWQLSub.g:151:8: {...}? ( ( GE | GT | LE | LT ) primaryExpression[false, false] | likeOperator constant )
				{
				if ( !(acceptLogical && (retval.exprKind != ExprKind.Logical)) )
				{
					throw new FailedPredicateException(input, "relationalExpression", " $acceptLogical && $lhs.exprKind != ExprKind.Logical ");
				}
				int alt34 = 2;
				int LA34_0 = input.LA(1);
				if ( LA34_0 == GE || LA34_0 == GT || LA34_0 == LE || LA34_0 == LT )
				{
					alt34 = 1;
				}
				else if ( LA34_0 == LIKE || LA34_0 == NOT )
				{
					alt34 = 2;
				}
				else {
					NoViableAltException nvae_d34s0 =
						new NoViableAltException("", 34, 0, input);

					throw nvae_d34s0;
				}
				switch (alt34) 
				{
				case 1 :
					// .\\SWQLSub.g:152:8: ( GE | GT | LE | LT ) primaryExpression[false, false]
					{
					set103=(IToken)input.LT(1);
					set103=(IToken)input.LT(1);
					if ( input.LA(1)==GE||input.LA(1)==GT||input.LA(1)==LE||input.LA(1)==LT ) 
					{
						input.Consume();
						root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(set103), root_0);
						state.errorRecovery=false;
					}
					else 
					{
						MismatchedSetException mse = new MismatchedSetException(null,input);
						throw mse;
					}

					PushFollow(Follow._primaryExpression_in_relationalExpression1254);
					primaryExpression104 = primaryExpression(false, false);
					PopFollow();

					adaptor.AddChild(root_0, primaryExpression104.Tree);
					}
					break;
				case 2 :
					// .\\SWQLSub.g:154:9: likeOperator constant
					{
					PushFollow(Follow._likeOperator_in_relationalExpression1263);
					likeOperator105 = likeOperator();
					PopFollow();

					root_0 = (object)adaptor.BecomeRoot(likeOperator105.Tree, root_0);
					PushFollow(Follow._constant_in_relationalExpression1266);
					constant106 = constant();
					PopFollow();

					adaptor.AddChild(root_0, constant106.Tree);
					}
					break;

				}

				 retval.exprKind = ExprKind.Logical; 
				}
				break;

			}

			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "relationalExpression"


    private sealed class primaryExpression_return : AstParserRuleReturnScope<object, IToken> {
    	public SWQLSubParser.ExprKind exprKind;
    	public primaryExpression_return(SWQLSubParser grammar) {
    	}
    };

	// $ANTLR start "primaryExpression"
	// .\\SWQLSub.g:157:1: primaryExpression[bool acceptEvent, bool acceptLogical] returns [ExprKind exprKind] : ( constant | qualifiedName | PREVIOUS ^ OPEN ! qualifiedName CLOSE !| OPEN ! expression[acceptEvent, acceptLogical] CLOSE !| {...}? ( AVG | COUNT | MAX | MIN | SUM ) OPEN ! eventExpression[true, false] CLOSE !| OPEN ! conditionClause CLOSE !);
	[GrammarRule("primaryExpression")]
	private SWQLSubParser.primaryExpression_return primaryExpression(bool acceptEvent, bool acceptLogical)
	{
		SWQLSubParser.primaryExpression_return retval = new SWQLSubParser.primaryExpression_return(this);
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken PREVIOUS110=null;
		IToken OPEN111=null;
		IToken CLOSE113=null;
		IToken OPEN114=null;
		IToken CLOSE116=null;
		IToken set117=null;
		IToken OPEN118=null;
		IToken CLOSE120=null;
		IToken OPEN121=null;
		IToken CLOSE123=null;
		SWQLSubParser.expression_return expression119 =null;
		AstParserRuleReturnScope<object, IToken> constant107 =null;
		AstParserRuleReturnScope<object, IToken> qualifiedName109 =null;
		AstParserRuleReturnScope<object, IToken> qualifiedName112 =null;
		AstParserRuleReturnScope<object, IToken> eventExpression115 =null;
		AstParserRuleReturnScope<object, IToken> conditionClause122 =null;

		object PREVIOUS110_tree=null;
		 retval.exprKind = ExprKind.Value; 
		try 
    	{
			// .\\SWQLSub.g:159:3: ( constant | qualifiedName | PREVIOUS ^ OPEN ! qualifiedName CLOSE !| OPEN ! expression[acceptEvent, acceptLogical] CLOSE !| {...}? ( AVG | COUNT | MAX | MIN | SUM ) OPEN ! eventExpression[true, false] CLOSE !| OPEN ! conditionClause CLOSE !)
			int alt36 = 6;
			int LA36_0 = input.LA(1);
			if ( ((LA36_0 >= NULL && LA36_0 <= NUM_INT) || LA36_0 == QUOTED_STRING) )
			{
				alt36 = 1;
			}
			else if ( (LA36_0 == IDENT) )
			{
				alt36 = 2;
			}
			else if ( (LA36_0 == PREVIOUS) )
			{
				alt36 = 3;
			}
			else if ( (LA36_0 == OPEN) )
			{
				switch ( input.LA(2) )
				{
				case ADDED:
				case AVG:
				case CHANGED:
				case CHANGES:
				case COUNT:
				case DELETED:
				case IDENT:
				case MAX:
				case MIN:
				case NOT:
				case NULL:
				case NUM_FLOAT:
				case NUM_INT:
				case OPEN:
				case PREVIOUS:
				case QUOTED_STRING:
				case SUM:
					{
					alt36 = 4;
					}
					break;
				case ON:
					{
					alt36 = 6;
					}
					break;
				default:
					NoViableAltException nvae_d36s4 =
						new NoViableAltException("", 36, 4, input);

					throw nvae_d36s4;
				}
			}
			else if ( (LA36_0 == AVG || LA36_0 == COUNT || (LA36_0 >= MAX && LA36_0 <= MIN) || LA36_0 == SUM) && (AggregateExpressions_stack.Peek().allowed))
			{
				alt36 = 5;
			}
			else {
				NoViableAltException nvae_d36s0 =
					new NoViableAltException("", 36, 0, input);

				throw nvae_d36s0;
			}
			switch (alt36) 
			{
			case 1 :
				// .\\SWQLSub.g:160:6: constant
				{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._constant_in_primaryExpression1303);
				constant107 = constant();
				PopFollow();

				adaptor.AddChild(root_0, constant107.Tree);
				}
				break;
			case 2 :
				// .\\SWQLSub.g:161:8: qualifiedName
				{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._qualifiedName_in_primaryExpression1308);
				qualifiedName109 = qualifiedName();
				PopFollow();

				adaptor.AddChild(root_0, qualifiedName109.Tree);
				 retval.exprKind = ExprKind.QualifiedName; 
				}
				break;
			case 3 :
				// .\\SWQLSub.g:162:8: PREVIOUS ^ OPEN ! qualifiedName CLOSE !
				{
				root_0 = (object)adaptor.Nil();

				PREVIOUS110=(IToken)Match(input,PREVIOUS,Follow._PREVIOUS_in_primaryExpression1316); 
				PREVIOUS110_tree = (object)adaptor.Create(PREVIOUS110);
				root_0 = (object)adaptor.BecomeRoot(PREVIOUS110_tree, root_0);

				OPEN111=(IToken)Match(input,OPEN,Follow._OPEN_in_primaryExpression1319); 
				PushFollow(Follow._qualifiedName_in_primaryExpression1322);
				qualifiedName112 = qualifiedName();
				PopFollow();

				adaptor.AddChild(root_0, qualifiedName112.Tree);
				CLOSE113=(IToken)Match(input,CLOSE,Follow._CLOSE_in_primaryExpression1324); 
				}
				break;
			case 4 :
				// .\\SWQLSub.g:163:8: OPEN ! expression[acceptEvent, acceptLogical] CLOSE !
				{
				root_0 = (object)adaptor.Nil();

				OPEN114=(IToken)Match(input,OPEN,Follow._OPEN_in_primaryExpression1330); 
				PushFollow(Follow._expression_in_primaryExpression1335);
				expression119 = expression(acceptEvent, acceptLogical);
				PopFollow();

				adaptor.AddChild(root_0, expression119.Tree);
				CLOSE116=(IToken)Match(input,CLOSE,Follow._CLOSE_in_primaryExpression1338); 
				retval.exprKind = expression119 != null ? expression119.exprKind : default(ExprKind); 
				}
				break;
			case 5 :
				// .\\SWQLSub.g:164:8: {...}? ( AVG | COUNT | MAX | MIN | SUM ) OPEN ! eventExpression[true, false] CLOSE !
				{
				root_0 = (object)adaptor.Nil();

				if ( !(AggregateExpressions_stack.Peek().allowed) )
				{
					throw new FailedPredicateException(input, "primaryExpression", " $AggregateExpressions::allowed ");
				}
				set117=(IToken)input.LT(1);
				set117=(IToken)input.LT(1);
				if ( input.LA(1)==AVG||input.LA(1)==COUNT||(input.LA(1)>=MAX && input.LA(1)<=MIN)||input.LA(1)==SUM ) 
				{
					input.Consume();
					root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(set117), root_0);
					state.errorRecovery=false;
				}
				else 
				{
					MismatchedSetException mse = new MismatchedSetException(null,input);
					throw mse;
				}

				OPEN118=(IToken)Match(input,OPEN,Follow._OPEN_in_primaryExpression1374); 
				PushFollow(Follow._eventExpression_in_primaryExpression1377);
				eventExpression115 = eventExpression(true, false);
				PopFollow();

				adaptor.AddChild(root_0, eventExpression115.Tree);
				CLOSE120=(IToken)Match(input,CLOSE,Follow._CLOSE_in_primaryExpression1380); 
				}
				break;
			case 6 :
				// .\\SWQLSub.g:166:8: OPEN ! conditionClause CLOSE !
				{
				root_0 = (object)adaptor.Nil();

				OPEN121=(IToken)Match(input,OPEN,Follow._OPEN_in_primaryExpression1386); 
				PushFollow(Follow._conditionClause_in_primaryExpression1389);
				conditionClause122 = conditionClause();
				PopFollow();

				adaptor.AddChild(root_0, conditionClause122.Tree);
				CLOSE123=(IToken)Match(input,CLOSE,Follow._CLOSE_in_primaryExpression1391); 
				retval.exprKind = ExprKind.Logical;
				}
				break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "primaryExpression"


	// $ANTLR start "constant"
	// .\\SWQLSub.g:170:1: constant : ( NULL | NUM_INT | NUM_FLOAT | QUOTED_STRING );
	[GrammarRule("constant")]
	private AstParserRuleReturnScope<object, IToken> constant()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set124=null;

		try 
    	{
			// .\\SWQLSub.g:170:9: ( NULL | NUM_INT | NUM_FLOAT | QUOTED_STRING )
			// .\\SWQLSub.g:
			{
			root_0 = (object)adaptor.Nil();

			set124=(IToken)input.LT(1);
			if ( (input.LA(1) >= NULL && input.LA(1) <= NUM_INT) || input.LA(1) == QUOTED_STRING ) 
			{
				input.Consume();
				adaptor.AddChild(root_0, (object)adaptor.Create(set124));
				state.errorRecovery=false;
			}
			else 
			{
				MismatchedSetException mse = new MismatchedSetException(null,input);
				throw mse;
			}


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "constant"


	// $ANTLR start "qualifiedName"
	// .\\SWQLSub.g:172:1: qualifiedName : identifier ( DOT ^ identifier )* ;
	[GrammarRule("qualifiedName")]
	private AstParserRuleReturnScope<object, IToken> qualifiedName()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken DOT126=null;
		AstParserRuleReturnScope<object, IToken> identifier125 =null;
		AstParserRuleReturnScope<object, IToken> identifier127 =null;

		object DOT126_tree=null;

		try 
    	{
			// .\\SWQLSub.g:172:14: ( identifier ( DOT ^ identifier )* )
			// .\\SWQLSub.g:172:16: identifier ( DOT ^ identifier )*
			{
			root_0 = (object)adaptor.Nil();

			PushFollow(Follow._identifier_in_qualifiedName1437);
			identifier125 = identifier();
			PopFollow();

			adaptor.AddChild(root_0, identifier125.Tree);
			// .\\SWQLSub.g:172:27: ( DOT ^ identifier )*
			do 
			{
				int alt37 = 2;
				int LA37_0 = input.LA(1);
				if ( (LA37_0 == DOT) )
				{
					alt37 = 1;
				}

				if (alt37 != 1)
				{
					break;
				}

				// .\\SWQLSub.g:172:28: DOT ^ identifier
				DOT126=(IToken)Match(input,DOT,Follow._DOT_in_qualifiedName1441); 
				DOT126_tree = (object)adaptor.Create(DOT126);
				root_0 = (object)adaptor.BecomeRoot(DOT126_tree, root_0);

				PushFollow(Follow._identifier_in_qualifiedName1444);
				identifier127 = identifier();
				PopFollow();

				adaptor.AddChild(root_0, identifier127.Tree);
			} while (true);


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "qualifiedName"


	// $ANTLR start "identifier"
	// .\\SWQLSub.g:174:1: identifier : IDENT ;
	[GrammarRule("identifier")]
	private AstParserRuleReturnScope<object, IToken> identifier()
	{
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken IDENT128=null;

		object IDENT128_tree=null;
		try 
    	{
			// .\\SWQLSub.g:174:11: ( IDENT )
			// .\\SWQLSub.g:174:13: IDENT
			{
			root_0 = (object)adaptor.Nil();

			IDENT128=(IToken)Match(input,IDENT,Follow._IDENT_in_identifier1459); 
			IDENT128_tree = (object)adaptor.Create(IDENT128);
			adaptor.AddChild(root_0, IDENT128_tree);

			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
		}
		catch (RecognitionException e) 
    	{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
		}
		finally 
    	{
		}
		return retval;
	}
	// $ANTLR end "identifier"


	#region Follow sets
	private static class Follow {
		public static readonly BitSet _subscribeChanges_in_subscription380 = new BitSet(new ulong[]{0x0UL});
		public static readonly BitSet _EOF_in_subscription382 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _subscribeEvents_in_subscription387 = new BitSet(new ulong[]{0x0UL});
		public static readonly BitSet _EOF_in_subscription389 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _subscribeCondition_in_subscription394 = new BitSet(new ulong[]{0x0UL});
		public static readonly BitSet _EOF_in_subscription396 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _SUBSCRIBE_in_subscribeChanges407 = new BitSet(new ulong[]{0x400UL});
		public static readonly BitSet _CHANGES_in_subscribeChanges409 = new BitSet(new ulong[]{0x800000000000000UL});
		public static readonly BitSet _TO_in_subscribeChanges411 = new BitSet(new ulong[]{0x1000000UL});
		public static readonly BitSet _qualifiedName_in_subscribeChanges413 = new BitSet(new ulong[]{0x5040000020000002UL});
		public static readonly BitSet _includeClause_in_subscribeChanges415 = new BitSet(new ulong[]{0x5040000000000002UL});
		public static readonly BitSet _whenClause_in_subscribeChanges418 = new BitSet(new ulong[]{0x4040000000000002UL});
		public static readonly BitSet _RETROACTIVE_in_subscribeChanges421 = new BitSet(new ulong[]{0x4000000000000002UL});
		public static readonly BitSet _withinClause_in_subscribeChanges424 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _INCLUDE_in_includeClause462 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _includeExpression_in_includeClause464 = new BitSet(new ulong[]{0x1002UL});
		public static readonly BitSet _COMMA_in_includeClause468 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _includeExpression_in_includeClause471 = new BitSet(new ulong[]{0x1002UL});
		public static readonly BitSet _expression_in_includeExpression497 = new BitSet(new ulong[]{0x42UL});
		public static readonly BitSet _AS_in_includeExpression502 = new BitSet(new ulong[]{0x1000000UL});
		public static readonly BitSet _identifier_in_includeExpression505 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _WHEN_in_whenClause519 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _expression_in_whenClause521 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _WITHIN_in_withinClause541 = new BitSet(new ulong[]{0x20800000000000UL});
		public static readonly BitSet _NUM_INT_in_withinClause545 = new BitSet(new ulong[]{0x80000000000000UL});
		public static readonly BitSet _SECONDS_in_withinClause547 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _QUOTED_STRING_in_withinClause551 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _SUBSCRIBE_in_subscribeEvents564 = new BitSet(new ulong[]{0x1000000UL});
		public static readonly BitSet _qualifiedName_in_subscribeEvents566 = new BitSet(new ulong[]{0x3000000020000002UL});
		public static readonly BitSet _includeClause_in_subscribeEvents568 = new BitSet(new ulong[]{0x3000000000000002UL});
		public static readonly BitSet _whereClause_in_subscribeEvents571 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _SUBSCRIBE_in_subscribeCondition583 = new BitSet(new ulong[]{0x1000000000000UL});
		public static readonly BitSet _conditionClause_in_subscribeCondition585 = new BitSet(new ulong[]{0x20000002UL});
		public static readonly BitSet _includeClause_in_subscribeCondition587 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _ON_in_conditionClause611 = new BitSet(new ulong[]{0x2000001000000UL});
		public static readonly BitSet _sources_in_conditionClause614 = new BitSet(new ulong[]{0x3000000000A00002UL});
		public static readonly BitSet _whereClause_in_conditionClause616 = new BitSet(new ulong[]{0xA00002UL});
		public static readonly BitSet _groupByClause_in_conditionClause619 = new BitSet(new ulong[]{0x800002UL});
		public static readonly BitSet _havingClause_in_conditionClause622 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _source_in_sources634 = new BitSet(new ulong[]{0x1002UL});
		public static readonly BitSet _COMMA_in_sources638 = new BitSet(new ulong[]{0x2000001000000UL});
		public static readonly BitSet _source_in_sources641 = new BitSet(new ulong[]{0x1002UL});
		public static readonly BitSet _sourceInput_in_source655 = new BitSet(new ulong[]{0x4001000001000042UL});
		public static readonly BitSet _AS_in_source658 = new BitSet(new ulong[]{0x1000000UL});
		public static readonly BitSet _identifier_in_source661 = new BitSet(new ulong[]{0x4001000000000002UL});
		public static readonly BitSet _withinClause_in_source665 = new BitSet(new ulong[]{0x1000000000002UL});
		public static readonly BitSet _ON_in_source669 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _expression_in_source671 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _qualifiedName_in_sourceInput708 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _OPEN_in_sourceInput713 = new BitSet(new ulong[]{0x20000000000000UL});
		public static readonly BitSet _QUOTED_STRING_in_sourceInput716 = new BitSet(new ulong[]{0x1000UL});
		public static readonly BitSet _COMMA_in_sourceInput718 = new BitSet(new ulong[]{0x1000000UL});
		public static readonly BitSet _qualifiedName_in_sourceInput721 = new BitSet(new ulong[]{0x800UL});
		public static readonly BitSet _CLOSE_in_sourceInput723 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _whereOrWhen_in_whereClause735 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _expression_in_whereClause738 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _WHERE_in_whereOrWhen750 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _WHEN_in_whereOrWhen754 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _GROUP_in_groupByClause769 = new BitSet(new ulong[]{0x100UL});
		public static readonly BitSet _BY_in_groupByClause771 = new BitSet(new ulong[]{0x1000000UL});
		public static readonly BitSet _qualifiedName_in_groupByClause773 = new BitSet(new ulong[]{0x1002UL});
		public static readonly BitSet _COMMA_in_groupByClause777 = new BitSet(new ulong[]{0x1000000UL});
		public static readonly BitSet _qualifiedName_in_groupByClause780 = new BitSet(new ulong[]{0x1002UL});
		public static readonly BitSet _HAVING_in_havingClause806 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _expression_in_havingClause808 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _logicalOrExpression_in_expression828 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _logicalAndExpression_in_logicalOrExpression852 = new BitSet(new ulong[]{0x4000000000002UL});
		public static readonly BitSet _OR_in_logicalOrExpression868 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _logicalAndExpression_in_logicalOrExpression871 = new BitSet(new ulong[]{0x4000000000002UL});
		public static readonly BitSet _negatedExpression_in_logicalAndExpression897 = new BitSet(new ulong[]{0x22UL});
		public static readonly BitSet _AND_in_logicalAndExpression913 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _negatedExpression_in_logicalAndExpression916 = new BitSet(new ulong[]{0x22UL});
		public static readonly BitSet _NOT_in_negatedExpression945 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _negatedExpression_in_negatedExpression950 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _eventExpression_in_negatedExpression962 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _event_in_eventExpression987 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _equalityExpression_in_eventExpression999 = new BitSet(new ulong[]{0x4612UL});
		public static readonly BitSet _event_in_eventExpression1015 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _CHANGES_in_event1033 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _CHANGED_in_event1041 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _ADDED_in_event1045 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _DELETED_in_event1049 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _relationalExpression_in_equalityExpression1068 = new BitSet(new ulong[]{0x200C0040002UL});
		public static readonly BitSet _isNullOperator_in_equalityExpression1088 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _set_in_equalityExpression1095 = new BitSet(new ulong[]{0x42AE0C001002080UL});
		public static readonly BitSet _relationalExpression_in_equalityExpression1109 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _IS_in_isNullOperator1130 = new BitSet(new ulong[]{0x200000000000UL});
		public static readonly BitSet _NULL_in_isNullOperator1132 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _IS_in_isNullOperator1141 = new BitSet(new ulong[]{0x40000000000UL});
		public static readonly BitSet _NOT_in_isNullOperator1143 = new BitSet(new ulong[]{0x200000000000UL});
		public static readonly BitSet _NULL_in_isNullOperator1145 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _IN_in_inOperator1160 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _NOT_in_inOperator1165 = new BitSet(new ulong[]{0x10000000UL});
		public static readonly BitSet _IN_in_inOperator1167 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _LIKE_in_likeOperator1183 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _NOT_in_likeOperator1188 = new BitSet(new ulong[]{0x800000000UL});
		public static readonly BitSet _LIKE_in_likeOperator1190 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _primaryExpression_in_relationalExpression1213 = new BitSet(new ulong[]{0x41C00500002UL});
		public static readonly BitSet _set_in_relationalExpression1235 = new BitSet(new ulong[]{0x42AE0C001002080UL});
		public static readonly BitSet _primaryExpression_in_relationalExpression1254 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _likeOperator_in_relationalExpression1263 = new BitSet(new ulong[]{0x20E00000000000UL});
		public static readonly BitSet _constant_in_relationalExpression1266 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _constant_in_primaryExpression1303 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _qualifiedName_in_primaryExpression1308 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _PREVIOUS_in_primaryExpression1316 = new BitSet(new ulong[]{0x2000000000000UL});
		public static readonly BitSet _OPEN_in_primaryExpression1319 = new BitSet(new ulong[]{0x1000000UL});
		public static readonly BitSet _qualifiedName_in_primaryExpression1322 = new BitSet(new ulong[]{0x800UL});
		public static readonly BitSet _CLOSE_in_primaryExpression1324 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _OPEN_in_primaryExpression1330 = new BitSet(new ulong[]{0x42AE4C001006690UL});
		public static readonly BitSet _expression_in_primaryExpression1335 = new BitSet(new ulong[]{0x800UL});
		public static readonly BitSet _CLOSE_in_primaryExpression1338 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _set_in_primaryExpression1351 = new BitSet(new ulong[]{0x2000000000000UL});
		public static readonly BitSet _OPEN_in_primaryExpression1374 = new BitSet(new ulong[]{0x42AE0C001006690UL});
		public static readonly BitSet _eventExpression_in_primaryExpression1377 = new BitSet(new ulong[]{0x800UL});
		public static readonly BitSet _CLOSE_in_primaryExpression1380 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _OPEN_in_primaryExpression1386 = new BitSet(new ulong[]{0x1000000000000UL});
		public static readonly BitSet _conditionClause_in_primaryExpression1389 = new BitSet(new ulong[]{0x800UL});
		public static readonly BitSet _CLOSE_in_primaryExpression1391 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _identifier_in_qualifiedName1437 = new BitSet(new ulong[]{0x20002UL});
		public static readonly BitSet _DOT_in_qualifiedName1441 = new BitSet(new ulong[]{0x1000000UL});
		public static readonly BitSet _identifier_in_qualifiedName1444 = new BitSet(new ulong[]{0x20002UL});
		public static readonly BitSet _IDENT_in_identifier1459 = new BitSet(new ulong[]{0x2UL});
	}
	#endregion Follow sets

}
}
