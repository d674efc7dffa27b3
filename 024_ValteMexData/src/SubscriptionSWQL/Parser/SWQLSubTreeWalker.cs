using System;


using System.Globalization;
using System.Collections.Generic;

using System.Collections.Generic;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using ValteMex.Data.SubscriptionSWQL.AST;

namespace  ValteMex.Data.SubscriptionSWQL.Parser {
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.4")]
[System.CLSCompliant(false)]
public class SWQLSubTreeWalker : TreeParser
{
    internal static readonly string[] tokenNames = new string[] {
        "<invalid>", "<EOR>", "<DOWN>", "<UP>", "ADDED", "AND", "AS", "AVG", "BY", "CHANGED", "CHANGES", "CLOSE", "COMMA", "COUNT", "DELETED", "DIGIT", "DIGITS", "DOT", "EQ", "ESCqs", "GE", "GROUP", "GT", "HAVING", "IDENT", "ID_ANY_LETTER", "ID_LETTER", "ID_START_LETTER", "IN", "INCLUDE", "IS", "ISA", "IS_NOT_NULL", "IS_NULL", "LE", "LIKE", "LT", "LiteralText", "MAX", "MIN", "MINUS", "NE", "NOT", "NOT_IN", "NOT_LIKE", "NULL", "NUM_FLOAT", "NUM_INT", "ON", "OPEN", "OR", "PREVIOUS", "QUOTED_IDENT", "QUOTED_STRING", "RETROACTIVE", "SECONDS", "SOURCE", "SUBSCRIBE", "SUM", "TO", "WHEN", "WHERE", "WITHIN", "WS"
    };
    public const int EOF = -1;
    public const int ADDED = 4;
    public const int AND = 5;
    public const int AS = 6;
    public const int AVG = 7;
    public const int BY = 8;
    public const int CHANGED = 9;
    public const int CHANGES = 10;
    public const int CLOSE = 11;
    public const int COMMA = 12;
    public const int COUNT = 13;
    public const int DELETED = 14;
    public const int DIGIT = 15;
    public const int DIGITS = 16;
    public const int DOT = 17;
    public const int EQ = 18;
    public const int ESCqs = 19;
    public const int GE = 20;
    public const int GROUP = 21;
    public const int GT = 22;
    public const int HAVING = 23;
    public const int IDENT = 24;
    public const int ID_ANY_LETTER = 25;
    public const int ID_LETTER = 26;
    public const int ID_START_LETTER = 27;
    public const int IN = 28;
    public const int INCLUDE = 29;
    public const int IS = 30;
    public const int ISA = 31;
    public const int IS_NOT_NULL = 32;
    public const int IS_NULL = 33;
    public const int LE = 34;
    public const int LIKE = 35;
    public const int LT = 36;
    public const int LiteralText = 37;
    public const int MAX = 38;
    public const int MIN = 39;
    public const int MINUS = 40;
    public const int NE = 41;
    public const int NOT = 42;
    public const int NOT_IN = 43;
    public const int NOT_LIKE = 44;
    public const int NULL = 45;
    public const int NUM_FLOAT = 46;
    public const int NUM_INT = 47;
    public const int ON = 48;
    public const int OPEN = 49;
    public const int OR = 50;
    public const int PREVIOUS = 51;
    public const int QUOTED_IDENT = 52;
    public const int QUOTED_STRING = 53;
    public const int RETROACTIVE = 54;
    public const int SECONDS = 55;
    public const int SOURCE = 56;
    public const int SUBSCRIBE = 57;
    public const int SUM = 58;
    public const int TO = 59;
    public const int WHEN = 60;
    public const int WHERE = 61;
    public const int WITHIN = 62;
    public const int WS = 63;

	public SWQLSubTreeWalker(ITreeNodeStream input)
		: this(input, new RecognizerSharedState()) {
	}
	public SWQLSubTreeWalker(ITreeNodeStream input, RecognizerSharedState state)
		: base(input, state) {
	}

	public override string[] TokenNames {
		get { return SWQLSubTreeWalker.tokenNames; }
	}
	public override string GrammarFileName {
		get { return ".\\SWQLSubTreeWalker.g"; }
	}



    private static TimeSpan ParseWithinTimeSpan(string timeSpan)
    {
        return TimeSpan.ParseExact(timeSpan, withinTimeSpanFormats, CultureInfo.InvariantCulture);
    }

    private static readonly string[] withinTimeSpanFormats = new string[] { "d\\.h\\:m\\:s\\.FFFFFFF", "d\\.h\\:m\\:s",
                                                                            "h\\:m\\:s\\.FFFFFFF", "h\\:m\\:s" };


