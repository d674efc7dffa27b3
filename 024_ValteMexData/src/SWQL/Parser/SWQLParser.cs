using System;
using System.Collections.Generic;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using IList 		= System.Collections.IList;
using ArrayList 	= System.Collections.ArrayList;

namespace ValteMex.Data.SWQL.Parser
{
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.4")]
[System.CLSCompliant(false)]
internal partial class SWQLParser : Antlr.Runtime.Parser
{
    public const int EOF = -1;
    public const int T__121 = 121;
    public const int T__122 = 122;
    public const int T__123 = 123;
    public const int T__124 = 124;
    public const int T__125 = 125;
    public const int T__126 = 126;
    public const int ALIAS = 4;
    public const int ALL = 5;
    public const int AND = 6;
    public const int ANY = 7;
    public const int AS = 8;
    public const int ASCENDING = 9;
    public const int AUTO = 10;
    public const int AVG = 11;
    public const int BETWEEN = 12;
    public const int BITWISEAND = 13;
    public const int BITWISENOT = 14;
    public const int BITWISEOR = 15;
    public const int CASE = 16;
    public const int CASE2 = 17;
    public const int CLASS = 18;
    public const int CLOSE = 19;
    public const int CLOSE_BRACKET = 20;
    public const int COLON = 21;
    public const int COMMA = 22;
    public const int COMMENT = 23;
    public const int CONCAT = 24;
    public const int CONSTANT = 25;
    public const int COUNT = 26;
    public const int DESCENDING = 27;
    public const int DIGIT = 28;
    public const int DISTINCT = 29;
    public const int DIV = 30;
    public const int DOT = 31;
    public const int ELSE = 32;
    public const int END = 33;
    public const int EQ = 34;
    public const int ESCqs = 35;
    public const int EXISTS = 36;
    public const int EXPR_LIST = 37;
    public const int Exponent = 38;
    public const int FALSE = 39;
    public const int FILTER = 40;
    public const int FROM = 41;
    public const int FULL = 42;
    public const int FUNC = 43;
    public const int GE = 44;
    public const int GROUPBY = 45;
    public const int GROUPING_SET = 46;
    public const int GT = 47;
    public const int HAVING = 48;
    public const int IDENT = 49;
    public const int ID_ANY_LETTER = 50;
    public const int ID_LETTER = 51;
    public const int ID_START_LETTER = 52;
    public const int IN = 53;
    public const int INDEX_OP = 54;
    public const int INNER = 55;
    public const int INTO = 56;
    public const int IN_LIST = 57;
    public const int IS = 58;
    public const int ISA = 59;
    public const int IS_NOT_NULL = 60;
    public const int IS_NULL = 61;
    public const int JOIN = 62;
    public const int LE = 63;
    public const int LEFT = 64;
    public const int LIKE = 65;
    public const int LIMITATION = 66;
    public const int LT = 67;
    public const int LiteralText = 68;
    public const int MAX = 69;
    public const int METHOD_CALL = 70;
    public const int MIN = 71;
    public const int MINUS = 72;
    public const int MODULO = 73;
    public const int NE = 74;
    public const int NOT = 75;
    public const int NOT_BETWEEN = 76;
    public const int NOT_IN = 77;
    public const int NOT_LIKE = 78;
    public const int NULL = 79;
    public const int NUM_DOUBLE = 80;
    public const int NUM_FLOAT = 81;
    public const int NUM_INT = 82;
    public const int NUM_LONG = 83;
    public const int ON = 84;
    public const int OPEN = 85;
    public const int OPEN_BRACKET = 86;
    public const int OR = 87;
    public const int ORDERBY = 88;
    public const int OUTER = 89;
    public const int PARAM = 90;
    public const int PLUS = 91;
    public const int QUERY = 92;
    public const int QUOTED_IDENT = 93;
    public const int QUOTED_STRING = 94;
    public const int RANGE = 95;
    public const int RAW = 96;
    public const int RETURN = 97;
    public const int RIGHT = 98;
    public const int ROWS = 99;
    public const int ROW_STAR = 100;
    public const int SELECT = 101;
    public const int SELECT_FROM = 102;
    public const int SET = 103;
    public const int SOME = 104;
    public const int STAR = 105;
    public const int SUM = 106;
    public const int THEN = 107;
    public const int TO = 108;
    public const int TOP = 109;
    public const int TOTALROWS = 110;
    public const int TRUE = 111;
    public const int UNARY_MINUS = 112;
    public const int UNARY_PLUS = 113;
    public const int UNION = 114;
    public const int VECTOR_EXPR = 115;
    public const int WHEN = 116;
    public const int WHERE = 117;
    public const int WITH = 118;
    public const int WS = 119;
    public const int XML = 120;

