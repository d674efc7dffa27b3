#pragma warning disable 168, 219
#pragma warning disable 162

using Antlr.Runtime;
using Antlr.Runtime.Misc;
using Antlr.Runtime.Tree;

using System.Collections.Generic;

using ValteMex.Data.Utility;
using ValteMex.Data.SWQL.AST;

using System;

namespace ValteMex.Data.SWQL.Parser
{
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.4")]
[System.CLSCompliant(false)]
internal class SWQLTreeWalker : TreeParser
{
    internal static readonly string[] tokenNames = new string[]
    {
        "<invalid>", "<EOR>", "<DOWN>", "<UP>", "ALIAS", "ALL", "AND", "ANY", 
        "AS", "ASCENDING", "AUTO", "AVG", "BETWEEN", "BITWISEAND", "BITWISENOT", 
        "BITWISEOR", "CASE", "CASE2", "CLASS", "CLOSE", "CLOSE_BRACKET", "COLON", 
        "COMMA", "COMMENT", "CONCAT", "CONSTANT", "COUNT", "DESCENDING", "DIGIT", 
        "DISTINCT", "DIV", "DOT", "ELSE", "END", "EQ", "ESCqs", "EXISTS", "EXPR_LIST", 
        "Exponent", "FALSE", "FILTER", "FROM", "FULL", "FUNC", "GE", "GROUPBY", 
        "GROUPING_SET", "GT", "HAVING", "IDENT", "ID_ANY_LETTER", "ID_LETTER", 
        "ID_START_LETTER", "IN", "INDEX_OP", "INNER", "INTO", "IN_LIST", "IS", 
        "ISA", "IS_NOT_NULL", "IS_NULL", "JOIN", "LE", "LEFT", "LIKE", "LIMITATION", 
        "LT", "LiteralText", "MAX", "METHOD_CALL", "MIN", "MINUS", "MODULO", 
        "NE", "NOT", "NOT_BETWEEN", "NOT_IN", "NOT_LIKE", "NULL", "NUM_DOUBLE", 
        "NUM_FLOAT", "NUM_INT", "NUM_LONG", "ON", "OPEN", "OPEN_BRACKET", "OR", 
        "ORDERBY", "OUTER", "PARAM", "PLUS", "QUERY", "QUOTED_IDENT", "QUOTED_STRING", 
        "RANGE", "RAW", "RETURN", "RIGHT", "ROWS", "ROW_STAR", "SELECT", "SELECT_FROM", 
        "SET", "SOME", "STAR", "SUM", "THEN", "TO", "TOP", "TOTALROWS", "TRUE", 
        "UNARY_MINUS", "UNARY_PLUS", "UNION", "VECTOR_EXPR", "WHEN", "WHERE", 
        "WITH", "WS", "XML", "'ascending'", "'by'", "'descending'", "'group'", 
        "'order'", "'percent'"
    };
    public const int ALL = 5;
    public const int IDENT = 49;
    public const int METHOD_CALL = 70;
    public const int RETURN = 97;
    public const int TOP = 109;
    public const int CLOSE_BRACKET = 20;
    public const int SUM = 106;
    public const int IN_LIST = 57;
    public const int BITWISEOR = 15;
    public const int NOT_IN = 77;
    public const int VECTOR_EXPR = 115;
    public const int WITH = 118;
    public const int JOIN = 62;
    public const int STAR = 105;
    public const int ROW_STAR = 100;
    public const int NOT_LIKE = 78;
    public const int OPEN_BRACKET = 86;
    public const int EXPR_LIST = 37;
    public const int NUM_FLOAT = 81;
    public const int AUTO = 10;
    public const int INTO = 56;
    public const int SELECT = 101;
    public const int FROM = 41;
    public const int ON = 84;
    public const int SET = 103;
    public const int XML = 120;
    public const int RIGHT = 98;
    public const int GT = 47;
    public const int DIGIT = 28;
    public const int Exponent = 38;
    public const int MODULO = 73;
    public const int NUM_LONG = 83;
    public const int GE = 44;
    public const int EOF = -1;
    public const int THEN = 107;
    public const int INDEX_OP = 54;
    public const int DESCENDING = 27;
    public const int COLON = 21;
    public const int UNARY_PLUS = 113;
    public const int PARAM = 90;
    public const int ALIAS = 4;
    public const int UNION = 114;
    public const int MIN = 71;
    public const int WHERE = 117;
    public const int GROUPBY = 45;
    public const int COMMENT = 23;
    public const int QUOTED_IDENT = 93;
    public const int QUERY = 92;
    public const int RAW = 96;
    public const int IS = 58;
    public const int AS = 8;
    public const int ID_START_LETTER = 52;
    public const int NOT_BETWEEN = 76;
    public const int FULL = 42;
    public const int INNER = 55;
    public const int OR = 87;
    public const int ID_LETTER = 51;
    public const int NULL = 79;
    public const int NUM_INT = 82;
    public const int OUTER = 89;
    public const int DISTINCT = 29;
    public const int ESCqs = 35;
    public const int LiteralText = 68;
    public const int LT = 67;
    public const int MAX = 69;
    public const int CLOSE = 19;
    public const int CLASS = 18;
    public const int PLUS = 91;
    public const int ELSE = 32;
    public const int BETWEEN = 12;
    public const int CASE = 16;
    public const int ISA = 59;
    public const int LEFT = 64;
    public const int DIV = 30;
    public const int OPEN = 85;
    public const int FUNC = 43;
    public const int LE = 63;
    public const int RANGE = 95;
    public const int IS_NOT_NULL = 60;
    public const int ORDERBY = 88;
    public const int END = 33;
    public const int EXISTS = 36;
    public const int HAVING = 48;
    public const int IN = 53;
    public const int IS_NULL = 61;
    public const int BITWISEAND = 13;
    public const int AVG = 11;
    public const int CASE2 = 17;
    public const int COUNT = 26;
    public const int T__126 = 126;
    public const int UNARY_MINUS = 112;
    public const int CONSTANT = 25;
    public const int EQ = 34;
    public const int SOME = 104;
    public const int COMMA = 22;
    public const int ANY = 7;
    public const int FALSE = 39;
    public const int T__123 = 123;
    public const int FILTER = 40;
    public const int TRUE = 111;
    public const int LIMITATION = 66;
    public const int LIKE = 65;
    public const int ASCENDING = 9;
    public const int BITWISENOT = 14;
    public const int SELECT_FROM = 102;
    public const int TOTALROWS = 110;
    public const int WHEN = 116;
    public const int ROWS = 99;
    public const int MINUS = 72;
    public const int QUOTED_STRING = 94;
    public const int AND = 6;
    public const int NE = 74;
    public const int TO = 108;
    public const int CONCAT = 24;
    public const int T__121 = 121;
    public const int T__122 = 122;
    public const int T__124 = 124;
    public const int T__125 = 125;
    public const int DOT = 31;
    public const int GROUPING_SET = 46;
    public const int ID_ANY_LETTER = 50;
    public const int NOT = 75;
    public const int NUM_DOUBLE = 80;
    public const int WS = 119;

    protected readonly ListStack<selectStatement_scope> selectStatement_stack = new ListStack<selectStatement_scope>();
    protected readonly ListStack<singleSelectStatement_scope> singleSelectStatement_stack = new ListStack<singleSelectStatement_scope>();
    protected readonly ListStack<selectClause_scope> selectClause_stack = new ListStack<selectClause_scope>();
    protected readonly ListStack<fromClause_scope> fromClause_stack = new ListStack<fromClause_scope>();
    protected readonly ListStack<joinClause_scope> joinClause_stack = new ListStack<joinClause_scope>();
    protected readonly ListStack<namedParamList_scope> namedParamList_stack = new ListStack<namedParamList_scope>();
    protected readonly ListStack<expressionList_scope> expressionList_stack = new ListStack<expressionList_scope>();
    protected readonly ListStack<orderByClause_scope> orderByClause_stack = new ListStack<orderByClause_scope>();
    protected readonly ListStack<orderElement_scope> orderElement_stack = new ListStack<orderElement_scope>();
    protected readonly ListStack<rowWindowClause_scope> rowWindowClause_stack = new ListStack<rowWindowClause_scope>();
    protected readonly ListStack<searchedCaseExpression_scope> searchedCaseExpression_stack = new ListStack<searchedCaseExpression_scope>();
    protected readonly ListStack<simpleCaseExpression_scope> simpleCaseExpression_stack = new ListStack<simpleCaseExpression_scope>();

    private readonly Stack<string> _paraphrases = new Stack<string>();

    #region Constructors
    public SWQLTreeWalker(ITreeNodeStream input)
        : this(input, new RecognizerSharedState()) {
    }
    public SWQLTreeWalker(ITreeNodeStream input, RecognizerSharedState state)
        : base(input, state) {
    }
    #endregion Constructors

    #region Properties
    public override string[] TokenNames {
        get { return SWQLTreeWalker.tokenNames; }
    }

    public override string GrammarFileName {
        get { return "SWQLTreeWalker.g"; }
    }
    #endregion

    #region Rules