    // $ANTLR start "subscription"
    [GrammarRule("subscription")]
    public ValteMex.Data.SubscriptionSWQL.AST.SubscriptionQuery subscription()
    {

        ValteMex.Data.SubscriptionSWQL.AST.SubscriptionQuery ret = null;

        try 
    	{
            int alt1 = 3;
            int LA1_1 = input.LA(1);

            if ((LA1_1 == SUBSCRIBE))
            {
                switch ( input.LA(2) )
                {
                case TokenTypes.Down:
                    {
                    alt1 = 1;
                    }
                    break;
                case DOT:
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
                    {
                        NoViableAltException nvae =
                            new NoViableAltException("", 1, 1, input);

                        throw nvae;
                    }
                }

            }
            else 
            {
                NoViableAltException nvae =
                    new NoViableAltException("", 1, 0, input);

                throw nvae;
            }
            switch (alt1) 
            {
            case 1 :
                {
                	PushFollow(Follow._subscribeChanges_in_subscription60);
                	ValteMex.Data.SubscriptionSWQL.AST.ChangeSubscriptionQuery subscribeChanges1 = subscribeChanges();
                	PopFollow();

                	ret = subscribeChanges1;

                }
                break;
            case 2 :
                {
                	PushFollow(Follow._subscribeEvents_in_subscription67);
                	ValteMex.Data.SubscriptionSWQL.AST.EventSubscriptionQuery subscribeEvents2 = subscribeEvents();
                	PopFollow();

                	ret = subscribeEvents2;

                }
                break;
            case 3 :
                {
                	PushFollow(Follow._subscribeCondition_in_subscription75);
                	ValteMex.Data.SubscriptionSWQL.AST.ConditionSubscriptionQuery subscribeCondition3 = subscribeCondition();
                	PopFollow();

                	ret = subscribeCondition3;

                }
                break;

            }
		}
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "subscription"


    // $ANTLR start "subscribeChanges"
    [GrammarRule("subscribeChanges")]
    private ValteMex.Data.SubscriptionSWQL.AST.ChangeSubscriptionQuery subscribeChanges()
    {

        ValteMex.Data.SubscriptionSWQL.AST.ChangeSubscriptionQuery ret = null;

        CommonTree RETROACTIVE10 = null;
        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName4 = default(ValteMex.Data.SubscriptionSWQL.AST.QualifiedName);

        List<ValteMex.Data.SubscriptionSWQL.AST.IncludeExpression> includeClause5 = default(List<ValteMex.Data.SubscriptionSWQL.AST.IncludeExpression>);

        ValteMex.Data.SubscriptionSWQL.AST.Expression whenClause6 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        ValteMex.Data.SubscriptionSWQL.AST.WithinClause withinClause7 = default(ValteMex.Data.SubscriptionSWQL.AST.WithinClause);

        try 
    	{
            {
            	Match(input,SUBSCRIBE,Follow._SUBSCRIBE_in_subscribeChanges93); 
            	Match(input, TokenTypes.Down, null); 
            	Match(input,CHANGES,Follow._CHANGES_in_subscribeChanges95); 
            	Match(input,TO,Follow._TO_in_subscribeChanges97); 
            	PushFollow(Follow._qualifiedName_in_subscribeChanges99);
            	qualifiedName4 = qualifiedName();
            	PopFollow();

            	int alt2 = 2;
            	    try 
            	    {
            	    int LA2_1 = input.LA(1);

            	    if ((LA2_1 == INCLUDE))
            	    {
            	        alt2 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt2) 
            	{
            	    case 1 :
            	        {
            	        	PushFollow(Follow._includeClause_in_subscribeChanges101);
            	        	includeClause5 = includeClause();
            	        	PopFollow();


            	        }
            	        break;

            	}

            	int alt3 = 2;
            	    try 
            	    {
            	    int LA3_1 = input.LA(1);

            	    if ((LA3_1 == WHEN))
            	    {
            	        alt3 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt3) 
            	{
            	    case 1 :
            	        {
            	        	PushFollow(Follow._whenClause_in_subscribeChanges104);
            	        	whenClause6 = whenClause();
            	        	PopFollow();


            	        }
            	        break;

            	}

            	int alt4 = 2;
            	    try 
            	    {
            	    int LA4_1 = input.LA(1);

            	    if ((LA4_1 == RETROACTIVE))
            	    {
            	        alt4 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt4) 
            	{
            	    case 1 :
            	        {
            	        	RETROACTIVE10 = (CommonTree)Match(input,RETROACTIVE,Follow._RETROACTIVE_in_subscribeChanges107); 

            	        }
            	        break;

            	}

            	int alt5 = 2;
            	    try 
            	    {
            	    int LA5_1 = input.LA(1);

            	    if ((LA5_1 == WITHIN))
            	    {
            	        alt5 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt5) 
            	{
            	    case 1 :
            	        {
            	        	PushFollow(Follow._withinClause_in_subscribeChanges110);
            	        	withinClause7 = withinClause();
            	        	PopFollow();


            	        }
            	        break;

            	}


            	Match(input, TokenTypes.Up, null); 
            	 ret = new ChangeSubscriptionQuery(qualifiedName4, includeClause5, whenClause6, !String.IsNullOrEmpty(RETROACTIVE10 != null ? RETROACTIVE10.Text : null), withinClause7); 

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "subscribeChanges"


    // $ANTLR start "includeClause"
    [GrammarRule("includeClause")]
    private List<ValteMex.Data.SubscriptionSWQL.AST.IncludeExpression> includeClause()
    {

        List<ValteMex.Data.SubscriptionSWQL.AST.IncludeExpression> ret = null;

        SWQLSubTreeWalker.includeExpression_return includeExpression8 = default(SWQLSubTreeWalker.includeExpression_return);

        ret = new List<ValteMex.Data.SubscriptionSWQL.AST.IncludeExpression>();
    		
        try 
    	{
            {
            	Match(input,INCLUDE,Follow._INCLUDE_in_includeClause139); 
            	while (true) 
            	{
            	    int alt6 = 2;
            	    int LA6_1 = input.LA(1);

            	    if (((LA6_1 >= ADDED && LA6_1 <= AVG) || LA6_1 == CHANGED || LA6_1 == COUNT || LA6_1 == DELETED || LA6_1 == DOT || LA6_1 == EQ || LA6_1 == GE || LA6_1 == GT || LA6_1 == IDENT || (LA6_1 >= ISA && LA6_1 <= LT) || (LA6_1 >= MAX && LA6_1 <= MIN) || (LA6_1 >= NE && LA6_1 <= NOT) || (LA6_1 >= NOT_LIKE && LA6_1 <= ON) || (LA6_1 >= OR && LA6_1 <= PREVIOUS) || LA6_1 == QUOTED_STRING || LA6_1 == SUM))
            	    {
            	        alt6 = 1;
            	    }

            	    if (alt6 != 1)
            	    {
            	        break;
            	    }

            	    PushFollow(Follow._includeExpression_in_includeClause143);
            	    includeExpression8 = includeExpression();
            	    PopFollow();

            	    ret.Add(new IncludeExpression(includeExpression8 != null ? (includeExpression8.ret) : default(ValteMex.Data.SubscriptionSWQL.AST.Expression), includeExpression8 != null ? (includeExpression8.alias) : default(string)));
            	}

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "includeClause"


    private sealed class includeExpression_return : TreeRuleReturnScope<CommonTree>
    {
        public ValteMex.Data.SubscriptionSWQL.AST.Expression ret;
        public string alias;

        public includeExpression_return(SWQLSubTreeWalker grammar)
        {
        }
    };

    // $ANTLR start "includeExpression"
    [GrammarRule("includeExpression")]
    private SWQLSubTreeWalker.includeExpression_return includeExpression()
    {   
        SWQLSubTreeWalker.includeExpression_return retval = new SWQLSubTreeWalker.includeExpression_return(this);
        retval.Start = (CommonTree)input.LT(1);

        CommonTree IDENT9 = null;
        ValteMex.Data.SubscriptionSWQL.AST.Expression expression10 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);
        ValteMex.Data.SubscriptionSWQL.AST.Expression expression11 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        try 
    	{
            int alt7 = 2;
            int LA7_1 = input.LA(1);

            if ((LA7_1 == ADDED || LA7_1 == AND || LA7_1 == AVG || LA7_1 == CHANGED || LA7_1 == COUNT || LA7_1 == DELETED || LA7_1 == DOT || LA7_1 == EQ || LA7_1 == GE || LA7_1 == GT || LA7_1 == IDENT || (LA7_1 >= ISA && LA7_1 <= LT) || (LA7_1 >= MAX && LA7_1 <= MIN) || (LA7_1 >= NE && LA7_1 <= NOT) || (LA7_1 >= NOT_LIKE && LA7_1 <= ON) || (LA7_1 >= OR && LA7_1 <= PREVIOUS) || LA7_1 == QUOTED_STRING || LA7_1 == SUM))
            {
                alt7 = 1;
            }
            else if ((LA7_1 == AS))
            {
                alt7 = 2;
            }
            else 
            {
                NoViableAltException nvae =
                    new NoViableAltException("", 7, 0, input);

                throw nvae;
            }
            switch (alt7) 
            {
            case 1 :
                {
                	PushFollow(Follow._expression_in_includeExpression166);
                	expression10 = expression();
                	PopFollow();

                	retval.ret = expression10;
                	retval.alias = null;

                }
                break;
            case 2 :
                {
                	Match(input,AS,Follow._AS_in_includeExpression174); 
                	Match(input, TokenTypes.Down, null); 
                	PushFollow(Follow._expression_in_includeExpression178);
                	expression11 = expression();
                	PopFollow();

                	IDENT9 = (CommonTree)Match(input,IDENT,Follow._IDENT_in_includeExpression182); 

                	Match(input, TokenTypes.Up, null); 
                	 retval.ret = expression11; retval.alias = IDENT9 != null ? IDENT9.Text : null; 

                }
                break;

            }
           
        			
    	
        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "includeExpression"


    // $ANTLR start "whenClause"
    [GrammarRule("whenClause")]
    private ValteMex.Data.SubscriptionSWQL.AST.Expression whenClause()
    {

        ValteMex.Data.SubscriptionSWQL.AST.Expression ret = null;

        ValteMex.Data.SubscriptionSWQL.AST.Expression expression12 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        try 
    	{
            {
            	Match(input,WHEN,Follow._WHEN_in_whenClause201); 
            	Match(input, TokenTypes.Down, null); 
            	PushFollow(Follow._expression_in_whenClause203);
            	expression12 = expression();
            	PopFollow();

            	Match(input, TokenTypes.Up, null); 
            	 ret = expression12; 

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "whenClause"


    // $ANTLR start "withinClause"
    [GrammarRule("withinClause")]
    private ValteMex.Data.SubscriptionSWQL.AST.WithinClause withinClause()
    {

        ValteMex.Data.SubscriptionSWQL.AST.WithinClause ret = null;

        CommonTree NUM_INT13 = null;
        CommonTree QUOTED_STRING14 = null;

        try 
    	{
            int alt8 = 2;
            int LA8_1 = input.LA(1);

            if ((LA8_1 == WITHIN))
            {
                int LA8_2 = input.LA(2);

                if ((LA8_2 == NUM_INT))
                {
                    alt8 = 1;
                }
                else if ((LA8_2 == QUOTED_STRING))
                {
                    alt8 = 2;
                }
                else 
                {
                    NoViableAltException nvae =
                        new NoViableAltException("", 8, 1, input);

                    throw nvae;
                }
            }
            else 
            {
                NoViableAltException nvae =
                    new NoViableAltException("", 8, 0, input);

                throw nvae;
            }
            switch (alt8) 
            {
            case 1 :
                {
                	Match(input,WITHIN,Follow._WITHIN_in_withinClause221); 
                	NUM_INT13 = (CommonTree)Match(input,NUM_INT,Follow._NUM_INT_in_withinClause223); 
                	Match(input,SECONDS,Follow._SECONDS_in_withinClause225); 
                	 ret = new WithinClause(TimeSpan.FromSeconds(int.Parse(NUM_INT13 != null ? NUM_INT13.Text : null, CultureInfo.InvariantCulture))); 

                }
                break;
            case 2 :
                {
                	Match(input,WITHIN,Follow._WITHIN_in_withinClause232); 
                	QUOTED_STRING14 = (CommonTree)Match(input,QUOTED_STRING,Follow._QUOTED_STRING_in_withinClause234); 
                	 ret = new WithinClause(ParseWithinTimeSpan(QUOTED_STRING14 != null ? QUOTED_STRING14.Text : null)); 

                }
                break;

            }
            
        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "withinClause"


    // $ANTLR start "subscribeEvents"
    [GrammarRule("subscribeEvents")]
    private ValteMex.Data.SubscriptionSWQL.AST.EventSubscriptionQuery subscribeEvents()
    {

        ValteMex.Data.SubscriptionSWQL.AST.EventSubscriptionQuery ret = null;

        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName15 = default(ValteMex.Data.SubscriptionSWQL.AST.QualifiedName);

        ValteMex.Data.SubscriptionSWQL.AST.Expression whereClause16 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        List<ValteMex.Data.SubscriptionSWQL.AST.IncludeExpression> includeClause17 = default(List<ValteMex.Data.SubscriptionSWQL.AST.IncludeExpression>);

        try 
    	{
            {
            	Match(input,SUBSCRIBE,Follow._SUBSCRIBE_in_subscribeEvents251); 
            	PushFollow(Follow._qualifiedName_in_subscribeEvents253);
            	qualifiedName15 = qualifiedName();
            	PopFollow();

            	int alt9 = 2;
            	    try 
            	    {
            	    int LA9_1 = input.LA(1);

            	    if ((LA9_1 == INCLUDE))
            	    {
            	        alt9 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt9) 
            	{
            	    case 1 :
            	        {
            	        	PushFollow(Follow._includeClause_in_subscribeEvents255);
            	        	includeClause17 = includeClause();
            	        	PopFollow();


            	        }
            	        break;

            	}

            	int alt10 = 2;
            	    try 
            	    {
            	    int LA10_1 = input.LA(1);

            	    if ((LA10_1 == WHERE))
            	    {
            	        alt10 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt10) 
            	{
            	    case 1 :
            	        {
            	        	PushFollow(Follow._whereClause_in_subscribeEvents258);
            	        	whereClause16 = whereClause();
            	        	PopFollow();


            	        }
            	        break;

            	}

            	 ret = new EventSubscriptionQuery(qualifiedName15, whereClause16, includeClause17);

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "subscribeEvents"


    // $ANTLR start "subscribeCondition"
    [GrammarRule("subscribeCondition")]
    private ValteMex.Data.SubscriptionSWQL.AST.ConditionSubscriptionQuery subscribeCondition()
    {

        ValteMex.Data.SubscriptionSWQL.AST.ConditionSubscriptionQuery ret = null;

        ValteMex.Data.SubscriptionSWQL.AST.ConditionClause conditionClause18 = default(ValteMex.Data.SubscriptionSWQL.AST.ConditionClause);

        List<ValteMex.Data.SubscriptionSWQL.AST.IncludeExpression> includeClause19 = default(List<ValteMex.Data.SubscriptionSWQL.AST.IncludeExpression>);

        try 
    	{
            {
            	Match(input,SUBSCRIBE,Follow._SUBSCRIBE_in_subscribeCondition276); 
            	PushFollow(Follow._conditionClause_in_subscribeCondition278);
            	conditionClause18 = conditionClause();
            	PopFollow();

            	int alt11 = 2;
            	    try 
            	    {
            	    int LA11_1 = input.LA(1);

            	    if ((LA11_1 == INCLUDE))
            	    {
            	        alt11 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt11) 
            	{
            	    case 1 :
            	        {
            	        	PushFollow(Follow._includeClause_in_subscribeCondition280);
            	        	includeClause19 = includeClause();
            	        	PopFollow();


            	        }
            	        break;

            	}

            	 ret = new ConditionSubscriptionQuery(conditionClause18, includeClause19); 

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "subscribeCondition"


    // $ANTLR start "conditionClause"
    [GrammarRule("conditionClause")]
    private ValteMex.Data.SubscriptionSWQL.AST.ConditionClause conditionClause()
    {

        ValteMex.Data.SubscriptionSWQL.AST.ConditionClause ret = null;

        List<ValteMex.Data.SubscriptionSWQL.AST.SourceExpression> sources20 = default(List<ValteMex.Data.SubscriptionSWQL.AST.SourceExpression>);

        ValteMex.Data.SubscriptionSWQL.AST.Expression whereClause21 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        List<ValteMex.Data.SubscriptionSWQL.AST.PropertyExpression> groupByClause22 = default(List<ValteMex.Data.SubscriptionSWQL.AST.PropertyExpression>);

        ValteMex.Data.SubscriptionSWQL.AST.Expression havingClause23 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        try 
    	{
            {
            	Match(input,ON,Follow._ON_in_conditionClause299); 
            	Match(input, TokenTypes.Down, null); 
            	PushFollow(Follow._sources_in_conditionClause301);
            	sources20 = sources();
            	PopFollow();

            	int alt12 = 2;
            	    try 
            	    {
            	    int LA12_1 = input.LA(1);

            	    if ((LA12_1 == WHERE))
            	    {
            	        alt12 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt12) 
            	{
            	    case 1 :
            	        {
            	        	PushFollow(Follow._whereClause_in_conditionClause303);
            	        	whereClause21 = whereClause();
            	        	PopFollow();


            	        }
            	        break;

            	}

            	int alt13 = 2;
            	    try 
            	    {
            	    int LA13_1 = input.LA(1);

            	    if ((LA13_1 == GROUP))
            	    {
            	        alt13 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt13) 
            	{
            	    case 1 :
            	        {
            	        	PushFollow(Follow._groupByClause_in_conditionClause306);
            	        	groupByClause22 = groupByClause();
            	        	PopFollow();


            	        }
            	        break;

            	}

            	int alt14 = 2;
            	    try 
            	    {
            	    int LA14_1 = input.LA(1);

            	    if ((LA14_1 == HAVING))
            	    {
            	        alt14 = 1;
            	    }
            	    }
            	finally 
            	{
            	}
            	switch (alt14) 
            	{
            	    case 1 :
            	        {
            	        	PushFollow(Follow._havingClause_in_conditionClause309);
            	        	havingClause23 = havingClause();
            	        	PopFollow();


            	        }
            	        break;

            	}


            	Match(input, TokenTypes.Up, null); 
            	 ret = new ConditionClause(sources20, whereClause21, groupByClause22, havingClause23); 

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "conditionClause"


    // $ANTLR start "sources"
    [GrammarRule("sources")]
    private List<ValteMex.Data.SubscriptionSWQL.AST.SourceExpression> sources()
    {

        List<ValteMex.Data.SubscriptionSWQL.AST.SourceExpression> ret = null;

        ValteMex.Data.SubscriptionSWQL.AST.SourceExpression source24 = default(ValteMex.Data.SubscriptionSWQL.AST.SourceExpression);

        ret = new List<ValteMex.Data.SubscriptionSWQL.AST.SourceExpression>();
    		
        try 
    	{
            {
            	int cnt15 = 0;
            	while (true) 
            	{
            	    int alt15 = 2;
            	    int LA15_1 = input.LA(1);

            	    if ((LA15_1 == SOURCE))
            	    {
            	        alt15 = 1;
            	    }

            	    if (alt15 == 1)
            	    {
            	    	PushFollow(Follow._source_in_sources336);
            	    	source24 = source();
            	    	PopFollow();

            	    	ret.Add(source24);
            	    }
            	    else
            	    {
            	        if (cnt15 >= 1)
            	        {
            	            break;
            	        }

            	        EarlyExitException eee =
            	            new EarlyExitException(15, input);
            	        throw eee;
            	    }
            	    cnt15++;
            	}

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "sources"


    // $ANTLR start "source"
    [GrammarRule("source")]
    private ValteMex.Data.SubscriptionSWQL.AST.SourceExpression source()
    {

        ValteMex.Data.SubscriptionSWQL.AST.SourceExpression ret = null;

        CommonTree IDENT25 = null;
        CommonTree QUOTED_STRING26 = null;
        CommonTree IDENT27 = null;
        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName28 = default(ValteMex.Data.SubscriptionSWQL.AST.QualifiedName);

        ValteMex.Data.SubscriptionSWQL.AST.WithinClause withinClause29 = default(ValteMex.Data.SubscriptionSWQL.AST.WithinClause);

        ValteMex.Data.SubscriptionSWQL.AST.Expression expression30 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName31 = default(ValteMex.Data.SubscriptionSWQL.AST.QualifiedName);

        ValteMex.Data.SubscriptionSWQL.AST.WithinClause withinClause32 = default(ValteMex.Data.SubscriptionSWQL.AST.WithinClause);

        ValteMex.Data.SubscriptionSWQL.AST.Expression expression33 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        try 
    	{
            int alt23 = 2;
            int LA23_1 = input.LA(1);

            if ((LA23_1 == SOURCE))
            {
                int LA23_2 = input.LA(2);

                if ((LA23_2 == TokenTypes.Down))
                {
                    switch ( input.LA(3) )
                    {
                    case IDENT:
                    case DOT:
                        {
                        alt23 = 1;
                        }
                        break;
                    case QUOTED_STRING:
                        {
                        alt23 = 2;
                        }
                        break;
                    default:
                        {
                            NoViableAltException nvae =
                                new NoViableAltException("", 22, 2, input);

                            throw nvae;
                        }
                    }

                }
                else 
                {
                    NoViableAltException nvae =
                        new NoViableAltException("", 22, 1, input);

                    throw nvae;
                }
            }
            else 
            {
                NoViableAltException nvae =
                    new NoViableAltException("", 22, 0, input);

                throw nvae;
            }
            switch (alt23) 
            {
            case 1 :
                {
                	Match(input,SOURCE,Follow._SOURCE_in_source357); 
                	Match(input, TokenTypes.Down, null); 
                	PushFollow(Follow._qualifiedName_in_source359);
                	qualifiedName28 = qualifiedName();
                	PopFollow();

                	int alt16 = 2;
                	    try 
                	    {
                	    int LA16_1 = input.LA(1);

                	    if ((LA16_1 == IDENT))
                	    {
                	        alt16 = 1;
                	    }
                	    }
                	finally 
                	{
                	}
                	switch (alt16) 
                	{
                	    case 1 :
                	        {
                	        	IDENT25 = (CommonTree)Match(input,IDENT,Follow._IDENT_in_source361); 

                	        }
                	        break;

                	}

                	int alt17 = 2;
                	    try 
                	    {
                	    int LA17_1 = input.LA(1);

                	    if ((LA17_1 == WITHIN))
                	    {
                	        alt17 = 1;
                	    }
                	    }
                	finally 
                	{
                	}
                	switch (alt17) 
                	{
                	    case 1 :
                	        {
                	        	PushFollow(Follow._withinClause_in_source364);
                	        	withinClause29 = withinClause();
                	        	PopFollow();


                	        }
                	        break;

                	}

                	int alt18 = 2;
                	    try 
                	    {
                	    int LA18_1 = input.LA(1);

                	    if ((LA18_1 == ON))
                	    {
                	        alt18 = 1;
                	    }
                	    }
                	finally 
                	{
                	}
                	switch (alt18) 
                	{
                	    case 1 :
                	        {
                	        	Match(input,ON,Follow._ON_in_source368); 
                	        	PushFollow(Follow._expression_in_source370);
                	        	expression30 = expression();
                	        	PopFollow();


                	        }
                	        break;

                	}


                	Match(input, TokenTypes.Up, null); 
                	 ret = new ValteMex.Data.SubscriptionSWQL.AST.SourceExpression(new EntityExpression(qualifiedName28), IDENT25 != null ? IDENT25.Text : null, withinClause29, expression30); 

                }
                break;
            case 2 :
                {
                	Match(input,SOURCE,Follow._SOURCE_in_source381); 
                	Match(input, TokenTypes.Down, null); 
                	QUOTED_STRING26 = (CommonTree)Match(input,QUOTED_STRING,Follow._QUOTED_STRING_in_source383); 
                	PushFollow(Follow._qualifiedName_in_source385);
                	qualifiedName31 = qualifiedName();
                	PopFollow();

                	int alt19 = 2;
                	    try 
                	    {
                	    int LA19_1 = input.LA(1);

                	    if ((LA19_1 == IDENT))
                	    {
                	        alt19 = 1;
                	    }
                	    }
                	finally 
                	{
                	}
                	switch (alt19) 
                	{
                	    case 1 :
                	        {
                	        	IDENT27 = (CommonTree)Match(input,IDENT,Follow._IDENT_in_source387); 

                	        }
                	        break;

                	}

                	int alt20 = 2;
                	    try 
                	    {
                	    int LA20_1 = input.LA(1);

                	    if ((LA20_1 == WITHIN))
                	    {
                	        alt20 = 1;
                	    }
                	    }
                	finally 
                	{
                	}
                	switch (alt20) 
                	{
                	    case 1 :
                	        {
                	        	PushFollow(Follow._withinClause_in_source390);
                	        	withinClause32 = withinClause();
                	        	PopFollow();


                	        }
                	        break;

                	}

                	int alt21 = 2;
                	    try 
                	    {
                	    int LA21_1 = input.LA(1);

                	    if ((LA21_1 == ON))
                	    {
                	        alt21 = 1;
                	    }
                	    }
                	finally 
                	{
                	}
                	switch (alt21) 
                	{
                	    case 1 :
                	        {
                	        	Match(input,ON,Follow._ON_in_source394); 
                	        	PushFollow(Follow._expression_in_source396);
                	        	expression33 = expression();
                	        	PopFollow();


                	        }
                	        break;

                	}


                	Match(input, TokenTypes.Up, null); 
                	 ret = new ValteMex.Data.SubscriptionSWQL.AST.SourceExpression(new NestedSubscriptionExpression(QUOTED_STRING26 != null ? QUOTED_STRING26.Text : null, qualifiedName31), IDENT27 != null ? IDENT27.Text : null, withinClause32, expression33); 

                }
                break;

            }
            
        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "source"


    // $ANTLR start "whereClause"
    [GrammarRule("whereClause")]
    private ValteMex.Data.SubscriptionSWQL.AST.Expression whereClause()
    {

        ValteMex.Data.SubscriptionSWQL.AST.Expression ret = null;

        ValteMex.Data.SubscriptionSWQL.AST.Expression expression34 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        try 
    	{
            {
            	Match(input,WHERE,Follow._WHERE_in_whereClause417); 
            	Match(input, TokenTypes.Down, null); 
            	PushFollow(Follow._expression_in_whereClause419);
            	expression34 = expression();
            	PopFollow();

            	Match(input, TokenTypes.Up, null); 
            	 ret = expression34; 

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "whereClause"


    // $ANTLR start "groupByClause"
    [GrammarRule("groupByClause")]
    private List<ValteMex.Data.SubscriptionSWQL.AST.PropertyExpression> groupByClause()
    {

        List<ValteMex.Data.SubscriptionSWQL.AST.PropertyExpression> ret = null;

        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName35 = default(ValteMex.Data.SubscriptionSWQL.AST.QualifiedName);

        ret = new List<ValteMex.Data.SubscriptionSWQL.AST.PropertyExpression>();
    		
        try 
    	{
            {
            	Match(input,GROUP,Follow._GROUP_in_groupByClause443); 
            	Match(input,BY,Follow._BY_in_groupByClause445); 
            	while (true) 
            	{
            	    int alt24 = 2;
            	    int LA24_1 = input.LA(1);

            	    if ((LA24_1 == DOT || LA24_1 == IDENT))
            	    {
            	        alt24 = 1;
            	    }

            	    if (alt24 != 1)
            	    {
            	        break;
            	    }

            	    PushFollow(Follow._qualifiedName_in_groupByClause449);
            	    qualifiedName35 = qualifiedName();
            	    PopFollow();

            	    ret.Add(new PropertyExpression(qualifiedName35));
            	}

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "groupByClause"


    // $ANTLR start "havingClause"
    [GrammarRule("havingClause")]
    private ValteMex.Data.SubscriptionSWQL.AST.Expression havingClause()
    {

        ValteMex.Data.SubscriptionSWQL.AST.Expression ret = null;

        ValteMex.Data.SubscriptionSWQL.AST.Expression expression36 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        try 
    	{
            {
            	Match(input,HAVING,Follow._HAVING_in_havingClause469); 
            	PushFollow(Follow._expression_in_havingClause471);
            	expression36 = expression();
            	PopFollow();

            	 ret = expression36; 

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "havingClause"


    // $ANTLR start "expression"
    [GrammarRule("expression")]
    private ValteMex.Data.SubscriptionSWQL.AST.Expression expression()
    {

        ValteMex.Data.SubscriptionSWQL.AST.Expression ret = null;

        CommonTree op = null;
        ValteMex.Data.SubscriptionSWQL.AST.Expression expression37 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        ValteMex.Data.SubscriptionSWQL.AST.Expression expression38 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        ValteMex.Data.SubscriptionSWQL.AST.Expression expression39 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        ValteMex.Data.SubscriptionSWQL.AST.Expression expression40 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        ValteMex.Data.SubscriptionSWQL.AST.ConstantExpression constantExpression41 = default(ValteMex.Data.SubscriptionSWQL.AST.ConstantExpression);

        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName42 = default(ValteMex.Data.SubscriptionSWQL.AST.QualifiedName);

        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName43 = default(ValteMex.Data.SubscriptionSWQL.AST.QualifiedName);

        ValteMex.Data.SubscriptionSWQL.AST.Event event44 = ValteMex.Data.SubscriptionSWQL.AST.Event.Changed;

        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName45 = default(ValteMex.Data.SubscriptionSWQL.AST.QualifiedName);

        ValteMex.Data.SubscriptionSWQL.AST.Event event46 = ValteMex.Data.SubscriptionSWQL.AST.Event.Changed;

        ValteMex.Data.SubscriptionSWQL.AST.Expression expression47 = default(ValteMex.Data.SubscriptionSWQL.AST.Expression);

        ValteMex.Data.SubscriptionSWQL.AST.ConditionClause conditionClause48 = default(ValteMex.Data.SubscriptionSWQL.AST.ConditionClause);

        try 
    	{
            int alt25 = 9;
            switch ( input.LA(1) ) 
            {
            case AND:
            case EQ:
            case GE:
            case GT:
            case ISA:
            case LE:
            case LIKE:
            case LT:
            case NE:
            case NOT_LIKE:
            case OR:
            	{
                alt25 = 1;
                }
                break;
            case IS_NOT_NULL:
            case IS_NULL:
            case NOT:
            	{
                alt25 = 2;
                }
                break;
            case NULL:
            case NUM_FLOAT:
            case NUM_INT:
            case QUOTED_STRING:
            	{
                alt25 = 3;
                }
                break;
            case DOT:
            case IDENT:
            	{
                alt25 = 4;
                }
                break;
            case PREVIOUS:
            	{
                alt25 = 5;
                }
                break;
            case CHANGED:
            	{
                int LA25_6 = input.LA(2);

                if ((LA25_6 == TokenTypes.Down))
                {
                    alt25 = 6;
                }
                else if ((LA25_6 == EOF || (LA25_6 >= TokenTypes.Up && LA25_6 <= AVG) || LA25_6 == CHANGED || LA25_6 == COUNT || LA25_6 == DELETED || LA25_6 == DOT || LA25_6 == EQ || LA25_6 == GE || LA25_6 == GT || LA25_6 == IDENT || (LA25_6 >= ISA && LA25_6 <= LT) || (LA25_6 >= MAX && LA25_6 <= MIN) || (LA25_6 >= NE && LA25_6 <= NOT) || (LA25_6 >= NOT_LIKE && LA25_6 <= ON) || (LA25_6 >= OR && LA25_6 <= PREVIOUS) || (LA25_6 >= QUOTED_STRING && LA25_6 <= RETROACTIVE) || LA25_6 == SUM || (LA25_6 >= WHEN && LA25_6 <= WITHIN)))
                {
                    alt25 = 7;
                }
                else 
                {
                    NoViableAltException nvae =
                        new NoViableAltException("", 24, 6, input);

                    throw nvae;
                }
                }
                break;
            case ADDED:
            	{
                int LA25_7 = input.LA(2);

                if ((LA25_7 == TokenTypes.Down))
                {
                    alt25 = 6;
                }
                else if ((LA25_7 == EOF || (LA25_7 >= TokenTypes.Up && LA25_7 <= AVG) || LA25_7 == CHANGED || LA25_7 == COUNT || LA25_7 == DELETED || LA25_7 == DOT || LA25_7 == EQ || LA25_7 == GE || LA25_7 == GT || LA25_7 == IDENT || (LA25_7 >= ISA && LA25_7 <= LT) || (LA25_7 >= MAX && LA25_7 <= MIN) || (LA25_7 >= NE && LA25_7 <= NOT) || (LA25_7 >= NOT_LIKE && LA25_7 <= ON) || (LA25_7 >= OR && LA25_7 <= PREVIOUS) || (LA25_7 >= QUOTED_STRING && LA25_7 <= RETROACTIVE) || LA25_7 == SUM || (LA25_7 >= WHEN && LA25_7 <= WITHIN)))
                {
                    alt25 = 7;
                }
                else 
                {
                    NoViableAltException nvae =
                        new NoViableAltException("", 24, 7, input);

                    throw nvae;
                }
                }
                break;
            case DELETED:
            	{
                int LA25_8 = input.LA(2);

                if ((LA25_8 == TokenTypes.Down))
                {
                    alt25 = 6;
                }
                else if ((LA25_8 == EOF || (LA25_8 >= TokenTypes.Up && LA25_8 <= AVG) || LA25_8 == CHANGED || LA25_8 == COUNT || LA25_8 == DELETED || LA25_8 == DOT || LA25_8 == EQ || LA25_8 == GE || LA25_8 == GT || LA25_8 == IDENT || (LA25_8 >= ISA && LA25_8 <= LT) || (LA25_8 >= MAX && LA25_8 <= MIN) || (LA25_8 >= NE && LA25_8 <= NOT) || (LA25_8 >= NOT_LIKE && LA25_8 <= ON) || (LA25_8 >= OR && LA25_8 <= PREVIOUS) || (LA25_8 >= QUOTED_STRING && LA25_8 <= RETROACTIVE) || LA25_8 == SUM || (LA25_8 >= WHEN && LA25_8 <= WITHIN)))
                {
                    alt25 = 7;
                }
                else 
                {
                    NoViableAltException nvae =
                        new NoViableAltException("", 24, 8, input);

                    throw nvae;
                }
                }
                break;
            case AVG:
            case COUNT:
            case MAX:
            case MIN:
            case SUM:
            	{
                alt25 = 8;
                }
                break;
            case ON:
            	{
                alt25 = 9;
                }
                break;
            	default:
            	    {
            	        NoViableAltException nvae =
            	            new NoViableAltException("", 24, 0, input);

            	        throw nvae;
            	    }
            }

            switch (alt25) 
            {
            case 1 :
                {
                	op = (CommonTree)input.LT(1);
                	if (input.LA(1) == AND || input.LA(1) == EQ || input.LA(1) == GE || input.LA(1) == GT || input.LA(1) == ISA || (input.LA(1) >= LE && input.LA(1) <= LT) || input.LA(1) == NE || input.LA(1) == NOT_LIKE || input.LA(1) == OR) 
                	{
                	    input.Consume();
                	    state.errorRecovery = false;
                	}
                	else 
                	{
                	    MismatchedSetException mse = new MismatchedSetException(null,input);
                	    throw mse;
                	}

                	Match(input, TokenTypes.Down, null); 
                	PushFollow(Follow._expression_in_expression517);
                	expression37 = expression();
                	PopFollow();

                	PushFollow(Follow._expression_in_expression521);
                	expression38 = expression();
                	PopFollow();


                	Match(input, TokenTypes.Up, null); 
                	 ret = new BinaryExpression(TypeHelper.GetBinaryOperator(op != null ? op.Text : null), expression37, expression38); 

                }
                break;
            case 2 :
                {
                	op = (CommonTree)input.LT(1);
                	if ((input.LA(1) >= IS_NOT_NULL && input.LA(1) <= IS_NULL) || input.LA(1) == NOT) 
                	{
                	    input.Consume();
                	    state.errorRecovery = false;
                	}
                	else 
                	{
                	    MismatchedSetException mse = new MismatchedSetException(null,input);
                	    throw mse;
                	}

                	Match(input, TokenTypes.Down, null); 
                	PushFollow(Follow._expression_in_expression544);
                	expression39 = expression();
                	PopFollow();


                	Match(input, TokenTypes.Up, null); 
                	 ret = new UnaryExpression(TypeHelper.GetUnaryOperator(op != null ? op.Text : null), expression39); 

                }
                break;
            case 3 :
                {
                	PushFollow(Follow._constantExpression_in_expression556);
                	constantExpression41 = constantExpression();
                	PopFollow();

                	 ret = constantExpression41; 

                }
                break;
            case 4 :
                {
                	PushFollow(Follow._qualifiedName_in_expression563);
                	qualifiedName42 = qualifiedName();
                	PopFollow();

                	 ret = new PropertyExpression(qualifiedName42); 

                }
                break;
            case 5 :
                {
                	Match(input,PREVIOUS,Follow._PREVIOUS_in_expression571); 
                	Match(input, TokenTypes.Down, null); 
                	PushFollow(Follow._qualifiedName_in_expression573);
                	qualifiedName43 = qualifiedName();
                	PopFollow();


                	Match(input, TokenTypes.Up, null); 
                	 ret = new FunctionExpression("PREVIOUS", new PropertyExpression[] { new PropertyExpression(qualifiedName43) }); 

                }
                break;
            case 6 :
                {
                	PushFollow(Follow._event_in_expression582);
                	event44 = @event();
                	PopFollow();

                	Match(input, TokenTypes.Down, null); 
                	PushFollow(Follow._qualifiedName_in_expression584);
                	qualifiedName45 = qualifiedName();
                	PopFollow();


                	Match(input, TokenTypes.Up, null); 
                	 ret = new EventExpression(new PropertyExpression(qualifiedName45), event44); 

                }
                break;
            case 7 :
                {
                	PushFollow(Follow._event_in_expression592);
                	event46 = @event();
                	PopFollow();

                	 ret = new EventExpression(event46); 

                }
                break;
            case 8 :
                {
                	op = (CommonTree)input.LT(1);
                	if (input.LA(1) == AVG || input.LA(1) == COUNT || (input.LA(1) >= MAX && input.LA(1) <= MIN) || input.LA(1) == SUM) 
                	{
                	    input.Consume();
                	    state.errorRecovery = false;
                	}
                	else 
                	{
                	    MismatchedSetException mse = new MismatchedSetException(null,input);
                	    throw mse;
                	}

                	Match(input, TokenTypes.Down, null); 
                	PushFollow(Follow._expression_in_expression616);
                	expression47 = expression();
                	PopFollow();


                	Match(input, TokenTypes.Up, null); 
                	 ret = new FunctionExpression(op != null ? op.Text : null, new ValteMex.Data.SubscriptionSWQL.AST.Expression[] { expression47 }); 

                }
                break;
            case 9 :
                {
                	PushFollow(Follow._conditionClause_in_expression624);
                	conditionClause48 = conditionClause();
                	PopFollow();

                	 ret = conditionClause48; 

                }
                break;

            }
            
        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "expression"


    // $ANTLR start "event"
    [GrammarRule("event")]
    private ValteMex.Data.SubscriptionSWQL.AST.Event @event()
    {

        ValteMex.Data.SubscriptionSWQL.AST.Event ret = ValteMex.Data.SubscriptionSWQL.AST.Event.Changed;

        try 
    	{
            int alt26 = 3;
            switch ( input.LA(1) ) 
            {
            case CHANGED:
            	{
                alt26 = 1;
                }
                break;
            case ADDED:
            	{
                alt26 = 2;
                }
                break;
            case DELETED:
            	{
                alt26 = 3;
                }
                break;
            	default:
            	    {
            	        NoViableAltException nvae =
            	            new NoViableAltException("", 25, 0, input);

            	        throw nvae;
            	    }
            }

            switch (alt26) 
            {
            case 1 :
                {
                	Match(input,CHANGED,Follow._CHANGED_in_event641); 
                	 ret = Event.Changed; 

                }
                break;
            case 2 :
                {
                	Match(input,ADDED,Follow._ADDED_in_event648); 
                	 ret = Event.Added; 

                }
                break;
            case 3 :
                {
                	Match(input,DELETED,Follow._DELETED_in_event655); 
                	 ret = Event.Deleted; 

                }
                break;

            }
            
        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "event"


    // $ANTLR start "constantExpression"
    [GrammarRule("constantExpression")]
    private ValteMex.Data.SubscriptionSWQL.AST.ConstantExpression constantExpression()
    {

        ValteMex.Data.SubscriptionSWQL.AST.ConstantExpression ret = null;

        SWQLSubTreeWalker.constant_return constant49 = default(SWQLSubTreeWalker.constant_return);

        try 
    	{
            {
            	PushFollow(Follow._constant_in_constantExpression674);
            	constant49 = constant();
            	PopFollow();

            	 ret = new ConstantExpression(TypeHelper.GetValueType(constant49 != null ? constant49.type : 0), constant49 != null ? constant49.ret : default(string)); 

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "constantExpression"


    private sealed class constant_return : TreeRuleReturnScope<CommonTree>
    {
        public int type;
        public string ret;

        public constant_return(SWQLSubTreeWalker grammar)
        {
        }
    };

    // $ANTLR start "constant"
    [GrammarRule("constant")]
    private SWQLSubTreeWalker.constant_return constant()
    {   
        SWQLSubTreeWalker.constant_return retval = new SWQLSubTreeWalker.constant_return(this);
        retval.Start = (CommonTree)input.LT(1);

        CommonTree term = null;

        try 
    	{
            {
            	term = (CommonTree)input.LT(1);
            	if ((input.LA(1) >= NULL && input.LA(1) <= NUM_INT) || input.LA(1) == QUOTED_STRING) 
            	{
            	    input.Consume();
            	    state.errorRecovery = false;
            	}
            	else 
            	{
            	    MismatchedSetException mse = new MismatchedSetException(null,input);
            	    throw mse;
            	}

            	 retval.ret = term != null ? term.Text : null; retval.type = term != null ? term.Type : 0; 

            }

        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return retval;
    }
    // $ANTLR end "constant"


    // $ANTLR start "qualifiedName"
    [GrammarRule("qualifiedName")]
    private ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName()
    {

        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName ret = null;

        CommonTree IDENT50 = null;
        CommonTree IDENT51 = null;
        ValteMex.Data.SubscriptionSWQL.AST.QualifiedName qualifiedName52 = default(ValteMex.Data.SubscriptionSWQL.AST.QualifiedName);


        try 
    	{
            int alt27 = 2;
            int LA27_1 = input.LA(1);

            if ((LA27_1 == DOT))
            {
                alt27 = 1;
            }
            else if ((LA27_1 == IDENT))
            {
                alt27 = 2;
            }
            else 
            {
                NoViableAltException nvae =
                    new NoViableAltException("", 26, 0, input);

                throw nvae;
            }
            switch (alt27) 
            {
            case 1 :
                {
                	Match(input,DOT,Follow._DOT_in_qualifiedName734); 
                	Match(input, TokenTypes.Down, null); 
                	PushFollow(Follow._qualifiedName_in_qualifiedName738);
                	qualifiedName52 = qualifiedName();
                	PopFollow();

                	IDENT50 = (CommonTree)Match(input,IDENT,Follow._IDENT_in_qualifiedName740); 

                	Match(input, TokenTypes.Up, null); 
                	 ret = new QualifiedName(qualifiedName52, IDENT50 != null ? IDENT50.Text : null); 

                }
                break;
            case 2 :
                {
                	IDENT51 = (CommonTree)Match(input,IDENT,Follow._IDENT_in_qualifiedName749); 
                	 ret = new QualifiedName(IDENT51 != null ? IDENT51.Text : null); 

                }
                break;

            }
            
        }
        catch (RecognitionException re) 
    	{
            ReportError(re);
            Recover(input,re);
        }
        finally 
    	{
        }
        return ret;
    }
    // $ANTLR end "qualifiedName"

	#region Follow sets
	private static class Follow {
		public static readonly BitSet _subscribeChanges_in_subscription60 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _subscribeEvents_in_subscription67 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _subscribeCondition_in_subscription75 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _SUBSCRIBE_in_subscribeChanges93 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _CHANGES_in_subscribeChanges95 = new BitSet(new ulong[]{0x0800000000000000UL});
		public static readonly BitSet _TO_in_subscribeChanges97 = new BitSet(new ulong[]{0x0000000001020000UL});
		public static readonly BitSet _qualifiedName_in_subscribeChanges99 = new BitSet(new ulong[]{0x5040000020000008UL});
		public static readonly BitSet _includeClause_in_subscribeChanges101 = new BitSet(new ulong[]{0x5040000000000008UL});
		public static readonly BitSet _whenClause_in_subscribeChanges104 = new BitSet(new ulong[]{0x4040000000000008UL});
		public static readonly BitSet _RETROACTIVE_in_subscribeChanges107 = new BitSet(new ulong[]{0x4000000000000008UL});
		public static readonly BitSet _withinClause_in_subscribeChanges110 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _INCLUDE_in_includeClause139 = new BitSet(new ulong[]{0x042DF6DF815662F2UL});
		public static readonly BitSet _includeExpression_in_includeClause143 = new BitSet(new ulong[]{0x042DF6DF815662F2UL});
		public static readonly BitSet _expression_in_includeExpression166 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _AS_in_includeExpression174 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _expression_in_includeExpression178 = new BitSet(new ulong[]{0x0000000001000000UL});
		public static readonly BitSet _IDENT_in_includeExpression182 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _WHEN_in_whenClause201 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _expression_in_whenClause203 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _WITHIN_in_withinClause221 = new BitSet(new ulong[]{0x0000800000000000UL});
		public static readonly BitSet _NUM_INT_in_withinClause223 = new BitSet(new ulong[]{0x0080000000000000UL});
		public static readonly BitSet _SECONDS_in_withinClause225 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _WITHIN_in_withinClause232 = new BitSet(new ulong[]{0x0020000000000000UL});
		public static readonly BitSet _QUOTED_STRING_in_withinClause234 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _SUBSCRIBE_in_subscribeEvents251 = new BitSet(new ulong[]{0x0000000001020000UL});
		public static readonly BitSet _qualifiedName_in_subscribeEvents253 = new BitSet(new ulong[]{0x2000000020000002UL});
		public static readonly BitSet _includeClause_in_subscribeEvents255 = new BitSet(new ulong[]{0x2000000000000002UL});
		public static readonly BitSet _whereClause_in_subscribeEvents258 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _SUBSCRIBE_in_subscribeCondition276 = new BitSet(new ulong[]{0x0001000000000000UL});
		public static readonly BitSet _conditionClause_in_subscribeCondition278 = new BitSet(new ulong[]{0x0000000020000002UL});
		public static readonly BitSet _includeClause_in_subscribeCondition280 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _ON_in_conditionClause299 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _sources_in_conditionClause301 = new BitSet(new ulong[]{0x2000000000A00008UL});
		public static readonly BitSet _whereClause_in_conditionClause303 = new BitSet(new ulong[]{0x0000000000A00008UL});
		public static readonly BitSet _groupByClause_in_conditionClause306 = new BitSet(new ulong[]{0x0000000000800008UL});
		public static readonly BitSet _havingClause_in_conditionClause309 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _source_in_sources336 = new BitSet(new ulong[]{0x0100000000000002UL});
		public static readonly BitSet _SOURCE_in_source357 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _qualifiedName_in_source359 = new BitSet(new ulong[]{0x4001000001000008UL});
		public static readonly BitSet _IDENT_in_source361 = new BitSet(new ulong[]{0x4001000000000008UL});
		public static readonly BitSet _withinClause_in_source364 = new BitSet(new ulong[]{0x0001000000000008UL});
		public static readonly BitSet _ON_in_source368 = new BitSet(new ulong[]{0x042DF6DF815662B0UL});
		public static readonly BitSet _expression_in_source370 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _SOURCE_in_source381 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _QUOTED_STRING_in_source383 = new BitSet(new ulong[]{0x0000000001020000UL});
		public static readonly BitSet _qualifiedName_in_source385 = new BitSet(new ulong[]{0x4001000001000008UL});
		public static readonly BitSet _IDENT_in_source387 = new BitSet(new ulong[]{0x4001000000000008UL});
		public static readonly BitSet _withinClause_in_source390 = new BitSet(new ulong[]{0x0001000000000008UL});
		public static readonly BitSet _ON_in_source394 = new BitSet(new ulong[]{0x042DF6DF815662B0UL});
		public static readonly BitSet _expression_in_source396 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _WHERE_in_whereClause417 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _expression_in_whereClause419 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _GROUP_in_groupByClause443 = new BitSet(new ulong[]{0x0000000000000100UL});
		public static readonly BitSet _BY_in_groupByClause445 = new BitSet(new ulong[]{0x0000000001020002UL});
		public static readonly BitSet _qualifiedName_in_groupByClause449 = new BitSet(new ulong[]{0x0000000001020002UL});
		public static readonly BitSet _HAVING_in_havingClause469 = new BitSet(new ulong[]{0x042DF6DF815662B0UL});
		public static readonly BitSet _expression_in_havingClause471 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _set_in_expression491 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _expression_in_expression517 = new BitSet(new ulong[]{0x042DF6DF815662B0UL});
		public static readonly BitSet _expression_in_expression521 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _set_in_expression534 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _expression_in_expression544 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _constantExpression_in_expression556 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _qualifiedName_in_expression563 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _PREVIOUS_in_expression571 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _qualifiedName_in_expression573 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _event_in_expression582 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _qualifiedName_in_expression584 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _event_in_expression592 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _set_in_expression602 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _expression_in_expression616 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _conditionClause_in_expression624 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _CHANGED_in_event641 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _ADDED_in_event648 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _DELETED_in_event655 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _constant_in_constantExpression674 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _set_in_constant698 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _DOT_in_qualifiedName734 = new BitSet(new ulong[]{0x0000000000000004UL});
		public static readonly BitSet _qualifiedName_in_qualifiedName738 = new BitSet(new ulong[]{0x0000000001000000UL});
		public static readonly BitSet _IDENT_in_qualifiedName740 = new BitSet(new ulong[]{0x0000000000000008UL});
		public static readonly BitSet _IDENT_in_qualifiedName749 = new BitSet(new ulong[]{0x0000000000000002UL});
	}
	#endregion
}
} // namespace ValteMex.Data.SubscriptionSWQL.Parser