    private ITreeAdaptor adaptor;

        public SWQLParser( ITokenStream input )
    		: this(input, new RecognizerSharedState())
    {
    }

    private readonly Stack<string> _paraphrases = new Stack<string>();


    public SWQLParser( ITokenStream input, RecognizerSharedState state )
    		: base(input, state)
    {
    		this.TreeAdaptor = new CommonTreeAdaptor();
    }
    public ITreeAdaptor TreeAdaptor
    {
            get { return adaptor; }
            set { adaptor = value; }
    }

    public override string[] TokenNames
    {
            get { return SWQLParser.tokenNames; }
    }

    public override string GrammarFileName
    {
            get { return "SWQL.g"; }
    }

    // $ANTLR start "statement"
    // SWQL.g:127:1: statement : selectStatement EOF ;
    [GrammarRule("statement")]
    public AstParserRuleReturnScope<object, IToken> statement()
    {
    		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
    		retval.Start = input.LT(1);

    		object root_0 = null;

    		IToken EOF2 = null;
    		AstParserRuleReturnScope<object, IToken> selectStatement1 = default(AstParserRuleReturnScope<object, IToken>);

    		object EOF2_tree=null;

    	try 
    	{
    	    	// SWQL.g:129:2: ( selectStatement EOF )
    	    	// SWQL.g:129:4: selectStatement EOF
    	    	{
    	    		root_0 = (object)adaptor.Nil();

    	    		PushFollow(Follow._selectStatement_in_statement676);
    	    		selectStatement1 = selectStatement();
    	    		PopFollow();
    	    		if (state.failed) return retval;
    	    		if ( state.backtracking == 0 ) adaptor.AddChild(root_0, selectStatement1.Tree);
    	    		EOF2 = (IToken)this.Match(input,EOF,Follow._EOF_in_statement678); if (state.failed) return retval;
    	    		if ( state.backtracking == 0 )
    	    		{EOF2_tree = (object)adaptor.Create(EOF2);
    	    		adaptor.AddChild(root_0, EOF2_tree);
    	    		}


    	    	}

    	    	retval.Stop = input.LT(-1);

    	    		if ( state.backtracking == 0 )
    	    	{
    	    			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    	    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);}
    	}

    	    catch (RecognitionException e)
    	    {
    	        throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
    	    }
    	finally 
    	{
        }
    	return retval;
    }
    // $ANTLR end "statement"

    // $ANTLR start "selectStatement"
    // SWQL.g:131:1: selectStatement : queryRule ;
    [GrammarRule("selectStatement")]
    private AstParserRuleReturnScope<object, IToken> selectStatement()
    {
    		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
    		retval.Start = input.LT(1);

    		object root_0 = null;

    		AstParserRuleReturnScope<object, IToken> queryRule3 = default(AstParserRuleReturnScope<object, IToken>);


    	try 
    	{
    	    	// SWQL.g:132:2: ( queryRule )
    	    	// SWQL.g:132:4: queryRule
    	    	{
    	    		root_0 = (object)adaptor.Nil();

    	    		PushFollow(Follow._queryRule_in_selectStatement692);
    	    		queryRule3 = queryRule();
    	    		PopFollow();
    	    		if (state.failed) return retval;
    	    		if ( state.backtracking == 0 ) adaptor.AddChild(root_0, queryRule3.Tree);

    	    	}

    	    	retval.Stop = input.LT(-1);

    	    		if ( state.backtracking == 0 )
    	    	{
    	    			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    	    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);}
    	}