    [GrammarRule("selectStatement")]
    public QueryExpr selectStatement()
    {
        selectStatement_stack.Push(new selectStatement_scope(this));
        QueryExpr expr = default(QueryExpr);
        AST.SelectStatement singleQuery = default(AST.SelectStatement);

        selectStatement_stack.Peek().statements = new List<AST.SelectStatement>();

        try
        {
            int cnt1 = 0;
            while (true)
            {
                int alt1 = 2;
                int LA1_0 = input.LA(1);

                if ( (LA1_0 == QUERY) )
                {
                    alt1 = 1;
                }

                if (alt1 == 1)
                {
                    PushFollow(Follow._singleSelectStatement_in_selectStatement87);
                    singleQuery = this.singleSelectStatement();
                    PopFollow();
                    selectStatement_stack.Peek().statements.Add(singleQuery);
                }
                else
                {
                    if ( cnt1 >= 1 ) break;
                    throw new EarlyExitException( 1, input );
                }
                cnt1++;
            }

            expr = new AST.QueryExpr( selectStatement_stack.Peek().statements );
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        finally
        {
            selectStatement_stack.Pop();
        }
        return expr;
    }

    [GrammarRule("singleSelectStatement")]
    private AST.SelectStatement singleSelectStatement()
    {
        singleSelectStatement_stack.Push(new singleSelectStatement_scope(this));
        AST.SelectStatement queryNode = default(AST.SelectStatement);

        AST.FromClause fromClause1 = default(AST.FromClause);
        AST.SelectClause selectClause2 = default(AST.SelectClause);
        AST.WhereClause whereClause3 = default(AST.WhereClause);
        AST.GroupByClause groupByClause4 = default(AST.GroupByClause);
        AST.OrderByClause orderBy = default(AST.OrderByClause);
        AST.XmlReturnClause returnClause5 = default(AST.XmlReturnClause);

        singleSelectStatement_stack.Peek().unions = new List<AST.UnionClause>();
        singleSelectStatement_stack.Peek().withs = new List<AST.WithClause>();

        try
        {
            Match(input,QUERY,Follow._QUERY_in_singleSelectStatement116);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._fromClause_in_singleSelectStatement120);
            fromClause1 = this.fromClause();
            PopFollow();

            PushFollow(Follow._selectClause_in_singleSelectStatement124);
            selectClause2 = this.selectClause();
            PopFollow();

            int alt3 = 2;
            int LA3_0 = input.LA(1);

            if ( (LA3_0 == WHERE) )
            {
                alt3 = 1;
            }
            switch (alt3)
            {
                case 1 :
                    {
                        PushFollow(Follow._whereClause_in_singleSelectStatement128);
                        whereClause3 = this.whereClause();
                        PopFollow();
                    }
                    break;
            }

            int alt4 = 2;
            int LA4_0 = input.LA(1);

            if ( (LA4_0 == GROUPBY) )
            {
                alt4 = 1;
            }
            switch (alt4)
            {
                case 1 :
                    {
                        PushFollow(Follow._groupByClause_in_singleSelectStatement133);
                        groupByClause4 = this.groupByClause();
                        PopFollow();
                    }
                    break;
            }

            while (true)
            {
                int alt5 = 2;
                int LA5_0 = input.LA(1);

                if ( (LA5_0 == UNION) )
                {
                    alt5 = 1;
                }

                if (alt5 != 1)
                {
                    break;
                }

                PushFollow(Follow._union_in_singleSelectStatement136);
                union();
                PopFollow();
            }

            int alt6 = 2;
            int LA6_0 = input.LA(1);

            if ( (LA6_0 == ORDERBY) )
            {
                alt6 = 1;
            }
            switch (alt6)
            {
                case 1 :
                    {
                        PushFollow(Follow._orderByClause_in_singleSelectStatement141);
                        orderBy = this.orderByClause();
                        PopFollow();
                    }
                    break;
            }

            int alt7 = 2;
            int LA7_0 = input.LA(1);

            if ( (LA7_0 == WITH) )
            {
                int LA7_1 = input.LA(2);

                if ( (LA7_1 == ROWS) )
                {
                    alt7 = 1;
                }
            }
            switch (alt7)
            {
                case 1 :
                    {
                        PushFollow(Follow._rowWindowClause_in_singleSelectStatement146);
                        rowWindowClause();
                        PopFollow();
                    }
                    break;
            }

            while (true)
            {
                int alt8 = 2;
                int LA8_0 = input.LA(1);

                if ( (LA8_0 == WITH) )
                {
                    alt8 = 1;
                }

                if (alt8 != 1)
                {
                    break;
                }

                PushFollow(Follow._withClause_in_singleSelectStatement149);
                withClause();
                PopFollow();
            }

            int alt9 = 2;
            int LA9_0 = input.LA(1);

            if ( (LA9_0 == RETURN) )
            {
                alt9 = 1;
            }
            switch (alt9)
            {
                case 1 :
                    {
                        PushFollow(Follow._returnClause_in_singleSelectStatement154);
                        returnClause5 = this.returnClause();
                        PopFollow();
                    }
                    break;
            }

            Match(input, TokenTypes.Up, null);

            queryNode = new AST.SelectStatement(selectClause2, fromClause1, whereClause3, groupByClause4, orderBy, singleSelectStatement_stack.Peek().unions, singleSelectStatement_stack.Peek().withs, returnClause5, null, default(TypeInformation));
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        finally
        {
            singleSelectStatement_stack.Pop();
        }
        return queryNode;
    }

    [GrammarRule("whereClause")]
    private AST.WhereClause whereClause()
    {
        AST.WhereClause clause = default(AST.WhereClause);

        AST.SwqlExpression expression6 = default(AST.SwqlExpression);

        try
        {
            Match(input,WHERE,Follow._WHERE_in_whereClause176);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._expression_in_whereClause180);
            expression6 = this.expression();
            PopFollow();

            Match(input, TokenTypes.Up, null);

            clause = new AST.WhereClause(expression6);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return clause;
    }

    [GrammarRule("selectClause")]
    private AST.SelectClause selectClause()
    {
        selectClause_stack.Push(new selectClause_scope(this));
        AST.SelectClause clause = default(AST.SelectClause);

        CommonTree distinct7 = default(CommonTree);
        SWQLTreeWalker.topClause_return topClause8 = default(SWQLTreeWalker.topClause_return);
        AST.TopExpression topExpr = null;

        selectClause_stack.Peek().columns = new List<AST.ColumnExpression>();

        try
        {
            Match(input,SELECT,Follow._SELECT_in_selectClause207);

            if ( input.LA(1) == TokenTypes.Down )
            {
                Match(input, TokenTypes.Down, null);
                int alt10 = 2;
                int LA10_0 = input.LA(1);

                if ( (LA10_0 == DISTINCT) )
                {
                    alt10 = 1;
                }
                switch (alt10)
                {
                    case 1 :
                        {
                            distinct7=(CommonTree)Match(input,DISTINCT,Follow._DISTINCT_in_selectClause211);
                        }
                        break;
                }

                int alt11 = 2;
                int LA11_0 = input.LA(1);

                if ( (LA11_0 == TOP) )
                {
                    alt11 = 1;
                }
                switch (alt11)
                {
                    case 1 :
                        {
                            PushFollow(Follow._topClause_in_selectClause216);
                            topClause8 = this.topClause();
                            PopFollow();
                        }
                        break;
                }

                PushFollow(Follow._selectedItems_in_selectClause219);
                this.selectedItems();
                PopFollow();

                Match(input, TokenTypes.Up, null);
            }

            if (topClause8 != null)
                topExpr = new AST.TopExpression(topClause8.num, topClause8.percent);
            clause = new AST.SelectClause(topExpr, distinct7 != null, selectClause_stack.Peek().columns);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        finally
        {
            selectClause_stack.Pop();
        }
        return clause;
    }

    [GrammarRule("topClause")]
    private SWQLTreeWalker.topClause_return topClause()
    {
        SWQLTreeWalker.topClause_return retval = new SWQLTreeWalker.topClause_return(this);
        retval.Start = (CommonTree)input.LT(1);

        AST.ParameterExpression param7 = default(AST.ParameterExpression);
        AST.ConstantExpression n8 = default(AST.ConstantExpression);
        AST.ParameterExpression param9 = default(AST.ParameterExpression);
        AST.ConstantExpression n10 = default(AST.ConstantExpression);

        try
        {
            int alt12 = 4;
            if ( input.LA(1) != TOP )
            {
                throw new NoViableAltException("", 11, 0, input);
            }
            if ( input.LA(2) != TokenTypes.Down )
            {
                throw new NoViableAltException("", 11, 1, input);
            }

            int LA12_2 = input.LA(3);

            if ( LA12_2 == PARAM )
            {
                int LA12_3 = input.LA(4);

                if ( LA12_3 == TokenTypes.Up )
                {
                    alt12 = 1;
                }
                else if ( LA12_3 == T__126 )
                {
                    alt12 = 2;
                }
                else
                {
                    throw new NoViableAltException("", 11, 3, input);
                }
            }
            else if ( LA12_2 == FALSE || LA12_2 == NULL || (LA12_2 >= NUM_FLOAT && LA12_2 <= NUM_INT) || LA12_2 == QUOTED_STRING || LA12_2 == TRUE )
            {
                int LA12_4 = input.LA(4);

                if ( LA12_4 == TokenTypes.Up )
                {
                    alt12 = 3;
                }
                else if ( LA12_4 == T__126 )
                {
                    alt12 = 4;
                }
                else
                {
                    throw new NoViableAltException("", 11, 4, input);
                }
            }
            else
            {
                throw new NoViableAltException("", 11, 2, input);
            }

            switch (alt12)
            {
                case 1 :
                    {
                        Match(input,TOP,Follow._TOP_in_topClause238);

                        Match(input, TokenTypes.Down, null);
                        PushFollow(Follow._parameterExpression_in_topClause242);
                        param7 = this.parameterExpression();
                        PopFollow();

                        Match(input, TokenTypes.Up, null);

                        retval.num = param7;
                        retval.percent = false;
                    }
                    break;
                case 2 :
                    {
                        Match(input,TOP,Follow._TOP_in_topClause251);

                        Match(input, TokenTypes.Down, null);
                        PushFollow(Follow._parameterExpression_in_topClause255);
                        param9 = this.parameterExpression();
                        PopFollow();

                        Match(input,126,Follow._126_in_topClause257);

                        Match(input, TokenTypes.Up, null);

                        retval.num = param9;
                        retval.percent = true;
                    }
                    break;
                case 3 :
                    {
                        Match(input,TOP,Follow._TOP_in_topClause266);

                        Match(input, TokenTypes.Down, null);
                        PushFollow(Follow._constantExpression_in_topClause270);
                        n8 = this.constantExpression();
                        PopFollow();

                        Match(input, TokenTypes.Up, null);

                        retval.num = n8;
                        retval.percent = false;
                    }
                    break;
                case 4 :
                    {
                        Match(input,TOP,Follow._TOP_in_topClause279);

                        Match(input, TokenTypes.Down, null);
                        PushFollow(Follow._constantExpression_in_topClause283);
                        n10 = this.constantExpression();
                        PopFollow();

                        Match(input,126,Follow._126_in_topClause285);

                        Match(input, TokenTypes.Up, null);

                        retval.num = n10;
                        retval.percent = true;
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return retval;
    }

    [GrammarRule("fromClause")]
    private AST.FromClause fromClause()
    {
        fromClause_stack.Push(new fromClause_scope(this));
        AST.FromClause fromClause = default(AST.FromClause);

        fromClause_stack.Peek().sources = new List<AST.SourceExpression>();
        fromClause_stack.Peek().joins = new List<AST.JoinClause>();

        try
        {
            Match(input,FROM,Follow._FROM_in_fromClause313);

            Match(input, TokenTypes.Down, null);
            int cnt13 = 0;
            while (true)
            {
                int alt13 = 2;
                int LA13_0 = input.LA(1);

                if ( (LA13_0 == FUNC || LA13_0 == JOIN || LA13_0 == QUERY || LA13_0 == RANGE) )
                {
                    alt13 = 1;
                }

                if (alt13 == 1)
                {
                    PushFollow(Follow._fromRangeOrSubQueryOrSelect_in_fromClause315);
                    fromRangeOrSubQueryOrSelect();
                    PopFollow();
                }
                else
                {
                    if ( cnt13 >= 1 ) break;
                    throw new EarlyExitException( 12, input );
                }
                cnt13++;
            }

            Match(input, TokenTypes.Up, null);

            fromClause = new AST.FromClause( fromClause_stack.Peek().sources, fromClause_stack.Peek().joins );
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        finally
        {
            fromClause_stack.Pop();
        }
        return fromClause;
    }

    [GrammarRule("fromRangeOrSubQueryOrSelect")]
    private void fromRangeOrSubQueryOrSelect()
    {
        CommonTree id = default(CommonTree);
        AST.SourceExpression r = default(AST.SourceExpression);
        AST.SourceExpression fn = default(AST.SourceExpression);
        AST.SelectStatement d = default(AST.SelectStatement);

        try
        {
            int alt15 = 4;
            switch ( input.LA(1) )
            {
            case JOIN:
                {
                alt15 = 1;
                }
                break;
            case RANGE:
                {
                alt15 = 2;
                }
                break;
            case FUNC:
                {
                alt15 = 3;
                }
                break;
            case QUERY:
                {
                alt15 = 4;
                }
                break;
            default:
                NoViableAltException nvae15 =
                    new NoViableAltException("", 14, 0, input);

                throw nvae15;
            }

            switch (alt15)
            {
                case 1 :
                    {
                        PushFollow(Follow._joinClause_in_fromRangeOrSubQueryOrSelect332);
                        joinClause();
                        PopFollow();
                    }
                    break;
                case 2 :
                    {
                        PushFollow(Follow._fromRange_in_fromRangeOrSubQueryOrSelect339);
                        r = fromRange();
                        PopFollow();

                        fromClause_stack.Peek().sources.Add(r);
                    }
                    break;
                case 3 :
                    {
                        PushFollow(Follow._fromFunction_in_fromRangeOrSubQueryOrSelect348);
                        fn = fromFunction();
                        PopFollow();

                        fromClause_stack.Peek().sources.Add(fn);
                    }
                    break;
                case 4 :
                    {
                        PushFollow(Follow._singleSelectStatement_in_fromRangeOrSubQueryOrSelect357);
                        d = this.singleSelectStatement();
                        PopFollow();

                        int alt14 = 2;
                        int LA14_0 = input.LA(1);

                        if ( (LA14_0 == IDENT) )
                        {
                            alt14 = 1;
                        }
                        switch (alt14)
                        {
                            case 1 :
                                {
                                    id=(CommonTree)Match(input,IDENT,Follow._IDENT_in_fromRangeOrSubQueryOrSelect362);
                                }
                                break;
                        }

                        AST.SourceExpression _fe = new AST.SourceExpression(d, id != null ? id.Text : string.Empty, null, true, null);
                        fromClause_stack.Peek().sources.Add(_fe);
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("fromRange")]
    private AST.SourceExpression fromRange()
    {
        AST.SourceExpression addition = default(AST.SourceExpression);

        CommonTree id = default(CommonTree);
        AST.QualifiedName q = default(AST.QualifiedName);

        try
        {
            Match(input,RANGE,Follow._RANGE_in_fromRange386);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._qualifiedName_in_fromRange390);
            q = this.qualifiedName();
            PopFollow();

            int alt16 = 2;
            int LA16_0 = input.LA(1);

            if ( (LA16_0 == IDENT) )
            {
                alt16 = 1;
            }
            switch (alt16)
            {
                case 1 :
                    {
                        id=(CommonTree)Match(input,IDENT,Follow._IDENT_in_fromRange395);
                    }
                    break;
            }

            Match(input, TokenTypes.Up, null);

            addition = new AST.SourceExpression( new AST.EntityExpression(q, null, default(TypeInformation), null, null, null), id != null ? id.Text : string.Empty, null, true, null);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return addition;
    }

    [GrammarRule("fromFunction")]
    private AST.SourceExpression fromFunction()
    {
        AST.SourceExpression addition = default(AST.SourceExpression);

        CommonTree id = default(CommonTree);
        AST.QualifiedName q = default(AST.QualifiedName);
        List<AST.ParameterValueExpression> nps = default(List<AST.ParameterValueExpression>);

        try
        {
            Match(input,FUNC,Follow._FUNC_in_fromFunction421);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._qualifiedName_in_fromFunction425);
            q = this.qualifiedName();
            PopFollow();

            int alt17 = 2;
            int LA17_0 = input.LA(1);

            if ( (LA17_0 == IDENT) )
            {
                alt17 = 1;
            }
            switch (alt17)
            {
                case 1 :
                    {
                        PushFollow(Follow._namedParamList_in_fromFunction430);
                        nps = namedParamList();
                        PopFollow();
                    }
                    break;
            }

            Match(input, TokenTypes.Up, null);

            int alt18 = 2;
            int LA18_0 = input.LA(1);

            if ( (LA18_0 == IDENT) )
            {
                alt18 = 1;
            }
            switch (alt18)
            {
                case 1 :
                    {
                        id=(CommonTree)Match(input,IDENT,Follow._IDENT_in_fromFunction437);
                    }
                    break;
            }

            addition = new AST.SourceExpression(new AST.EntityExpression( q, null, default(TypeInformation), null, null, null), id != null ? id.Text : string.Empty, (nps != null ? nps.ToArray() : new AST.ParameterValueExpression[0]), true, null);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return addition;
    }

    [GrammarRule("joinClause")]
    private void joinClause()
    {
        joinClause_stack.Push(new joinClause_scope(this));

        AST.SourceExpression r = default(AST.SourceExpression);
        AST.SourceExpression fn = default(AST.SourceExpression);
        AST.SelectStatement selectStatement11 = default(AST.SelectStatement);

        joinClause_stack.Peek().alias = string.Empty;

        try
        {
            Match(input,JOIN,Follow._JOIN_in_joinClause469);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._joinType_in_joinClause471);
            joinType();
            PopFollow();

            int alt25 = 3;
            switch ( input.LA(1) )
            {
            case FUNC:
                {
                alt25 = 2;
                }
                break;
            case QUERY:
                {
                alt25 = 3;
                }
                break;
            case RANGE:
                {
                alt25 = 1;
                }
                break;
            default:
                NoViableAltException nvae25 =
                    new NoViableAltException("", 18, 0, input);

                throw nvae25;
            }

            switch (alt25)
            {
                case 1 :
                    {
                        PushFollow(Follow._fromRange_in_joinClause476);
                        r = fromRange();
                        PopFollow();
                    }
                    break;
                case 2 :
                    {
                        PushFollow(Follow._fromFunction_in_joinClause482);
                        fn = fromFunction();
                        PopFollow();
                    }
                    break;
                case 3 :
                    {
                        PushFollow(Follow._singleSelectStatement_in_joinClause489);
                        selectStatement11 = this.singleSelectStatement();
                        PopFollow();

                        PushFollow(Follow._joinAlias_in_joinClause491);
                        joinAlias();
                        PopFollow();
                    }
                    break;
            }

            PushFollow(Follow._onFragment_in_joinClause498);
            onFragment();
            PopFollow();

            Match(input, TokenTypes.Up, null);

            if (selectStatement11 != null)
            {
                joinClause_stack.Peek().identifier = new AST.SourceExpression( selectStatement11, joinClause_stack.Peek().alias, null, true, null);
            }
            else if (r != null)
            {
                joinClause_stack.Peek().identifier = r;
            }
            else if (fn != null)
            {
                joinClause_stack.Peek().identifier = fn;
            }
            AST.JoinClause _fe = new AST.JoinClause(joinClause_stack.Peek().identifier, joinClause_stack.Peek().joinType, joinClause_stack.Peek().expression);
            fromClause_stack.Peek().joins.Add(_fe);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        finally
        {
            joinClause_stack.Pop();
        }
    }

    [GrammarRule("joinAlias")]
    private void joinAlias()
    {
        CommonTree ide = default(CommonTree);

        try
        {
            ide=(CommonTree)Match(input,IDENT,Follow._IDENT_in_joinAlias518);

            joinClause_stack.Peek().alias = (ide != null ? ide.Text : null);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("joinType")]
    private void joinType()
    {
        try
        {
            int alt26 = 4;
            switch ( input.LA(1) )
            {
            case LEFT:
                {
                alt26 = 1;
                }
                break;
            case RIGHT:
                {
                alt26 = 2;
                }
                break;
            case FULL:
                {
                alt26 = 3;
                }
                break;
            case INNER:
                {
                alt26 = 4;
                }
                break;
            default:
                NoViableAltException nvae26 =
                    new NoViableAltException("", 19, 0, input);

                throw nvae26;
            }

            switch (alt26)
            {
                case 1 :
                    {
                        Match(input,LEFT,Follow._LEFT_in_joinType534);

                        joinClause_stack.Peek().joinType = JoinType.Left;
                    }
                    break;
                case 2 :
                    {
                        Match(input,RIGHT,Follow._RIGHT_in_joinType541);

                        joinClause_stack.Peek().joinType = JoinType.Right;
                    }
                    break;
                case 3 :
                    {
                        Match(input,FULL,Follow._FULL_in_joinType548);

                        joinClause_stack.Peek().joinType = JoinType.Full;
                    }
                    break;
                case 4 :
                    {
                        Match(input,INNER,Follow._INNER_in_joinType555);

                        joinClause_stack.Peek().joinType = JoinType.Inner;
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("onFragment")]
    private void onFragment()
    {
        AST.SwqlExpression expression12 = default(AST.SwqlExpression);

        try
        {
            Match(input,ON,Follow._ON_in_onFragment569);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._expression_in_onFragment573);
            expression12 = this.expression();
            PopFollow();

            Match(input, TokenTypes.Up, null);

            joinClause_stack.Peek().expression = expression12;
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("union")]
    private void union()
    {
        CommonTree all = default(CommonTree);

        try
        {
            Match(input,UNION,Follow._UNION_in_union587);

            Match(input, TokenTypes.Down, null);
            int alt27 = 2;
            int LA27_0 = input.LA(1);

            if ( (LA27_0 == ALL) )
            {
                alt27 = 1;
            }
            switch (alt27)
            {
                case 1 :
                    {
                        all=(CommonTree)Match(input,ALL,Follow._ALL_in_union591);
                    }
                    break;
            }

            PushFollow(Follow._singleSelectStatement_in_union596);
            AST.SelectStatement unionQuery = this.singleSelectStatement();
            PopFollow();

            Match(input, TokenTypes.Up, null);

            AST.UnionClause union = new AST.UnionClause(unionQuery, (null == all));
            singleSelectStatement_stack.Peek().unions.Add(union);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("selectedItems")]
    private void selectedItems()
    {
        try
        {
            while (true)
            {
                int alt28 = 2;
                int LA28_0 = input.LA(1);

                if ( (LA28_0 == AND || LA28_0 == AS || (LA28_0 >= AVG && LA28_0 <= CASE2) || LA28_0 == COUNT || (LA28_0 >= DIV && LA28_0 <= DOT) || LA28_0 == EQ || LA28_0 == FALSE || LA28_0 == GE || LA28_0 == GT || LA28_0 == IDENT || LA28_0 == IN || LA28_0 == IN_LIST || (LA28_0 >= ISA && LA28_0 <= IS_NULL) || LA28_0 == LE || LA28_0 == LIKE || LA28_0 == LT || LA28_0 == MAX || (LA28_0 >= MIN && LA28_0 <= NULL) || (LA28_0 >= NUM_FLOAT && LA28_0 <= NUM_INT) || LA28_0 == OPEN || LA28_0 == OR || (LA28_0 >= PARAM && LA28_0 <= QUERY) || LA28_0 == QUOTED_STRING || (LA28_0 >= STAR && LA28_0 <= SUM) || (LA28_0 >= TRUE && LA28_0 <= UNARY_PLUS)) )
                {
                    alt28 = 1;
                }

                if (alt28 != 1)
                {
                    break;
                }

                PushFollow(Follow._selectedItem_in_selectedItems610);
                this.selectedItem();
                PopFollow();
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("selectedItem")]
    private void selectedItem()
    {
        try
        {
            int alt29 = 2;
            int LA29_0 = input.LA(1);

            if ( (LA29_0 == AND || (LA29_0 >= AVG && LA29_0 <= CASE2) || LA29_0 == COUNT || (LA29_0 >= DIV && LA29_0 <= DOT) || LA29_0 == EQ || LA29_0 == FALSE || LA29_0 == GE || LA29_0 == GT || LA29_0 == IDENT || LA29_0 == IN || LA29_0 == IN_LIST || (LA29_0 >= ISA && LA29_0 <= IS_NULL) || LA29_0 == LE || LA29_0 == LIKE || LA29_0 == LT || LA29_0 == MAX || (LA29_0 >= MIN && LA29_0 <= NULL) || (LA29_0 >= NUM_FLOAT && LA29_0 <= NUM_INT) || LA29_0 == OPEN || LA29_0 == OR || (LA29_0 >= PARAM && LA29_0 <= QUERY) || LA29_0 == QUOTED_STRING || (LA29_0 >= STAR && LA29_0 <= SUM) || (LA29_0 >= TRUE && LA29_0 <= UNARY_PLUS)) )
            {
                alt29 = 1;
            }
            else if ( (LA29_0 == AS) )
            {
                alt29 = 2;
            }
            else
            {
                NoViableAltException nvae29 =
                    new NoViableAltException("", 22, 0, input);

                throw nvae29;
            }

            switch (alt29)
            {
                case 1 :
                    {
                        PushFollow(Follow._nonAliasedItem_in_selectedItem622);
                        nonAliasedItem();
                        PopFollow();
                    }
                    break;
                case 2 :
                    {
                        PushFollow(Follow._aliasedItem_in_selectedItem627);
                        aliasedItem();
                        PopFollow();
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("nonAliasedItem")]
    private void nonAliasedItem()
    {
        try
        {
            PushFollow(Follow._selectedExpression_in_nonAliasedItem642);
            AST.SwqlExpression expr = this.selectedExpression();
            PopFollow();

            AST.ColumnExpression _fe = new AST.ColumnExpression( expr, "", null, null, default(TypeInformation), null);
            selectClause_stack.Peek().columns.Add(_fe);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("aliasedItem")]
    private void aliasedItem()
    {
        CommonTree ident = default(CommonTree);

        try
        {
            Match(input,AS,Follow._AS_in_aliasedItem658);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._selectedExpression_in_aliasedItem662);
            AST.SwqlExpression expr = selectedExpression();
            PopFollow();

            ident=(CommonTree)Match(input,IDENT,Follow._IDENT_in_aliasedItem666);

            Match(input, TokenTypes.Up, null);

            AST.ColumnExpression _fe = new AST.ColumnExpression( expr, ident != null ? ident.Text : null, null, null, default(TypeInformation), null);
            selectClause_stack.Peek().columns.Add(_fe);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("selectedExpression")]
    private AST.SwqlExpression selectedExpression()
    {
        AST.SwqlExpression expression = default(AST.SwqlExpression);

        AST.SwqlExpression expression13 = default(AST.SwqlExpression);

        try
        {
            PushFollow(Follow._expression_in_selectedExpression689);
            expression13 = this.expression();
            PopFollow();

            expression = expression13;
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return expression;
    }

    [GrammarRule("selectedProperty")]
    private AST.QualifiedName selectedProperty()
    {
        AST.QualifiedName prop = default(AST.QualifiedName);

        AST.QualifiedName qualifiedName14 = default(AST.QualifiedName);

        try
        {
            PushFollow(Follow._qualifiedName_in_selectedProperty711);
            qualifiedName14 = this.qualifiedName();
            PopFollow();

            prop = qualifiedName14;
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return prop;
    }

    [GrammarRule("aggregate")]
    private AST.AggregateExpression aggregate()
    {
        AST.AggregateExpression function = default(AST.AggregateExpression);

        CommonTree token = default(CommonTree);
        bool distinct = default(bool);
        AST.SwqlExpression expression15 = default(AST.SwqlExpression);

        AST.AggregateExpression countAggregate16 = default(AST.AggregateExpression);

        try
        {
            int alt31 = 2;
            int LA31_0 = input.LA(1);

            if ( (LA31_0 == COUNT) )
            {
                alt31 = 1;
            }
            else if ( (LA31_0 == AVG || LA31_0 == MAX || LA31_0 == MIN || LA31_0 == SUM) )
            {
                alt31 = 2;
            }
            else
            {
                NoViableAltException nvae31 =
                    new NoViableAltException("", 24, 0, input);

                throw nvae31;
            }

            switch (alt31)
            {
                case 1 :
                    {
                        PushFollow(Follow._countAggregate_in_aggregate732);
                        countAggregate16 = countAggregate();
                        PopFollow();

                        function = countAggregate16;
                    }
                    break;
                case 2 :
                    {
                        token = (CommonTree)input.LT(1);

                        if ( input.LA(1) == AVG || input.LA(1) == MAX || input.LA(1) == MIN || input.LA(1) == SUM )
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
                        int alt30 = 2;
                        int LA30_0 = input.LA(1);

                        if ( (LA30_0 == ALL || LA30_0 == DISTINCT) )
                        {
                            alt30 = 1;
                        }
                        switch (alt30)
                        {
                            case 1 :
                                {
                                    PushFollow(Follow._distinctOrAll_in_aggregate764);
                                    distinct = distinctOrAll();
                                    PopFollow();
                                }
                                break;
                        }

                        PushFollow(Follow._expression_in_aggregate771);
                        expression15 = this.expression();
                        PopFollow();

                        Match(input, TokenTypes.Up, null);

                        function = new AST.AggregateExpression( token != null ? token.Text : null, expression15, distinct, default(TypeInformation));
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return function;
    }

    [GrammarRule("countAggregate")]
    private AST.AggregateExpression countAggregate()
    {
        AST.AggregateExpression function = default(AST.AggregateExpression);

        CommonTree token = default(CommonTree);
        bool distinct = default(bool);
        AST.SwqlExpression expression17 = default(AST.SwqlExpression);

        try
        {
            token=(CommonTree)Match(input,COUNT,Follow._COUNT_in_countAggregate793);

            Match(input, TokenTypes.Down, null);

            int alt34 = 2;
            int LA34_0 = input.LA(1);

            if ( (LA34_0 == STAR) )
            {
                int LA34_1 = input.LA(2);

                if ( (LA34_1 == TokenTypes.Down) )
                {
                    alt34 = 2;
                }
                else if ( (LA34_1 == TokenTypes.Up) )
                {
                    alt34 = 1;
                }
                else
                {
                    NoViableAltException nvae34 =
                        new NoViableAltException("", 26, 1, input);

                    throw nvae34;
                }
            }
            else if ( ((LA34_0 >= ALL && LA34_0 <= AND) || (LA34_0 >= AVG && LA34_0 <= CASE2) || LA34_0 == COUNT || (LA34_0 >= DISTINCT && LA34_0 <= DOT) || LA34_0 == EQ || LA34_0 == FALSE || LA34_0 == GE || LA34_0 == GT || LA34_0 == IDENT || LA34_0 == IN || LA34_0 == IN_LIST || (LA34_0 >= ISA && LA34_0 <= IS_NULL) || LA34_0 == LE || LA34_0 == LIKE || LA34_0 == LT || LA34_0 == MAX || (LA34_0 >= MIN && LA34_0 <= NULL) || (LA34_0 >= NUM_FLOAT && LA34_0 <= NUM_INT) || LA34_0 == OPEN || LA34_0 == OR || (LA34_0 >= PARAM && LA34_0 <= QUERY) || LA34_0 == QUOTED_STRING || LA34_0 == SUM || (LA34_0 >= TRUE && LA34_0 <= UNARY_PLUS)) )
            {
                alt34 = 2;
            }
            else
            {
                NoViableAltException nvae34 =
                    new NoViableAltException("", 26, 0, input);

                throw nvae34;
            }

            switch (alt34)
            {
                case 1 :
                    {
                        Match(input,STAR,Follow._STAR_in_countAggregate797);
                    }
                    break;
                case 2 :
                    {
                        int alt32 = 2;
                        int LA32_0 = input.LA(1);

                        if ( (LA32_0 == ALL || LA32_0 == DISTINCT) )
                        {
                            alt32 = 1;
                        }
                        switch (alt32)
                        {
                            case 1 :
                                {
                                    PushFollow(Follow._distinctOrAll_in_countAggregate804);
                                    distinct = distinctOrAll();
                                    PopFollow();
                                }
                                break;
                        }

                        PushFollow(Follow._expression_in_countAggregate810);
                        expression17 = this.expression();
                        PopFollow();
                    }
                    break;
            }

            Match(input, TokenTypes.Up, null);

            AST.SwqlExpression ex;
            if (expression17 != null)
            {
                ex = expression17;
            }
            else
            {
                ex = AST.ConstantExpression.Make( ValueType.Int, "1" );
            }

            function = new AST.AggregateExpression( token != null ? token.Text : null, ex, distinct, default(TypeInformation));
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return function;
    }

    [GrammarRule("function")]
    private AST.FunctionCallExpression function()
    {
        AST.FunctionCallExpression function = default(AST.FunctionCallExpression);

        CommonTree ft = default(CommonTree);
        List<AST.SwqlExpression> exprs = default(List<AST.SwqlExpression>);

        try
        {
            int alt37 = 2;
            if ( input.LA(1) != OPEN )
            {
                throw new NoViableAltException("", 27, 0, input);
            }
            if ( input.LA(2) != TokenTypes.Down )
            {
                throw new NoViableAltException("", 27, 1, input);
            }
            if ( input.LA(3) != IDENT )
            {
                throw new NoViableAltException("", 27, 2, input);
            }

            int LA37_4 = input.LA(4);

            if ( LA37_4 == TokenTypes.Up )
            {
                alt37 = 1;
            }
            else if ( (LA37_4 == AND || (LA37_4 >= AVG && LA37_4 <= CASE2) || LA37_4 == COUNT || (LA37_4 >= DIV && LA37_4 <= DOT) || LA37_4 == EQ || LA37_4 == FALSE || LA37_4 == GE || LA37_4 == GT || LA37_4 == IDENT || LA37_4 == IN || LA37_4 == IN_LIST || (LA37_4 >= ISA && LA37_4 <= IS_NULL) || LA37_4 == LE || LA37_4 == LIKE || LA37_4 == LT || LA37_4 == MAX || (LA37_4 >= MIN && LA37_4 <= NULL) || (LA37_4 >= NUM_FLOAT && LA37_4 <= NUM_INT) || LA37_4 == OPEN || LA37_4 == OR || (LA37_4 >= PARAM && LA37_4 <= QUERY) || LA37_4 == QUOTED_STRING || (LA37_4 >= STAR && LA37_4 <= SUM) || (LA37_4 >= TRUE && LA37_4 <= UNARY_PLUS)) )
            {
                alt37 = 2;
            }
            else
            {
                throw new NoViableAltException("", 27, 3, input);
            }

            switch (alt37)
            {
                case 1 :
                    {
                        Match(input,OPEN,Follow._OPEN_in_function831);

                        Match(input, TokenTypes.Down, null);
                        ft=(CommonTree)Match(input,IDENT,Follow._IDENT_in_function835);

                        Match(input, TokenTypes.Up, null);

                        function = new AST.FunctionCallExpression(ft != null ? ft.Text : null, Array.Empty<AST.SwqlExpression>());
                    }
                    break;
                case 2 :
                    {
                        Match(input,OPEN,Follow._OPEN_in_function846);

                        Match(input, TokenTypes.Down, null);
                        ft=(CommonTree)Match(input,IDENT,Follow._IDENT_in_function850);

                        PushFollow(Follow._expressionList_in_function854);
                        exprs = expressionList();
                        PopFollow();

                        Match(input, TokenTypes.Up, null);

                        function = new AST.FunctionCallExpression(ft != null ? ft.Text : null, exprs.ToArray());
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return function;
    }

    [GrammarRule("qualifiedName")]
    private AST.QualifiedName qualifiedName()
    {
        AST.QualifiedName q = default(AST.QualifiedName);

        CommonTree id = default(CommonTree);
        CommonTree _id = default(CommonTree);

        try
        {
            int alt38 = 2;
            int LA38_0 = input.LA(1);

            if ( (LA38_0 == DOT) )
            {
                alt38 = 1;
            }
            else if ( (LA38_0 == IDENT) )
            {
                alt38 = 2;
            }
            else
            {
                NoViableAltException nvae38 =
                    new NoViableAltException("", 28, 0, input);

                throw nvae38;
            }

            switch (alt38)
            {
                case 1 :
                    {
                        Match(input,DOT,Follow._DOT_in_qualifiedName874);

                        Match(input, TokenTypes.Down, null);
                        PushFollow(Follow._qualifiedName_in_qualifiedName878);
                        AST.QualifiedName parent = qualifiedName();
                        PopFollow();

                        id=(CommonTree)Match(input,IDENT,Follow._IDENT_in_qualifiedName880);

                        Match(input, TokenTypes.Up, null);

                        q = new AST.QualifiedName(parent, id != null ? id.Text : null);
                    }
                    break;
                case 2 :
                    {
                        _id=(CommonTree)Match(input,IDENT,Follow._IDENT_in_qualifiedName889);

                        q = new AST.QualifiedName((_id != null ? _id.Text : null));
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return q;
    }

    [GrammarRule("namedParamList")]
    private List<AST.ParameterValueExpression> namedParamList()
    {
        namedParamList_stack.Push(new namedParamList_scope(this));
        List<AST.ParameterValueExpression> values = default(List<AST.ParameterValueExpression>);

        AST.ParameterValueExpression p = default(AST.ParameterValueExpression);

        namedParamList_stack.Peek().valueList = new List<AST.ParameterValueExpression>();

        try
        {
            int cnt39 = 0;
            while (true)
            {
                int alt39 = 2;
                int LA39_0 = input.LA(1);

                if ( (LA39_0 == IDENT) )
                {
                    alt39 = 1;
                }

                if (alt39 == 1)
                {
                    PushFollow(Follow._namedParameter_in_namedParamList921);
                    p = namedParameter();
                    PopFollow();

                    namedParamList_stack.Peek().valueList.Add( p );
                }
                else
                {
                    if ( cnt39 >= 1 ) break;
                    throw new EarlyExitException( 29, input );
                }
                cnt39++;
            }

            values = namedParamList_stack.Peek().valueList;
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        finally
        {
            namedParamList_stack.Pop();
        }
        return values;
    }

    [GrammarRule("namedParameter")]
    private AST.ParameterValueExpression namedParameter()
    {
        AST.ParameterValueExpression expr = default(AST.ParameterValueExpression);

        CommonTree id = default(CommonTree);
        AST.SwqlExpression expression20 = default(AST.SwqlExpression);

        try
        {
            id=(CommonTree)Match(input,IDENT,Follow._IDENT_in_namedParameter943);
            PushFollow(Follow._expression_in_namedParameter947);
            expression20 = this.expression();
            PopFollow();

            expr = new AST.ParameterValueExpression(id != null ? id.Text : null, expression20);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return expr;
    }

    [GrammarRule("expressionList")]
    private List<AST.SwqlExpression> expressionList()
    {
        expressionList_stack.Push(new expressionList_scope(this));
        List<AST.SwqlExpression> exprs = default(List<AST.SwqlExpression>);

        AST.SwqlExpression n = default(AST.SwqlExpression);

        expressionList_stack.Peek().exprList = new List<AST.SwqlExpression>();

        try
        {
            int cnt40 = 0;
            while (true)
            {
                int alt40 = 2;
                int LA40_0 = input.LA(1);

                if ( (LA40_0 == AND || (LA40_0 >= AVG && LA40_0 <= CASE2) || LA40_0 == COUNT || (LA40_0 >= DIV && LA40_0 <= DOT) || LA40_0 == EQ || LA40_0 == FALSE || LA40_0 == GE || LA40_0 == GT || LA40_0 == IDENT || LA40_0 == IN || LA40_0 == IN_LIST || (LA40_0 >= ISA && LA40_0 <= IS_NULL) || LA40_0 == LE || LA40_0 == LIKE || LA40_0 == LT || LA40_0 == MAX || (LA40_0 >= MIN && LA40_0 <= NULL) || (LA40_0 >= NUM_FLOAT && LA40_0 <= NUM_INT) || LA40_0 == OPEN || LA40_0 == OR || (LA40_0 >= PARAM && LA40_0 <= QUERY) || LA40_0 == QUOTED_STRING || (LA40_0 >= STAR && LA40_0 <= SUM) || (LA40_0 >= TRUE && LA40_0 <= UNARY_PLUS)) )
                {
                    alt40 = 1;
                }

                if (alt40 == 1)
                {
                    PushFollow(Follow._expression_in_expressionList981);
                    n = expression();
                    PopFollow();

                    expressionList_stack.Peek().exprList.Add( n );
                }
                else
                {
                    if ( cnt40 >= 1 ) break;
                    throw new EarlyExitException( 30, input );
                }
                cnt40++;
            }

            exprs = expressionList_stack.Peek().exprList;
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        finally
        {
            expressionList_stack.Pop();
        }
        return exprs;
    }

    [GrammarRule("expression")]
    public AST.SwqlExpression expression()
    {
        AST.SwqlExpression node = default(AST.SwqlExpression);

        CommonTree token = default(CommonTree);
        AST.SwqlExpression e1 = default(AST.SwqlExpression);
        AST.SwqlExpression e2 = default(AST.SwqlExpression);
        AST.SwqlExpression e12 = default(AST.SwqlExpression);
        AST.SwqlExpression eA = default(AST.SwqlExpression);
        AST.SwqlExpression e = default(AST.SwqlExpression);

        try
        {
            int alt41 = 13;
            switch ( input.LA(1) )
            {
            case AND:
            case BITWISEAND:
            case BITWISEOR:
            case DIV:
            case EQ:
            case GE:
            case GT:
            case IN:
            case ISA:
            case LE:
            case LIKE:
            case LT:
            case MINUS:
            case MODULO:
            case NE:
            case NOT_IN:
            case NOT_LIKE:
            case OR:
            case PLUS:
            case STAR:
                {
                alt41 = 1;
                }
                break;
            case BETWEEN:
            case NOT_BETWEEN:
                {
                alt41 = 2;
                }
                break;
            case BITWISENOT:
            case IS_NOT_NULL:
            case IS_NULL:
            case UNARY_MINUS:
            case UNARY_PLUS:
                {
                alt41 = 3;
                }
                break;
            case NOT:
                {
                alt41 = 4;
                }
                break;
            case FALSE:
            case NULL:
            case NUM_FLOAT:
            case NUM_INT:
            case QUOTED_STRING:
            case TRUE:
                {
                alt41 = 5;
                }
                break;
            case DOT:
            case IDENT:
                {
                alt41 = 6;
                }
                break;
            case QUERY:
                {
                alt41 = 7;
                }
                break;
            case IN_LIST:
                {
                alt41 = 8;
                }
                break;
            case OPEN:
                {
                alt41 = 9;
                }
                break;
            case AVG:
            case COUNT:
            case MAX:
            case MIN:
            case SUM:
                {
                alt41 = 10;
                }
                break;
            case CASE2:
                {
                alt41 = 11;
                }
                break;
            case CASE:
                {
                alt41 = 12;
                }
                break;
            case PARAM:
                {
                alt41 = 13;
                }
                break;
            default:
                NoViableAltException nvae41 =
                    new NoViableAltException("", 31, 0, input);

                throw nvae41;
            }

            switch (alt41)
            {
                case 1 :
                    {
                        token = (CommonTree)input.LT(1);

                        if ( input.LA(1) == AND || input.LA(1) == BITWISEAND || input.LA(1) == BITWISEOR || input.LA(1) == DIV || input.LA(1) == EQ || input.LA(1) == GE || input.LA(1) == GT || input.LA(1) == IN || input.LA(1) == ISA || input.LA(1) == LE || input.LA(1) == LIKE || input.LA(1) == LT || (input.LA(1) >= MINUS && input.LA(1) <= NE) || (input.LA(1) >= NOT_IN && input.LA(1) <= NOT_LIKE) || input.LA(1) == OR || input.LA(1) == PLUS || input.LA(1) == STAR )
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
                        PushFollow(Follow._expression_in_expression1051);
                        e1 = expression();
                        PopFollow();

                        PushFollow(Follow._expression_in_expression1055);
                        e2 = expression();
                        PopFollow();

                        Match(input, TokenTypes.Up, null);

                        node = new AST.BinaryExpression( AST.TypeHelper.GetOperator( token.Type ), e1, e2, false, default(TypeInformation) );
                    }
                    break;
                case 2 :
                    {
                        token = (CommonTree)input.LT(1);

                        if ( input.LA(1) == BETWEEN || input.LA(1) == NOT_BETWEEN )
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
                        PushFollow(Follow._expression_in_expression1079);
                        e12 = expression();
                        PopFollow();

                        PushFollow(Follow._expression_in_expression1083);
                        e1 = expression();
                        PopFollow();

                        PushFollow(Follow._expression_in_expression1087);
                        e2 = expression();
                        PopFollow();

                        Match(input, TokenTypes.Up, null);

                        bool not = token.Type == NOT_BETWEEN;

                        node = new AST.BinaryExpression(
                            ExpressionKind.And,
                            new AST.BinaryExpression( ExpressionKind.LessThanEqual, e1, e12, false, default(TypeInformation) ),
                            new AST.BinaryExpression( ExpressionKind.LessThanEqual, e12, e2, false, default(TypeInformation) ),
                            not,
                            default(TypeInformation)
                        );
                    }
                    break;
                case 3 :
                    {
                        token = (CommonTree)input.LT(1);

                        if ( input.LA(1) == BITWISENOT || (input.LA(1) >= IS_NOT_NULL && input.LA(1) <= IS_NULL) || (input.LA(1) >= UNARY_MINUS && input.LA(1) <= UNARY_PLUS) )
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
                        PushFollow(Follow._expression_in_expression1114);
                        e = expression();
                        PopFollow();

                        Match(input, TokenTypes.Up, null);

                        node = new AST.UnaryExpression(AST.TypeHelper.GetUnaryOperator(token.Type), e, default(TypeInformation));
                    }
                    break;
                case 4 :
                    {
                        Match(input,NOT,Follow._NOT_in_expression1125);

                        Match(input, TokenTypes.Down, null);
                        PushFollow(Follow._expression_in_expression1129);
                        eA = expression();
                        PopFollow();

                        Match(input, TokenTypes.Up, null);

                        if (eA is AST.BinaryExpression)
                        {
                            AST.BinaryExpression a = eA as AST.BinaryExpression;
                            node = new AST.BinaryExpression(a.ExpressionKind, a.Left, a.Right, !a.Negate, default(TypeInformation));
                        }
                        else if (eA is AST.UnaryExpression)
                        {
                            AST.UnaryExpression u = eA as AST.UnaryExpression;
                            switch (u.Operator)
                            {
                            case UnaryOperator.IsNull:
                                node = new AST.UnaryExpression(UnaryOperator.IsNotNull, u.Expression, default(TypeInformation));
                                break;
                            case UnaryOperator.IsNotNull:
                                node = new AST.UnaryExpression(UnaryOperator.IsNull, u.Expression, default(TypeInformation));
                                break;
                            default:
                                break;
                            }
                        }

                        if (null == node)
                        {
                            throw new InvalidOperationException( "Unsupported NOT operand expression." );
                        }
                    }
                    break;
                case 5 :
                    {
                        PushFollow(Follow._constantExpression_in_expression1142);
                        AST.ConstantExpression constantExpression21 = constantExpression();
                        PopFollow();

                        node = constantExpression21;
                    }
                    break;
                case 6 :
                    {
                        PushFollow(Follow._entityExpression_in_expression1155);
                        AST.EntityExpression entityExpression22 = entityExpression();
                        PopFollow();

                        node = entityExpression22;
                    }
                    break;
                case 7 :
                    {
                        PushFollow(Follow._singleSelectStatement_in_expression1166);
                        AST.SelectStatement singleSelectStatement23 = singleSelectStatement();
                        PopFollow();

                        node = singleSelectStatement23;
                    }
                    break;
                case 8 :
                    {
                        Match(input,IN_LIST,Follow._IN_LIST_in_expression1176);

                        Match(input, TokenTypes.Down, null);
                        PushFollow(Follow._expressionList_in_expression1180);
                        List<AST.SwqlExpression> exprs = expressionList();
                        PopFollow();

                        Match(input, TokenTypes.Up, null);

                        node = new AST.ExpressionListExpression(exprs);
                    }
                    break;
                case 9 :
                    {
                        PushFollow(Follow._function_in_expression1193);
                        AST.FunctionCallExpression function24 = function();
                        PopFollow();

                        node = function24;
                    }
                    break;
                case 10 :
                    {
                        PushFollow(Follow._aggregate_in_expression1204);
                        AST.AggregateExpression aggregate25 = aggregate();
                        PopFollow();

                        node = aggregate25;
                    }
                    break;
                case 11 :
                    {
                        PushFollow(Follow._simpleCaseExpression_in_expression1215);
                        AST.SimpleCaseExpression simpleCaseExpression26 = simpleCaseExpression();
                        PopFollow();

                        node = simpleCaseExpression26;
                    }
                    break;
                case 12 :
                    {
                        PushFollow(Follow._searchedCaseExpression_in_expression1226);
                        AST.SearchedCaseExpression searchedCaseExpression27 = searchedCaseExpression();
                        PopFollow();

                        node = searchedCaseExpression27;
                    }
                    break;
                case 13 :
                    {
                        PushFollow(Follow._parameterExpression_in_expression1237);
                        AST.ParameterExpression parameterExpression28 = parameterExpression();
                        PopFollow();

                        node = parameterExpression28;
                    }
                    break;
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return node;
    }

    [GrammarRule("groupByClause")]
    private AST.GroupByClause groupByClause()
    {
        AST.GroupByClause clause = default(AST.GroupByClause);

        AST.GroupingSet s = default(AST.GroupingSet);
        AST.HavingExpression h = default(AST.HavingExpression);
        List<AST.GroupingSet> sets = new List<AST.GroupingSet>();

        try
        {
            Match(input,GROUPBY,Follow._GROUPBY_in_groupByClause1261);

            if ( input.LA(1) == TokenTypes.Down )
            {
                Match(input, TokenTypes.Down, null);
                while (true)
                {
                    int alt42 = 2;
                    int LA42_0 = input.LA(1);

                    if ( (LA42_0 == GROUPING_SET) )
                    {
                        alt42 = 1;
                    }

                    if (alt42 != 1)
                    {
                        break;
                    }

                    PushFollow(Follow._groupingSet_in_groupByClause1266);
                    s = this.groupingSet();
                    PopFollow();

                    sets.Add(s);
                }

                int alt43 = 2;
                int LA43_0 = input.LA(1);

                if ( (LA43_0 == HAVING) )
                {
                    alt43 = 1;
                }
                switch (alt43)
                {
                    case 1 :
                        {
                            PushFollow(Follow._havingClause_in_groupByClause1274);
                            h = this.havingClause();
                            PopFollow();
                        }
                        break;
                }

                Match(input, TokenTypes.Up, null);
            }

            if ( h != null )
            {
                clause = new AST.GroupByClause( sets, h );
            }
            else
            {
                clause = new AST.GroupByClause( sets );
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return clause;
    }

    [GrammarRule("groupingSet")]
    private AST.GroupingSet groupingSet()
    {
        AST.GroupingSet s = default(AST.GroupingSet);

        AST.SwqlExpression e = default(AST.SwqlExpression);

        List<AST.SwqlExpression> exprs = new List<AST.SwqlExpression>();

        try
        {
            Match(input,GROUPING_SET,Follow._GROUPING_SET_in_groupingSet1300);

            if ( input.LA(1) == TokenTypes.Down )
            {
                Match(input, TokenTypes.Down, null);
                while (true)
                {
                    int alt44 = 2;
                    int LA44_0 = input.LA(1);

                    if ( (LA44_0 == AND || (LA44_0 >= AVG && LA44_0 <= CASE2) || LA44_0 == COUNT || (LA44_0 >= DIV && LA44_0 <= DOT) || LA44_0 == EQ || LA44_0 == FALSE || LA44_0 == GE || LA44_0 == GT || LA44_0 == IDENT || LA44_0 == IN || LA44_0 == IN_LIST || (LA44_0 >= ISA && LA44_0 <= IS_NULL) || LA44_0 == LE || LA44_0 == LIKE || LA44_0 == LT || LA44_0 == MAX || (LA44_0 >= MIN && LA44_0 <= NULL) || (LA44_0 >= NUM_FLOAT && LA44_0 <= NUM_INT) || LA44_0 == OPEN || LA44_0 == OR || (LA44_0 >= PARAM && LA44_0 <= QUERY) || LA44_0 == QUOTED_STRING || (LA44_0 >= STAR && LA44_0 <= SUM) || (LA44_0 >= TRUE && LA44_0 <= UNARY_PLUS)) )
                    {
                        alt44 = 1;
                    }

                    if (alt44 != 1)
                    {
                        break;
                    }

                    PushFollow(Follow._expression_in_groupingSet1306);
                    e = expression();
                    PopFollow();

                    exprs.Add(e);
                }

                Match(input, TokenTypes.Up, null);
            }

            s = new AST.GroupingSet(exprs);
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return s;
    }

    [GrammarRule("havingClause")]
    private AST.HavingExpression havingClause()
    {
        AST.HavingExpression h = default(AST.HavingExpression);

        AST.SwqlExpression e = default(AST.SwqlExpression);

        try
        {
            Match(input,HAVING,Follow._HAVING_in_havingClause1332);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._expression_in_havingClause1336);
            e = expression();
            PopFollow();

            Match(input, TokenTypes.Up, null);

            if (e is AST.BinaryExpression)
                h = new AST.HavingExpression( (AST.BinaryExpression) e );
            else
                throw new SWQLSyntaxException("Having expression requires a binary expression");
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return h;
    }

    [GrammarRule("orderByClause")]
    private AST.OrderByClause orderByClause()
    {
        orderByClause_stack.Push(new orderByClause_scope(this));
        AST.OrderByClause clause = default(AST.OrderByClause);

        AST.WithRowWindowClause window = null;

        orderByClause_stack.Peek().columns = new List<AST.OrderByColumn>();

        try
        {
            Match(input,ORDERBY,Follow._ORDERBY_in_orderByClause1363);

            if ( input.LA(1) == TokenTypes.Down )
            {
                Match(input, TokenTypes.Down, null);
                while (true)
                {
                    int alt45 = 2;
                    int LA45_0 = input.LA(1);

                    if ( (LA45_0 == AND || (LA45_0 >= AVG && LA45_0 <= CASE2) || LA45_0 == COUNT || (LA45_0 >= DIV && LA45_0 <= DOT) || LA45_0 == EQ || LA45_0 == FALSE || LA45_0 == GE || LA45_0 == GT || LA45_0 == IDENT || LA45_0 == IN || LA45_0 == IN_LIST || (LA45_0 >= ISA && LA45_0 <= IS_NULL) || LA45_0 == LE || LA45_0 == LIKE || LA45_0 == LT || LA45_0 == MAX || (LA45_0 >= MIN && LA45_0 <= NULL) || (LA45_0 >= NUM_FLOAT && LA45_0 <= NUM_INT) || LA45_0 == OPEN || LA45_0 == OR || (LA45_0 >= PARAM && LA45_0 <= QUERY) || LA45_0 == QUOTED_STRING || (LA45_0 >= STAR && LA45_0 <= SUM) || (LA45_0 >= TRUE && LA45_0 <= UNARY_PLUS)) )
                    {
                        alt45 = 1;
                    }

                    if (alt45 != 1)
                    {
                        break;
                    }

                    PushFollow(Follow._orderElement_in_orderByClause1365);
                    orderElement();
                    PopFollow();
                }

                int alt46 = 2;
                int LA46_0 = input.LA(1);

                if ( (LA46_0 == WITH) )
                {
                    alt46 = 1;
                }
                switch (alt46)
                {
                    case 1 :
                        {
                            PushFollow(Follow._rowWindowClause_in_orderByClause1370);
                            window = this.rowWindowClause();
                            PopFollow();
                        }
                        break;
                }

                Match(input, TokenTypes.Up, null);
            }

            clause = new AST.OrderByClause(orderByClause_stack.Peek().columns, window);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        finally
        {
            orderByClause_stack.Pop();
        }
        return clause;
    }

    [GrammarRule("orderElement")]
    private AST.OrderByColumn orderElement()
    {
        orderElement_stack.Push(new orderElement_scope(this));
        AST.OrderByColumn c = default(AST.OrderByColumn);

        AST.SwqlExpression e = default(AST.SwqlExpression);

        orderElement_stack.Peek().sort = SortDirection.Ascending;

        try
        {
            PushFollow(Follow._expression_in_orderElement1399);
            e = expression();
            PopFollow();

            int alt47 = 2;
            int LA47_0 = input.LA(1);

            if ( (LA47_0 == ASCENDING || LA47_0 == DESCENDING) )
            {
                alt47 = 1;
            }
            switch (alt47)
            {
                case 1 :
                    {
                        PushFollow(Follow._ascendingOrDescending_in_orderElement1401);
                        ascendingOrDescending();
                        PopFollow();
                    }
                    break;
            }

            orderByClause_stack.Peek().columns.Add( new AST.OrderByColumn( e, orderElement_stack.Peek().sort ) );
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        finally
        {
            orderElement_stack.Pop();
        }
        return c;
    }

    [GrammarRule("ascendingOrDescending")]
    private void ascendingOrDescending()
    {
        try
        {
            int alt48 = 2;
            int LA48_0 = input.LA(1);

            if ( (LA48_0 == ASCENDING) )
            {
                alt48 = 1;
            }
            else if ( (LA48_0 == DESCENDING) )
            {
                alt48 = 2;
            }
            else
            {
                NoViableAltException nvae48 =
                    new NoViableAltException("", 38, 0, input);

                throw nvae48;
            }

            switch (alt48)
            {
                case 1 :
                    {
                        Match(input,ASCENDING,Follow._ASCENDING_in_ascendingOrDescending1416);

                        orderElement_stack.Peek().sort = SortDirection.Ascending;
                    }
                    break;
                case 2 :
                    {
                        Match(input,DESCENDING,Follow._DESCENDING_in_ascendingOrDescending1423);

                        orderElement_stack.Peek().sort = SortDirection.Descending;
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("rowWindowClause")]
    private AST.WithRowWindowClause rowWindowClause()
    {
        rowWindowClause_stack.Push(new rowWindowClause_scope(this));
        AST.WithRowWindowClause clause = default(AST.WithRowWindowClause);

        AST.SwqlExpression start = default(AST.SwqlExpression);
        AST.SwqlExpression end = default(AST.SwqlExpression);

        rowWindowClause_stack.Peek().withTotalRows = false;

        try
        {
            Match(input,WITH,Follow._WITH_in_rowWindowClause1447);
            Match(input,ROWS,Follow._ROWS_in_rowWindowClause1449);
            PushFollow(Follow._expression_in_rowWindowClause1453);
            start = this.expression();
            PopFollow();

            Match(input,TO,Follow._TO_in_rowWindowClause1455);
            PushFollow(Follow._expression_in_rowWindowClause1459);
            end = this.expression();
            PopFollow();

            int alt49 = 2;
            int LA49_0 = input.LA(1);

            if ( (LA49_0 == WITH) )
            {
                int LA49_1 = input.LA(2);

                if ( (LA49_1 == TOTALROWS) )
                {
                    alt49 = 1;
                }
            }
            switch (alt49)
            {
                case 1 :
                    {
                        PushFollow(Follow._totalRowsClause_in_rowWindowClause1461);
                        totalRowsClause();
                        PopFollow();
                    }
                    break;
            }

            clause = new AST.WithRowWindowClause(start, end, rowWindowClause_stack.Peek().withTotalRows);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        finally
        {
            rowWindowClause_stack.Pop();
        }
        return clause;
    }

    [GrammarRule("totalRowsClause")]
    private void totalRowsClause()
    {
        try
        {
            Match(input,WITH,Follow._WITH_in_totalRowsClause1476);
            Match(input,TOTALROWS,Follow._TOTALROWS_in_totalRowsClause1478);

            rowWindowClause_stack.Peek().withTotalRows = true;
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("returnClause")]
    private AST.XmlReturnClause returnClause()
    {
        AST.XmlReturnClause clause = default(AST.XmlReturnClause);

        try
        {
            int alt50 = 2;
            int LA50_0 = input.LA(1);

            if ( (LA50_0 == RETURN) )
            {
                int LA50_1 = input.LA(2);

                if ( (LA50_1 == XML) )
                {
                    switch ( input.LA(3) )
                    {
                    case RAW:
                        {
                        alt50 = 1;
                        }
                        break;
                    case AUTO:
                        {
                        alt50 = 2;
                        }
                        break;
                    default:
                        NoViableAltException nvae50_2 =
                            new NoViableAltException("", 40, 2, input);

                        throw nvae50_2;
                    }
                }
                else
                {
                    NoViableAltException nvae50_1 =
                        new NoViableAltException("", 40, 1, input);

                    throw nvae50_1;
                }
            }
            else
            {
                NoViableAltException nvae50_0 =
                    new NoViableAltException("", 40, 0, input);

                throw nvae50_0;
            }

            switch (alt50)
            {
                case 1 :
                    {
                        Match(input,RETURN,Follow._RETURN_in_returnClause1495);
                        Match(input,XML,Follow._XML_in_returnClause1497);
                        Match(input,RAW,Follow._RAW_in_returnClause1499);

                        clause = new AST.XmlReturnClause(XmlReturnFormat.Raw);
                    }
                    break;
                case 2 :
                    {
                        Match(input,RETURN,Follow._RETURN_in_returnClause1507);
                        Match(input,XML,Follow._XML_in_returnClause1509);
                        Match(input,AUTO,Follow._AUTO_in_returnClause1511);

                        clause = new AST.XmlReturnClause(XmlReturnFormat.Auto);
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return clause;
    }

    [GrammarRule("granularityParameter")]
    private AST.WithGranularityClause granularityParameter()
    {
        AST.WithGranularityClause clause = default(AST.WithGranularityClause);

        CommonTree p = default(CommonTree);
        CommonTree unit = default(CommonTree);

        try
        {
            int alt52 = 2;
            int LA52_0 = input.LA(1);

            if ( (LA52_0 == NUM_INT) )
            {
                alt52 = 1;
            }
            else if ( (LA52_0 == QUOTED_STRING) )
            {
                alt52 = 2;
            }
            else
            {
                NoViableAltException nvae52 =
                    new NoViableAltException("", 42, 0, input);

                throw nvae52;
            }
            switch (alt52)
            {
                case 1 :
                    {
                        p=(CommonTree)Match(input,NUM_INT,Follow._NUM_INT_in_granularityParameter1531);
                        int alt51 = 2;
                        int LA51_0 = input.LA(1);

                        if ( (LA51_0 == IDENT) )
                        {
                            alt51 = 1;
                        }
                        switch (alt51)
                        {
                            case 1 :
                                {
                                    unit=(CommonTree)Match(input,IDENT,Follow._IDENT_in_granularityParameter1536);
                                }
                                break;
                        }

                        clause = AST.WithGranularityClause.Create(int.Parse(p != null ? p.Text : null), unit != null ? unit.Text : null);
                    }
                    break;
                case 2 :
                    {
                        p=(CommonTree)Match(input,QUOTED_STRING,Follow._QUOTED_STRING_in_granularityParameter1549);

                        clause = new AST.WithGranularityClause(TimeSpan.Parse(p != null ? p.Text : null));
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return clause;
    }

    [GrammarRule("withClause")]
    private void withClause()
    {
        CommonTree n = default(CommonTree);
        CommonTree qName = default(CommonTree);
        AST.EntityExpression entity = default(AST.EntityExpression);
        AST.SwqlExpression expression29 = default(AST.SwqlExpression);
        AST.WithGranularityClause gt = null;

        try
        {
            int alt54 = 3;
            int LA54_0 = input.LA(1);

            if ( (LA54_0 == WITH) )
            {
                switch ( input.LA(2) )
                {
                case LIMITATION:
                    {
                    alt54 = 1;
                    }
                    break;
                case FILTER:
                    {
                    alt54 = 2;
                    }
                    break;
                case IDENT:
                    {
                    alt54 = 3;
                    }
                    break;
                default:
                    NoViableAltException nvae54_1 =
                        new NoViableAltException("", 44, 1, input);

                    throw nvae54_1;
                }
            }
            else
            {
                NoViableAltException nvae54_0 =
                    new NoViableAltException("", 44, 0, input);

                throw nvae54_0;
            }

            switch (alt54)
            {
                case 1 :
                    {
                        Match(input,WITH,Follow._WITH_in_withClause1564);
                        Match(input,LIMITATION,Follow._LIMITATION_in_withClause1566);
                        n=(CommonTree)Match(input,NUM_INT,Follow._NUM_INT_in_withClause1570);

                        singleSelectStatement_stack.Peek().withs.Add( new AST.WithLimitationClause(int.Parse(n != null ? n.Text : null)) );
                    }
                    break;
                case 2 :
                    {
                        Match(input,WITH,Follow._WITH_in_withClause1578);
                        Match(input,FILTER,Follow._FILTER_in_withClause1580);
                        Match(input,ON,Follow._ON_in_withClause1582);
                        PushFollow(Follow._entityExpression_in_withClause1586);
                        entity = this.entityExpression();
                        PopFollow();

                        Match(input,WHERE,Follow._WHERE_in_withClause1588);
                        PushFollow(Follow._expression_in_withClause1592);
                        expression29 = this.expression();
                        PopFollow();

                        singleSelectStatement_stack.Peek().withs.Add( new AST.WithFilterOnClause( entity, expression29 ) );
                    }
                    break;
                case 3 :
                    {
                        Match(input,WITH,Follow._WITH_in_withClause1600);
                        qName=(CommonTree)Match(input,IDENT,Follow._IDENT_in_withClause1604);
                        int alt53 = 2;
                        int LA53_0 = input.LA(1);

                        if ( (LA53_0 == NUM_INT || LA53_0 == QUOTED_STRING) )
                        {
                            alt53 = 1;
                        }
                        switch (alt53)
                        {
                            case 1 :
                                {
                                    PushFollow(Follow._granularityParameter_in_withClause1609);
                                    gt = granularityParameter();
                                    PopFollow();
                                }
                                break;
                        }

                        singleSelectStatement_stack.Peek().withs.Add(AST.WithClause.FromString(qName != null ? qName.Text : null, gt));
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
    }

    [GrammarRule("entityExpression")]
    private AST.EntityExpression entityExpression()
    {
        AST.EntityExpression expr = default(AST.EntityExpression);

        AST.QualifiedName qualifiedName30 = default(AST.QualifiedName);

        try
        {
            PushFollow(Follow._qualifiedName_in_entityExpression1631);
            qualifiedName30 = this.qualifiedName();
            PopFollow();

            expr = new AST.EntityExpression( qualifiedName30, null, default(TypeInformation), null, null, null );
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return expr;
    }

    [GrammarRule("constantExpression")]
    private AST.ConstantExpression constantExpression()
    {
        AST.ConstantExpression expr = default(AST.ConstantExpression);

        SWQLTreeWalker.constant_return constant31 = default(SWQLTreeWalker.constant_return);

        try
        {
            PushFollow(Follow._constant_in_constantExpression1650);
            constant31 = this.constant();
            PopFollow();

            expr = AST.ConstantExpression.Make( AST.TypeHelper.GetValueType( constant31 != null ? constant31.type : 0 ), constant31 != null ? constant31.ret : null);
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return expr;
    }

    [GrammarRule("parameterExpression")]
    private AST.ParameterExpression parameterExpression()
    {
        AST.ParameterExpression expr = default(AST.ParameterExpression);

        CommonTree p = default(CommonTree);

        try
        {
            p=(CommonTree)Match(input,PARAM,Follow._PARAM_in_parameterExpression1669);

            expr = new AST.ParameterExpression( (p != null ? p.Text : null).Substring(1), default(TypeInformation) );
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return expr;
    }

    [GrammarRule("distinctOrAll")]
    private bool distinctOrAll()
    {
        bool distinct = false;

        try
        {
            int alt55 = 2;
            int LA55_0 = input.LA(1);

            if ( (LA55_0 == DISTINCT) )
            {
                alt55 = 1;
            }
            else if ( (LA55_0 == ALL) )
            {
                alt55 = 2;
            }
            else
            {
                NoViableAltException nvae55 =
                    new NoViableAltException("", 45, 0, input);

                throw nvae55;
            }
            switch (alt55)
            {
                case 1 :
                    {
                        Match(input,DISTINCT,Follow._DISTINCT_in_distinctOrAll1688);
                        distinct = true;
                    }
                    break;
                case 2 :
                    {
                        Match(input,ALL,Follow._ALL_in_distinctOrAll1695);
                        distinct = false;
                    }
                    break;
            }
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return distinct;
    }

    [GrammarRule("constant")]
    private SWQLTreeWalker.constant_return constant()
    {
        SWQLTreeWalker.constant_return retval = new SWQLTreeWalker.constant_return(this);
        retval.Start = (CommonTree)input.LT(1);

        CommonTree s = default(CommonTree);

        try
        {
            s = (CommonTree)input.LT(1);

            if ( input.LA(1) == FALSE || input.LA(1) == NULL || (input.LA(1) >= NUM_FLOAT && input.LA(1) <= NUM_INT) || input.LA(1) == QUOTED_STRING || input.LA(1) == TRUE )
            {
                input.Consume();
                state.errorRecovery = false;
            }
            else
            {
                MismatchedSetException mse = new MismatchedSetException(null,input);
                throw mse;
            }

            retval.ret = s != null ? s.Text : null; retval.type = s != null ? s.Type : 0;
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return retval;
    }

    [GrammarRule("searchedCaseExpression")]
    private AST.SearchedCaseExpression searchedCaseExpression()
    {
        searchedCaseExpression_stack.Push(new searchedCaseExpression_scope(this));
        AST.SearchedCaseExpression expression = default(AST.SearchedCaseExpression);

        AST.WhenClause w = default(AST.WhenClause);
        AST.SwqlExpression e = default(AST.SwqlExpression);

        searchedCaseExpression_stack.Peek().whens = new List<AST.WhenClause>();

        try
        {
            Match(input,CASE,Follow._CASE_in_searchedCaseExpression1774);

            Match(input, TokenTypes.Down, null);
            int cnt56 = 0;
            while (true)
            {
                int alt56 = 2;
                int LA56_0 = input.LA(1);

                if ( (LA56_0 == WHEN) )
                {
                    alt56 = 1;
                }

                if (alt56 == 1)
                {
                    PushFollow(Follow._whenClause_in_searchedCaseExpression1780);
                    w = whenClause();
                    PopFollow();

                    searchedCaseExpression_stack.Peek().whens.Add( w );
                }
                else
                {
                    if ( cnt56 >= 1 ) break;
                    throw new EarlyExitException( 46, input );
                }
                cnt56++;
            }

            int alt57 = 2;
            int LA57_0 = input.LA(1);

            if ( (LA57_0 == ELSE) )
            {
                alt57 = 1;
            }
            switch (alt57)
            {
                case 1 :
                    {
                        PushFollow(Follow._elseClause_in_searchedCaseExpression1789);
                        e = elseClause();
                        PopFollow();
                    }
                    break;
            }

            Match(input, TokenTypes.Up, null);

            expression = new AST.SearchedCaseExpression(
                searchedCaseExpression_stack.Peek().whens,
                e,
                default(TypeInformation)
                );
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        finally
        {
            searchedCaseExpression_stack.Pop();
        }
        return expression;
    }

    [GrammarRule("whenClause")]
    private AST.WhenClause whenClause()
    {
        AST.WhenClause clause = default(AST.WhenClause);

        AST.SwqlExpression w = default(AST.SwqlExpression);
        AST.SwqlExpression e = default(AST.SwqlExpression);

        try
        {
            Match(input,WHEN,Follow._WHEN_in_whenClause1808);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._expression_in_whenClause1812);
            w = expression();
            PopFollow();

            PushFollow(Follow._expression_in_whenClause1816);
            e = expression();
            PopFollow();

            Match(input, TokenTypes.Up, null);

            clause = new AST.WhenClause( w, e, default(TypeInformation) );
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return clause;
    }

    [GrammarRule("elseClause")]
    private AST.SwqlExpression elseClause()
    {
        AST.SwqlExpression expression = default(AST.SwqlExpression);

        AST.SwqlExpression expression32 = default(AST.SwqlExpression);

        try
        {
            Match(input,ELSE,Follow._ELSE_in_elseClause1835);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._expression_in_elseClause1839);
            expression32 = this.expression();
            PopFollow();

            Match(input, TokenTypes.Up, null);

            expression = expression32;
        }
        catch (RecognitionException e)
        {
            throw new SWQLSyntaxException(GetErrorMessage(e, tokenNames), e.Line, e.CharPositionInLine, e);
        }
        return expression;
    }

    [GrammarRule("simpleCaseExpression")]
    private AST.SimpleCaseExpression simpleCaseExpression()
    {
        simpleCaseExpression_stack.Push(new simpleCaseExpression_scope(this));
        AST.SimpleCaseExpression expression = default(AST.SimpleCaseExpression);

        AST.SwqlExpression key = default(AST.SwqlExpression);
        AST.WhenClause w = default(AST.WhenClause);
        AST.SwqlExpression e = default(AST.SwqlExpression);

        simpleCaseExpression_stack.Peek().whens = new List<AST.WhenClause>();

        try
        {
            Match(input,CASE2,Follow._CASE2_in_simpleCaseExpression1870);

            Match(input, TokenTypes.Down, null);
            PushFollow(Follow._expression_in_simpleCaseExpression1874);
            key = this.expression();
            PopFollow();

            int cnt58 = 0;
            while (true)
            {
                int alt58 = 2;
                int LA58_0 = input.LA(1);

                if ( (LA58_0 == WHEN) )
                {
                    alt58 = 1;
                }

                if (alt58 == 1)
                {
                    PushFollow(Follow._whenClause_in_simpleCaseExpression1880);
                    w = whenClause();
                    PopFollow();

                    simpleCaseExpression_stack.Peek().whens.Add( w );
                }
                else
                {
                    if ( cnt58 >= 1 ) break;
                    throw new EarlyExitException( 48, input );
                }
                cnt58++;
            }

            int alt59 = 2;
            int LA59_0 = input.LA(1);

            if ( (LA59_0 == ELSE) )
            {
                alt59 = 1;
            }
            switch (alt59)
            {
                case 1 :
                    {
                        PushFollow(Follow._elseClause_in_simpleCaseExpression1889);
                        e = elseClause();
                        PopFollow();
                    }
                    break;
            }

            Match(input, TokenTypes.Up, null);

            expression = new AST.SimpleCaseExpression(
                key,
                simpleCaseExpression_stack.Peek().whens,
                e,
                default(TypeInformation)
                );
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        finally
        {
            simpleCaseExpression_stack.Pop();
        }
        return expression;
    }

    #endregion Rules

    #region Error handling

    public override bool MismatchIsUnwantedToken(IIntStream input, int ttype)
    {
        throw new MismatchedTokenException(ttype, input);
    }

    public override object RecoverFromMismatchedSet(IIntStream input, RecognitionException e, BitSet follow)
    {
        throw e;
    }

    public override string GetErrorMessage(RecognitionException e, string[] tokenNames)
    {
        string message = InternalGetErrorMessage(e, tokenNames);
        if (_paraphrases.Count > 0)
        {
            string paraphrase = _paraphrases.Peek();
            message = message + " " + paraphrase;
        }
        return message;
    }

    private string InternalGetErrorMessage(RecognitionException exception, string[] tokenNames)
    {
        if (exception is MismatchedTokenException)
        {
            string expecting = GetDisplayStringForToken((exception as MismatchedTokenException).Expecting);
            return "mismatched input " + GetTokenErrorDisplay(exception.Token) + " expecting '" + expecting + "'";
        }
        return base.GetErrorMessage(exception, tokenNames);
    }

    private static string GetDisplayStringForToken(int token)
    {
        if (token == EOF)
        {
            return "EOF";
        }

        string display;
        switch (token)
        {
            case OPEN:
                display = "(";
                break;
            case CLOSE:
                display = ")";
                break;
            case COMMA:
                display = ",";
                break;
            case IDENT:
                display = "Identifier";
                break;
            default:
                display = tokenNames[token];
                break;
        }
        return display;
    }

    #endregion Error handling

    #region Scopes

    protected sealed class selectStatement_scope
    {
        public List<AST.SelectStatement> statements;

        public selectStatement_scope(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class singleSelectStatement_scope
    {
        public List<AST.UnionClause> unions;
        public List<AST.WithClause> withs;

        public singleSelectStatement_scope(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class selectClause_scope
    {
        public List<AST.ColumnExpression> columns;

        public selectClause_scope(SWQLTreeWalker grammar)
        {
        }
    }

    private sealed class topClause_return : TreeRuleReturnScope<CommonTree>
    {
        public AST.SwqlExpression num;
        public bool percent;

        public topClause_return(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class fromClause_scope
    {
        public List<AST.SourceExpression> sources;
        public List<AST.JoinClause> joins;

        public fromClause_scope(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class joinClause_scope
    {
        public AST.SourceExpression identifier;
        public JoinType joinType;
        public string alias;
        public AST.SwqlExpression expression;

        public joinClause_scope(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class namedParamList_scope
    {
        public List<AST.ParameterValueExpression> valueList;

        public namedParamList_scope(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class expressionList_scope
    {
        public List<AST.SwqlExpression> exprList;

        public expressionList_scope(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class orderByClause_scope
    {
        public List<AST.OrderByColumn> columns;

        public orderByClause_scope(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class orderElement_scope
    {
        public SortDirection sort;

        public orderElement_scope(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class rowWindowClause_scope
    {
        public bool withTotalRows;

        public rowWindowClause_scope(SWQLTreeWalker grammar)
        {
        }
    }

    private sealed class constant_return : TreeRuleReturnScope<CommonTree>
    {
        public int type;
        public string ret;

        public constant_return(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class searchedCaseExpression_scope
    {
        public List<AST.WhenClause> whens;

        public searchedCaseExpression_scope(SWQLTreeWalker grammar)
        {
        }
    }

    protected sealed class simpleCaseExpression_scope
    {
        public List<AST.WhenClause> whens;

        public simpleCaseExpression_scope(SWQLTreeWalker grammar)
        {
        }
    }

    #endregion Scopes

    #region Follow sets
    private static class Follow
    {
        public static readonly BitSet _singleSelectStatement_in_selectStatement87 = new BitSet( new ulong[] { 2UL, 268435456UL } );
        public static readonly BitSet _QUERY_in_singleSelectStatement116 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _fromClause_in_singleSelectStatement120 = new BitSet( new ulong[] { 0UL, 137438953472UL } );
        public static readonly BitSet _selectClause_in_singleSelectStatement124 = new BitSet( new ulong[] { 35184372088840UL, 28147506277777408UL } );
        public static readonly BitSet _whereClause_in_singleSelectStatement128 = new BitSet( new ulong[] { 35184372088840UL, 19140307023036416UL } );
        public static readonly BitSet _groupByClause_in_singleSelectStatement133 = new BitSet( new ulong[] { 8UL, 19140307023036416UL } );
        public static readonly BitSet _union_in_singleSelectStatement136 = new BitSet( new ulong[] { 8UL, 19140307023036416UL } );
        public static readonly BitSet _orderByClause_in_singleSelectStatement141 = new BitSet( new ulong[] { 8UL, 18014407099416576UL } );
        public static readonly BitSet _rowWindowClause_in_singleSelectStatement146 = new BitSet( new ulong[] { 8UL, 18014407099416576UL } );
        public static readonly BitSet _withClause_in_singleSelectStatement149 = new BitSet( new ulong[] { 8UL, 18014407099416576UL } );
        public static readonly BitSet _returnClause_in_singleSelectStatement154 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _WHERE_in_whereClause176 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_whereClause180 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _SELECT_in_selectClause207 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _DISTINCT_in_selectClause211 = new BitSet( new ulong[] { 13412441540161435976UL, 1026945414791082UL } );
        public static readonly BitSet _topClause_in_selectClause216 = new BitSet( new ulong[] { 13412441540161435976UL, 991761042702250UL } );
        public static readonly BitSet _selectedItems_in_selectClause219 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _TOP_in_topClause238 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _parameterExpression_in_topClause242 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _TOP_in_topClause251 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _parameterExpression_in_topClause255 = new BitSet( new ulong[] { 0UL, 4611686018427387904UL } );
        public static readonly BitSet _126_in_topClause257 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _TOP_in_topClause266 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _constantExpression_in_topClause270 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _TOP_in_topClause279 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _constantExpression_in_topClause283 = new BitSet( new ulong[] { 0UL, 4611686018427387904UL } );
        public static readonly BitSet _126_in_topClause285 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _FROM_in_fromClause313 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _fromRangeOrSubQueryOrSelect_in_fromClause315 = new BitSet( new ulong[] { 4611694814520410120UL, 2415919104UL } );
        public static readonly BitSet _joinClause_in_fromRangeOrSubQueryOrSelect332 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _fromRange_in_fromRangeOrSubQueryOrSelect339 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _fromFunction_in_fromRangeOrSubQueryOrSelect348 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _singleSelectStatement_in_fromRangeOrSubQueryOrSelect357 = new BitSet( new ulong[] { 562949953421314UL } );
        public static readonly BitSet _IDENT_in_fromRangeOrSubQueryOrSelect362 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _RANGE_in_fromRange386 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _qualifiedName_in_fromRange390 = new BitSet( new ulong[] { 562949953421320UL } );
        public static readonly BitSet _IDENT_in_fromRange395 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _FUNC_in_fromFunction421 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _qualifiedName_in_fromFunction425 = new BitSet( new ulong[] { 562949953421320UL } );
        public static readonly BitSet _namedParamList_in_fromFunction430 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _IDENT_in_fromFunction437 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _JOIN_in_joinClause469 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _joinType_in_joinClause471 = new BitSet( new ulong[] { 8796093022208UL, 2415919104UL } );
        public static readonly BitSet _fromRange_in_joinClause476 = new BitSet( new ulong[] { 0UL, 1048576UL } );
        public static readonly BitSet _fromFunction_in_joinClause482 = new BitSet( new ulong[] { 0UL, 1048576UL } );
        public static readonly BitSet _singleSelectStatement_in_joinClause489 = new BitSet( new ulong[] { 562949953421312UL } );
        public static readonly BitSet _joinAlias_in_joinClause491 = new BitSet( new ulong[] { 0UL, 1048576UL } );
        public static readonly BitSet _onFragment_in_joinClause498 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _IDENT_in_joinAlias518 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _LEFT_in_joinType534 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _RIGHT_in_joinType541 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _FULL_in_joinType548 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _INNER_in_joinType555 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _ON_in_onFragment569 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_onFragment573 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _UNION_in_union587 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _ALL_in_union591 = new BitSet( new ulong[] { 0UL, 268435456UL } );
        public static readonly BitSet _singleSelectStatement_in_union596 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _selectedItem_in_selectedItems610 = new BitSet( new ulong[] { 13412441540161435970UL, 991761042702250UL } );
        public static readonly BitSet _nonAliasedItem_in_selectedItem622 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _aliasedItem_in_selectedItem627 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _selectedExpression_in_nonAliasedItem642 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _AS_in_aliasedItem658 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _selectedExpression_in_aliasedItem662 = new BitSet( new ulong[] { 562949953421312UL } );
        public static readonly BitSet _IDENT_in_aliasedItem666 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _expression_in_selectedExpression689 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _qualifiedName_in_selectedProperty711 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _countAggregate_in_aggregate732 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _set_in_aggregate743 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _distinctOrAll_in_aggregate764 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_aggregate771 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _COUNT_in_countAggregate793 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _STAR_in_countAggregate797 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _distinctOrAll_in_countAggregate804 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_countAggregate810 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _OPEN_in_function831 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _IDENT_in_function835 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _OPEN_in_function846 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _IDENT_in_function850 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expressionList_in_function854 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _DOT_in_qualifiedName874 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _qualifiedName_in_qualifiedName878 = new BitSet( new ulong[] { 562949953421312UL } );
        public static readonly BitSet _IDENT_in_qualifiedName880 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _IDENT_in_qualifiedName889 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _namedParameter_in_namedParamList921 = new BitSet( new ulong[] { 562949953421314UL } );
        public static readonly BitSet _IDENT_in_namedParameter943 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_namedParameter947 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _expression_in_expressionList981 = new BitSet( new ulong[] { 13412441540161435714UL, 991761042702250UL } );
        public static readonly BitSet _set_in_expression1007 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_expression1051 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_expression1055 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _set_in_expression1069 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_expression1079 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_expression1083 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_expression1087 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _set_in_expression1100 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_expression1114 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _NOT_in_expression1125 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_expression1129 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _constantExpression_in_expression1142 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _entityExpression_in_expression1155 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _singleSelectStatement_in_expression1166 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _IN_LIST_in_expression1176 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expressionList_in_expression1180 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _function_in_expression1193 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _aggregate_in_expression1204 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _simpleCaseExpression_in_expression1215 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _searchedCaseExpression_in_expression1226 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _parameterExpression_in_expression1237 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _GROUPBY_in_groupByClause1261 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _groupingSet_in_groupByClause1266 = new BitSet( new ulong[] { 351843720888328UL } );
        public static readonly BitSet _havingClause_in_groupByClause1274 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _GROUPING_SET_in_groupingSet1300 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_groupingSet1306 = new BitSet( new ulong[] { 13412441540161435720UL, 991761042702250UL } );
        public static readonly BitSet _HAVING_in_havingClause1332 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_havingClause1336 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _ORDERBY_in_orderByClause1363 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _orderElement_in_orderByClause1365 = new BitSet( new ulong[] { 13412441540161435720UL, 19006159552184234UL } );
        public static readonly BitSet _rowWindowClause_in_orderByClause1370 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _expression_in_orderElement1399 = new BitSet( new ulong[] { 134218242UL } );
        public static readonly BitSet _ascendingOrDescending_in_orderElement1401 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _ASCENDING_in_ascendingOrDescending1416 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _DESCENDING_in_ascendingOrDescending1423 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _WITH_in_rowWindowClause1447 = new BitSet( new ulong[] { 0UL, 34359738368UL } );
        public static readonly BitSet _ROWS_in_rowWindowClause1449 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_rowWindowClause1453 = new BitSet( new ulong[] { 0UL, 17592186044416UL } );
        public static readonly BitSet _TO_in_rowWindowClause1455 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_rowWindowClause1459 = new BitSet( new ulong[] { 2UL, 18014398509481984UL } );
        public static readonly BitSet _totalRowsClause_in_rowWindowClause1461 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _WITH_in_totalRowsClause1476 = new BitSet( new ulong[] { 0UL, 70368744177664UL } );
        public static readonly BitSet _TOTALROWS_in_totalRowsClause1478 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _RETURN_in_returnClause1495 = new BitSet( new ulong[] { 0UL, 72057594037927936UL } );
        public static readonly BitSet _XML_in_returnClause1497 = new BitSet( new ulong[] { 0UL, 4294967296UL } );
        public static readonly BitSet _RAW_in_returnClause1499 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _RETURN_in_returnClause1507 = new BitSet( new ulong[] { 0UL, 72057594037927936UL } );
        public static readonly BitSet _XML_in_returnClause1509 = new BitSet( new ulong[] { 1024UL } );
        public static readonly BitSet _AUTO_in_returnClause1511 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _NUM_INT_in_granularityParameter1531 = new BitSet( new ulong[] { 562949953421314UL } );
        public static readonly BitSet _IDENT_in_granularityParameter1536 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _QUOTED_STRING_in_granularityParameter1549 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _WITH_in_withClause1564 = new BitSet( new ulong[] { 0UL, 4UL } );
        public static readonly BitSet _LIMITATION_in_withClause1566 = new BitSet( new ulong[] { 0UL, 262144UL } );
        public static readonly BitSet _NUM_INT_in_withClause1570 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _WITH_in_withClause1578 = new BitSet( new ulong[] { 1099511627776UL } );
        public static readonly BitSet _FILTER_in_withClause1580 = new BitSet( new ulong[] { 0UL, 1048576UL } );
        public static readonly BitSet _ON_in_withClause1582 = new BitSet( new ulong[] { 562952100904960UL } );
        public static readonly BitSet _entityExpression_in_withClause1586 = new BitSet( new ulong[] { 0UL, 9007199254740992UL } );
        public static readonly BitSet _WHERE_in_withClause1588 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_withClause1592 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _WITH_in_withClause1600 = new BitSet( new ulong[] { 562949953421312UL } );
        public static readonly BitSet _IDENT_in_withClause1604 = new BitSet( new ulong[] { 2UL, 1074003968UL } );
        public static readonly BitSet _granularityParameter_in_withClause1609 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _qualifiedName_in_entityExpression1631 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _constant_in_constantExpression1650 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _PARAM_in_parameterExpression1669 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _DISTINCT_in_distinctOrAll1688 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _ALL_in_distinctOrAll1695 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _set_in_constant1720 = new BitSet( new ulong[] { 2UL } );
        public static readonly BitSet _CASE_in_searchedCaseExpression1774 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _whenClause_in_searchedCaseExpression1780 = new BitSet( new ulong[] { 4294967304UL, 4503599627370496UL } );
        public static readonly BitSet _elseClause_in_searchedCaseExpression1789 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _WHEN_in_whenClause1808 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_whenClause1812 = new BitSet( new ulong[] { 13412441540161435712UL, 991761042702250UL } );
        public static readonly BitSet _expression_in_whenClause1816 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _ELSE_in_elseClause1835 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_elseClause1839 = new BitSet( new ulong[] { 8UL } );
        public static readonly BitSet _CASE2_in_simpleCaseExpression1870 = new BitSet( new ulong[] { 4UL } );
        public static readonly BitSet _expression_in_simpleCaseExpression1874 = new BitSet( new ulong[] { 0UL, 4503599627370496UL } );
        public static readonly BitSet _whenClause_in_simpleCaseExpression1880 = new BitSet( new ulong[] { 4294967304UL, 4503599627370496UL } );
        public static readonly BitSet _elseClause_in_simpleCaseExpression1889 = new BitSet( new ulong[] { 8UL } );
    }
    #endregion Follow sets
}
}