    	    catch (RecognitionException e)
    	    {
    	        throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
    	    }
    	finally 
    	{
        }
    	return retval;
    }
    // $ANTLR end "selectStatement"

    // $ANTLR start "union"
    // SWQL.g:144:1: union : UNION ( ALL )? OPEN queryRule CLOSE ;
    [GrammarRule("union")]
    private AstParserRuleReturnScope<object, IToken> union()
    {
    		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
    		retval.Start = input.LT(1);

    		object root_0 = null;

    		IToken UNION4 = null;
    		IToken ALL5 = null;
    		IToken OPEN6 = null;
    		IToken CLOSE8 = null;
    		AstParserRuleReturnScope<object, IToken> queryRule7 = default(AstParserRuleReturnScope<object, IToken>);

    		object UNION4_tree=null;
    		object ALL5_tree=null;

    	try 
    	{
    	    	// SWQL.g:145:2: ( UNION ( ALL )? OPEN queryRule CLOSE )
    	    	// SWQL.g:145:4: UNION ( ALL )? OPEN queryRule CLOSE
    	    	{
    	    		root_0 = (object)adaptor.Nil();

    	    		UNION4 = (IToken)this.Match(input,UNION,Follow._UNION_in_union704); if (state.failed) return retval;
    	    		if ( state.backtracking == 0 )
    	    		{UNION4_tree = (object)adaptor.Create(UNION4);
    	    		root_0 = (object)adaptor.BecomeRoot(UNION4_tree, root_0);
    	    		}
    	    		// SWQL.g:145:11: ( ALL )?
    	    		int alt5 = 2;
    	    		try 
    	    		{
    	    		    DebugEnterSubRule(5);
    	    		    int LA5_0 = input.LA(1);

    	    		    if ( (LA5_0 == ALL) )
    	    		    {
    	    		        alt5 = 1;
    	    		    }
    	    		}
    	        	finally 
    	        	{
    	        	    DebugExitSubRule(5);
    	        	}
    	        	switch (alt5) 
    	        	{
    	        	    case 1 :
    	        	        // SWQL.g:0:0: ALL
    	        	        {
    	        	        	ALL5 = (IToken)this.Match(input,ALL,Follow._ALL_in_union708); if (state.failed) return retval;
    	        	        	if ( state.backtracking == 0 )
    	        	        	{ALL5_tree = (object)adaptor.Create(ALL5);
    	        	        	adaptor.AddChild(root_0, ALL5_tree);
    	        	        	}

    	        	        }
    	        	        break;

    	        	}

    	        	OPEN6 = (IToken)this.Match(input,OPEN,Follow._OPEN_in_union712); if (state.failed) return retval;
    	        	PushFollow(Follow._queryRule_in_union715);
    	        	queryRule7 = queryRule();
    	        	PopFollow();
    	        	if (state.failed) return retval;
    	        	if ( state.backtracking == 0 ) adaptor.AddChild(root_0, queryRule7.Tree);
    	        	CLOSE8 = (IToken)this.Match(input,CLOSE,Follow._CLOSE_in_union717); if (state.failed) return retval;

    	    	}

    	    	retval.Stop = input.LT(-1);

    	    		if ( state.backtracking == 0 )
    	    	{
    	    			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    	    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);}
    	}

    	    catch (RecognitionException e)
    	    {
    	        throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
    	    }
    	finally 
    	{
        }
    	return retval;
    }
    // $ANTLR end "union"

    // $ANTLR start "queryRule"
    // SWQL.g:156:1: queryRule : s= selectFrom (w= whereClause )? (g= groupByClause )? ( union )* (o= orderByClause )? ( withClause )* (r= returnClause )? -> ^( QUERY $s ( $w )? ( $g )? ( union )* ( $o )? ( withClause )* ( $r )? ) ;
    [GrammarRule("queryRule")]
    private AstParserRuleReturnScope<object, IToken> queryRule()
    {
    		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
    		retval.Start = input.LT(1);

    		object root_0 = null;

    		AstParserRuleReturnScope<object, IToken> selectFrom9 = default(AstParserRuleReturnScope<object, IToken>);
    		AstParserRuleReturnScope<object, IToken> whereClause10 = default(AstParserRuleReturnScope<object, IToken>);
    		AstParserRuleReturnScope<object, IToken> groupByClause11 = default(AstParserRuleReturnScope<object, IToken>);
    		AstParserRuleReturnScope<object, IToken> union12 = default(AstParserRuleReturnScope<object, IToken>);
    		AstParserRuleReturnScope<object, IToken> orderByClause13 = default(AstParserRuleReturnScope<object, IToken>);
    		AstParserRuleReturnScope<object, IToken> returnClause14 = default(AstParserRuleReturnScope<object, IToken>);
    		AstParserRuleReturnScope<object, IToken> withClause15 = default(AstParserRuleReturnScope<object, IToken>);
    		RewriteRuleSubtreeStream stream_whereClause = new RewriteRuleSubtreeStream(adaptor, "rule whereClause");
    		RewriteRuleSubtreeStream stream_selectFrom = new RewriteRuleSubtreeStream(adaptor, "rule selectFrom");
    		RewriteRuleSubtreeStream stream_returnClause = new RewriteRuleSubtreeStream(adaptor, "rule returnClause");
    		RewriteRuleSubtreeStream stream_groupByClause = new RewriteRuleSubtreeStream(adaptor, "rule groupByClause");
    		RewriteRuleSubtreeStream stream_union = new RewriteRuleSubtreeStream(adaptor, "rule union");
    		RewriteRuleSubtreeStream stream_orderByClause = new RewriteRuleSubtreeStream(adaptor, "rule orderByClause");
    		RewriteRuleSubtreeStream stream_withClause = new RewriteRuleSubtreeStream(adaptor, "rule withClause");
    	try 
    	{
    	    	// SWQL.g:157:2: (s= selectFrom (w= whereClause )? (g= groupByClause )? ( union )* (o= orderByClause )? ( withClause )* (r= returnClause )? -> ^( QUERY $s ( $w )? ( $g )? ( union )* ( $o )? ( withClause )* ( $r )? ) )
    	    	// SWQL.g:157:4: s= selectFrom (w= whereClause )? (g= groupByClause )? ( union )* (o= orderByClause )? ( withClause )* (r= returnClause )?
    	    	{
    	    		PushFollow(Follow._selectFrom_in_queryRule732);
    	    		selectFrom9 = selectFrom();
    	    		PopFollow();
    	    		if (state.failed) return retval;
    	    		if ( state.backtracking == 0 ) stream_selectFrom.Add(selectFrom9.Tree);
    	    		// SWQL.g:158:2: ( whereClause )?
    	    		int alt6 = 2;
    	    		try 
    	    		{
    	    		    DebugEnterSubRule(6);
    	    		    int LA6_0 = input.LA(1);

    	    		    if ( (LA6_0 == WHERE) )
    	    		    {
    	    		        alt6 = 1;
    	    		    }
    	    		}
    	        	finally 
    	        	{
    	        	    DebugExitSubRule(6);
    	        	}
    	        	switch (alt6) 
    	        	{
    	        	    case 1 :
    	        	        // SWQL.g:0:0: whereClause
    	        	        {
    	        	        	PushFollow(Follow._whereClause_in_queryRule736);
    	        	        	whereClause10 = whereClause();
    	        	        	PopFollow();
    	        	        	if (state.failed) return retval;
    	        	        	if ( state.backtracking == 0 ) stream_whereClause.Add(whereClause10.Tree);

    	        	        }
    	        	        break;

    	        	}

    	        	// SWQL.g:159:2: ( groupByClause )?
    	        	int alt7 = 2;
    	        	try 
    	        	{
    	        	    DebugEnterSubRule(7);
    	        	    int LA7_0 = input.LA(1);

    	        	    if ( (LA7_0 == T__124) )
    	        	    {
    	        	        alt7 = 1;
    	        	    }
    	        	}
    	        	finally 
    	        	{
    	        	    DebugExitSubRule(7);
    	        	}
    	        	switch (alt7) 
    	        	{
    	        	    case 1 :
    	        	        // SWQL.g:0:0: groupByClause
    	        	        {
    	        	        	PushFollow(Follow._groupByClause_in_queryRule741);
    	        	        	groupByClause11 = groupByClause();
    	        	        	PopFollow();
    	        	        	if (state.failed) return retval;
    	        	        	if ( state.backtracking == 0 ) stream_groupByClause.Add(groupByClause11.Tree);

    	        	        }
    	        	        break;

    	        	}

    	        	// SWQL.g:160:2: ( union )*
    	        	try 
    	        	{
    	        		DebugEnterSubRule(8);
    	        		while (true)
    	        		{
    	        			int alt8 = 2;
    	        			try 
    	        			{
    	        				int LA8_0 = input.LA(1);

    	        				if ( (LA8_0 == UNION) )
    	        				{
    	        				    alt8 = 1;
    	        				}
    	        			}
    	        			finally 
    	        			{
    	        			}
    	        			if ( alt8 != 1 )
    	        				break;

    	        			DebugEnterAlt(1);
    	        			// SWQL.g:0:0: union
    	        			{
    	        				PushFollow(Follow._union_in_queryRule745);
    	        				union12 = union();
    	        				PopFollow();
    	        				if (state.failed) return retval;
    	        				if ( state.backtracking == 0 ) stream_union.Add(union12.Tree);

    	        			}
    	        		}

    	        	}
    			finally 
    			{
    				DebugExitSubRule(8);
    			}

    	        	// SWQL.g:161:2: ( orderByClause )?
    	        	int alt9 = 2;
    	        	try 
    	        	{
    	        	    DebugEnterSubRule(9);
    	        	    int LA9_0 = input.LA(1);

    	        	    if ( (LA9_0 == T__125) )
    	        	    {
    	        	        alt9 = 1;
    	        	    }
    	        	}
    	        	finally 
    	        	{
    	        	    DebugExitSubRule(9);
    	        	}
    	        	switch (alt9) 
    	        	{
    	        	    case 1 :
    	        	        // SWQL.g:0:0: orderByClause
    	        	        {
    	        	        	PushFollow(Follow._orderByClause_in_queryRule751);
    	        	        	orderByClause13 = orderByClause();
    	        	        	PopFollow();
    	        	        	if (state.failed) return retval;
    	        	        	if ( state.backtracking == 0 ) stream_orderByClause.Add(orderByClause13.Tree);

    	        	        }
    	        	        break;

    	        	}

    	        	// SWQL.g:162:2: ( withClause )*
    	        	try 
    	        	{
    	        		DebugEnterSubRule(10);
    	        		while (true)
    	        		{
    	        			int alt10 = 2;
    	        			try 
    	        			{
    	        				int LA10_0 = input.LA(1);

    	        				if ( (LA10_0 == WITH) )
    	        				{
    	        				    alt10 = 1;
    	        				}
    	        			}
    	        			finally 
    	        			{
    	        			}
    	        			if ( alt10 != 1 )
    	        				break;

    	        			DebugEnterAlt(1);
    	        			// SWQL.g:0:0: withClause
    	        			{
    	        				PushFollow(Follow._withClause_in_queryRule755);
    	        				withClause15 = withClause();
    	        				PopFollow();
    	        				if (state.failed) return retval;
    	        				if ( state.backtracking == 0 ) stream_withClause.Add(withClause15.Tree);

    	        			}
    	        		}

    	        	}
    			finally 
    			{
    				DebugExitSubRule(10);
    			}

    	        	// SWQL.g:163:2: ( returnClause )?
    	        	int alt11 = 2;
    	        	try 
    	        	{
    	        	    DebugEnterSubRule(11);
    	        	    int LA11_0 = input.LA(1);

    	        	    if ( (LA11_0 == RETURN) )
    	        	    {
    	        	        alt11 = 1;
    	        	    }
    	        	}
    	        	finally 
    	        	{
    	        	    DebugExitSubRule(11);
    	        	}
    	        	switch (alt11) 
    	        	{
    	        	    case 1 :
    	        	        // SWQL.g:0:0: returnClause
    	        	        {
    	        	        	PushFollow(Follow._returnClause_in_queryRule761);
    	        	        	returnClause14 = returnClause();
    	        	        	PopFollow();
    	        	        	if (state.failed) return retval;
    	        	        	if ( state.backtracking == 0 ) stream_returnClause.Add(returnClause14.Tree);

    	        	        }
    	        	        break;

    	        	}



    	        	// AST REWRITE
    	        	// elements:          union, withClause, s, w, g, o, r
    	        	// token labels:      
    	        	// rule labels:       retval, r, s, w, g, o
    	        	// token list labels: 
    	        	// rule list labels:  
    	        	// wildcard labels: 
    	        	if ( state.backtracking == 0 ) {
    	        	retval.Tree = root_0;
    	        	RewriteRuleSubtreeStream stream_r = new RewriteRuleSubtreeStream(adaptor, "rule r", returnClause14!=null?returnClause14.Tree:null);
    	        	RewriteRuleSubtreeStream stream_s = new RewriteRuleSubtreeStream(adaptor, "rule s", selectFrom9!=null?selectFrom9.Tree:null);
    	        	RewriteRuleSubtreeStream stream_w = new RewriteRuleSubtreeStream(adaptor, "rule w", whereClause10!=null?whereClause10.Tree:null);
    	        	RewriteRuleSubtreeStream stream_g = new RewriteRuleSubtreeStream(adaptor, "rule g", groupByClause11!=null?groupByClause11.Tree:null);
    	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null?retval.Tree:null);
    	        	RewriteRuleSubtreeStream stream_o = new RewriteRuleSubtreeStream(adaptor, "rule o", orderByClause13!=null?orderByClause13.Tree:null);

    	        	root_0 = (object)adaptor.Nil();
    	        	// 164:2: -> ^( QUERY $s ( $w )? ( $g )? ( union )* ( $o )? ( withClause )* ( $r )? )
    	        	{
    	        	    // SWQL.g:165:3: ^( QUERY $s ( $w )? ( $g )? ( union )* ( $o )? ( withClause )* ( $r )? )
    	        	    {
    	        	    object root_1 = (object)adaptor.Nil();
    	        	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(QUERY, "QUERY"), root_1);

    	        	    adaptor.AddChild(root_1, stream_s.NextTree());
    	        	    // SWQL.g:166:3: ( whereClause )?
    	        	    if ( stream_w.HasNext )
    	        	        adaptor.AddChild(root_1, stream_w.NextTree());
    	        	    stream_w.Reset();
    	        	    // SWQL.g:167:3: ( groupByClause )?
    	        	    if ( stream_g.HasNext )
    	        	        adaptor.AddChild(root_1, stream_g.NextTree());
    	        	    stream_g.Reset();
    	        	    // SWQL.g:168:3: ( union )*
    	        	    while ( stream_union.HasNext )
    	        	        adaptor.AddChild(root_1, stream_union.NextTree());
    	        	    stream_union.Reset();
    	        	    // ( orderByClause )?
    	        	    if ( stream_o.HasNext )
    	        	        adaptor.AddChild(root_1, stream_o.NextTree());
    	        	    stream_o.Reset();
    	        	    // SWQL.g:169:3: ( withClause )*
    	        	    while ( stream_withClause.HasNext )
    	        	        adaptor.AddChild(root_1, stream_withClause.NextTree());
    	        	    stream_withClause.Reset();
    	        	    // SWQL.g:170:7: ( $r )?
    	        	    if ( stream_r.HasNext )
    	        	        adaptor.AddChild(root_1, stream_r.NextTree());
    	        	    stream_r.Reset();

    	        	    adaptor.AddChild(root_0, root_1);
    	        	    }

    	        	}

    	        	retval.Tree = root_0;}
    	    	}

    	    	retval.Stop = input.LT(-1);

    	    		if ( state.backtracking == 0 )
    	    	{
    	    			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    	    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);}
    	}

    	    catch (RecognitionException e)
    	    {
    	        throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
    	    }
    	finally 
    	{
        }
    	return retval;
    }
    // $ANTLR end "queryRule"

    // $ANTLR start "selectFrom"
    // SWQL.g:180:1: selectFrom : s= selectClause f= fromClause -> $f $s ;
    [GrammarRule("selectFrom")]
    private AstParserRuleReturnScope<object, IToken> selectFrom()
    {
    		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
    		retval.Start = input.LT(1);

    		object root_0 = null;

    		AstParserRuleReturnScope<object, IToken> s = default(AstParserRuleReturnScope<object, IToken>);
    		AstParserRuleReturnScope<object, IToken> f = default(AstParserRuleReturnScope<object, IToken>);
    		RewriteRuleSubtreeStream stream_fromClause = new RewriteRuleSubtreeStream(adaptor, "rule fromClause");
    		RewriteRuleSubtreeStream stream_selectClause = new RewriteRuleSubtreeStream(adaptor, "rule selectClause");
    	try 
    	{
    	    	// SWQL.g:181:5: (s= selectClause f= fromClause -> $f $s )
    	    	// SWQL.g:182:5: s= selectClause f= fromClause
    	    	{
    	    		PushFollow(Follow._selectClause_in_selectFrom811);
    	    		s = selectClause();
    	    		PopFollow();
    	    		if (state.failed) return retval;
    	    		if ( state.backtracking == 0 ) stream_selectClause.Add(s.Tree);
    	    		PushFollow(Follow._fromClause_in_selectFrom815);
    	    		f = fromClause();
    	    		PopFollow();
    	    		if (state.failed) return retval;
    	    		if ( state.backtracking == 0 ) stream_fromClause.Add(f.Tree);
    	    		if ( state.backtracking == 0 )
    	    		{
    	    		   if(f.Tree == null) throw new SWQLSyntaxException("FROM expected"); 
    	    		}


    	    		// AST REWRITE
    	    		// elements:          f, s
    	    		// token labels:      
    	    		// rule labels:       retval, s, f
    	    		// token list labels: 
    	    		// rule list labels:  
    	    		// wildcard labels: 
    	    		if ( state.backtracking == 0 ) {
    	    		retval.Tree = root_0;
    	    		RewriteRuleSubtreeStream stream_s = new RewriteRuleSubtreeStream(adaptor, "rule s", s!=null?s.Tree:null);
    	    		RewriteRuleSubtreeStream stream_f = new RewriteRuleSubtreeStream(adaptor, "rule f", f!=null?f.Tree:null);
    	    		RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null?retval.Tree:null);

    	    		root_0 = (object)adaptor.Nil();
    	    		// 185:5: -> $f $s
    	    		{
    	    		    adaptor.AddChild(root_0, stream_f.NextTree());
    	    		    adaptor.AddChild(root_0, stream_s.NextTree());

    	    		}

    	    		retval.Tree = root_0;}
    	    	}

    	    	retval.Stop = input.LT(-1);

    	    		if ( state.backtracking == 0 )
    	    	{
    	    			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    	    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);}
    	}

    	    catch (RecognitionException e)
    	    {
    	        throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
    	    }
    	finally 
    	{
        }
    	return retval;
    }
    // $ANTLR end "selectFrom"

    // $ANTLR start "selectClause"
    // SWQL.g:209:1: selectClause : SELECT ( DISTINCT )? ( topClause )? selectedPropertiesList ;
    [GrammarRule("selectClause")]
    private AstParserRuleReturnScope<object, IToken> selectClause()
    {
    		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
    		retval.Start = input.LT(1);

    		object root_0 = null;

    		IToken SELECT16 = null;
    		IToken DISTINCT17 = null;
    		AstParserRuleReturnScope<object, IToken> topClause18 = default(AstParserRuleReturnScope<object, IToken>);
    		AstParserRuleReturnScope<object, IToken> selectedPropertiesList19 = default(AstParserRuleReturnScope<object, IToken>);

    		object SELECT16_tree=null;
    		object DISTINCT17_tree=null;
    		 bool inComment = false; 
    	try 
    	{
    	    	// SWQL.g:211:5: ( SELECT ( DISTINCT )? ( topClause )? selectedPropertiesList )
    	    	// SWQL.g:212:5: SELECT ( DISTINCT )? ( topClause )? selectedPropertiesList
    	    	{
    	    		root_0 = (object)adaptor.Nil();

    	    		SELECT16 = (IToken)this.Match(input,SELECT,Follow._SELECT_in_selectClause849); if (state.failed) return retval;
    	    		if ( state.backtracking == 0 )
    	    		{SELECT16_tree = (object)adaptor.Create(SELECT16);
    	    		root_0 = (object)adaptor.BecomeRoot(SELECT16_tree, root_0);
    	    		}
    	    		if ( state.backtracking == 0 )
    	    		{ inComment = true; _paraphrases.Push("in Select clause"); }
    	    		// SWQL.g:213:9: ( DISTINCT )?
    	    		int alt12 = 2;
    	    		try 
    	    		{
    	    		    DebugEnterSubRule(12);
    	    		    int LA12_0 = input.LA(1);

    	    		    if ( (LA12_0 == DISTINCT) )
    	    		    {
    	    		        alt12 = 1;
    	    		    }
    	    		}
    	        	finally 
    	        	{
    	        	    DebugExitSubRule(12);
    	        	}
    	        	switch (alt12) 
    	        	{
    	        	    case 1 :
    	        	        // SWQL.g:0:0: DISTINCT
    	        	        {
    	        	        	DISTINCT17 = (IToken)this.Match(input,DISTINCT,Follow._DISTINCT_in_selectClause859); if (state.failed) return retval;
    	        	        	if ( state.backtracking == 0 )
    	        	        	{DISTINCT17_tree = (object)adaptor.Create(DISTINCT17);
    	        	        	adaptor.AddChild(root_0, DISTINCT17_tree);
    	        	        	}

    	        	        }
    	        	        break;

    	        	}

    	        	// SWQL.g:214:6: ( topClause )?
    	        	int alt13 = 2;
    	        	try 
    	        	{
    	        	    DebugEnterSubRule(13);
    	        	    int LA13_0 = input.LA(1);

    	        	    if ( (LA13_0 == TOP) )
    	        	    {
    	        	        alt13 = 1;
    	        	    }
    	        	}
    	        	finally 
    	        	{
    	        	    DebugExitSubRule(13);
    	        	}
    	        	switch (alt13) 
    	        	{
    	        	    case 1 :
    	        	        // SWQL.g:0:0: topClause
    	        	        {
    	        	        	PushFollow(Follow._topClause_in_selectClause864);
    	        	        	topClause18 = topClause();
    	        	        	PopFollow();
    	        	        	if (state.failed) return retval;
    	        	        	if ( state.backtracking == 0 ) adaptor.AddChild(root_0, topClause18.Tree);

    	        	        }
    	        	        break;

    	        	}

    	        	PushFollow(Follow._selectedPropertiesList_in_selectClause870);
    	        	selectedPropertiesList19 = selectedPropertiesList();
    	        	PopFollow();
    	        	if (state.failed) return retval;
    	        	if ( state.backtracking == 0 ) adaptor.AddChild(root_0, selectedPropertiesList19.Tree);

    	    	}

    	    	retval.Stop = input.LT(-1);

    	    		if ( state.backtracking == 0 )
    	    	{
    	    			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
    	    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);}
    	    	if ( state.backtracking == 0 )
    	    	{ if(inComment) {_paraphrases.Pop();} }
    	}

    	    catch (RecognitionException e)
    	    {
    	        throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
    	    }
    	finally 
    	{
        }
    	return retval;
    }
    // $ANTLR end "selectClause"
}

}
