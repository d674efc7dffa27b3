using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace ValteMex.Data.SWQL.Parser
{
#pragma warning disable 168, 219
#pragma warning disable 162

// Rules of SWQL.g that the other partial files call: clauses (top, from, join, with), the logical,
// equality and relational expression levels, and the small terminal rules. The trees they build
// are the shapes SWQLTreeWalker matches; the follow sets are the ones in SWQLParser.FollowSets.cs.
internal partial class SWQLParser : Antlr.Runtime.Parser
{
    // $ANTLR start "topClause"
    // SWQL.g: topClause : TOP ^ paramOrInt ( 'percent' )? ;
    [GrammarRule("topClause")]
    private AstParserRuleReturnScope<object, IToken> topClause()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken TOP1 = null;
        IToken char_literal3 = null;
        AstParserRuleReturnScope<object, IToken> paramOrInt2 = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            TOP1 = (IToken)Match(input, TOP, Follow._TOP_in_topClause884); if (state.failed) return retval;
            if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(TOP1), root_0);
            PushFollow(Follow._paramOrInt_in_topClause887);
            paramOrInt2 = paramOrInt();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, paramOrInt2.Tree);
            // SWQL.g: ( 'percent' )?
            if (input.LA(1) == T__126)
            {
                char_literal3 = (IToken)Match(input, T__126, Follow._126_in_topClause889); if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(char_literal3));
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "topClause"

    // $ANTLR start "fromClause"
    // SWQL.g: fromClause : FROM ^ ( fromRange ( fromJoin | COMMA ! fromRange )* | fromSubQuery ( fromJoin )* ) ;
    [GrammarRule("fromClause")]
    private AstParserRuleReturnScope<object, IToken> fromClause()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken FROM1 = null;
        AstParserRuleReturnScope<object, IToken> sub = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            FROM1 = (IToken)Match(input, FROM, Follow._FROM_in_fromClause914); if (state.failed) return retval;
            if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(FROM1), root_0);
            int alt1 = 0;
            int LA1_0 = input.LA(1);
            if (LA1_0 == IDENT) alt1 = 1;
            else if (LA1_0 == OPEN) alt1 = 2;
            else
            {
                if (state.backtracking > 0) { state.failed = true; return retval; }
                throw new NoViableAltException("", 101, 0, input);
            }
            if (alt1 == 1)
            {
                PushFollow(Follow._fromRange_in_fromClause927);
                sub = fromRange();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
            }
            else
            {
                PushFollow(Follow._fromSubQuery_in_fromClause950);
                sub = fromSubQuery();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
            }
            // SWQL.g: ( fromJoin | COMMA ! fromRange )*  -- the comma form only after a range
            while (true)
            {
                int LA2_0 = input.LA(1);
                if (LA2_0 == LEFT || LA2_0 == RIGHT || LA2_0 == FULL || LA2_0 == INNER || LA2_0 == JOIN)
                {
                    PushFollow(alt1 == 1 ? Follow._fromJoin_in_fromClause931 : Follow._fromJoin_in_fromClause954);
                    sub = fromJoin();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                }
                else if (LA2_0 == COMMA && alt1 == 1)
                {
                    Match(input, COMMA, Follow._COMMA_in_fromClause937); if (state.failed) return retval;
                    PushFollow(Follow._fromRange_in_fromClause940);
                    sub = fromRange();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                }
                else
                {
                    break;
                }
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "fromClause"

    // $ANTLR start "fromJoin"
    // SWQL.g: fromJoin : joinType ( fromRange | OPEN selectStatement CLOSE asAlias ) onFragment
    //     -> ^( JOIN joinType ( fromRange )? ( selectStatement asAlias )? onFragment ) ;
    [GrammarRule("fromJoin")]
    private AstParserRuleReturnScope<object, IToken> fromJoin()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> joinType1 = default(AstParserRuleReturnScope<object, IToken>);
        AstParserRuleReturnScope<object, IToken> fromRange2 = default(AstParserRuleReturnScope<object, IToken>);
        AstParserRuleReturnScope<object, IToken> selectStatement3 = default(AstParserRuleReturnScope<object, IToken>);
        AstParserRuleReturnScope<object, IToken> asAlias4 = default(AstParserRuleReturnScope<object, IToken>);
        AstParserRuleReturnScope<object, IToken> onFragment5 = default(AstParserRuleReturnScope<object, IToken>);
        RewriteRuleSubtreeStream stream_joinType = new RewriteRuleSubtreeStream(adaptor, "rule joinType");
        RewriteRuleSubtreeStream stream_fromRange = new RewriteRuleSubtreeStream(adaptor, "rule fromRange");
        RewriteRuleSubtreeStream stream_selectStatement = new RewriteRuleSubtreeStream(adaptor, "rule selectStatement");
        RewriteRuleSubtreeStream stream_asAlias = new RewriteRuleSubtreeStream(adaptor, "rule asAlias");
        RewriteRuleSubtreeStream stream_onFragment = new RewriteRuleSubtreeStream(adaptor, "rule onFragment");
        try
        {
            PushFollow(Follow._joinType_in_fromJoin982);
            joinType1 = joinType();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) stream_joinType.Add(joinType1.Tree);
            int LA1_0 = input.LA(1);
            if (LA1_0 == IDENT)
            {
                PushFollow(Follow._fromRange_in_fromJoin987);
                fromRange2 = fromRange();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) stream_fromRange.Add(fromRange2.Tree);
            }
            else if (LA1_0 == OPEN)
            {
                Match(input, OPEN, Follow._OPEN_in_fromJoin992); if (state.failed) return retval;
                PushFollow(Follow._selectStatement_in_fromJoin995);
                selectStatement3 = selectStatement();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) stream_selectStatement.Add(selectStatement3.Tree);
                Match(input, CLOSE, Follow._CLOSE_in_fromJoin997); if (state.failed) return retval;
                PushFollow(Follow._asAlias_in_fromJoin1000);
                asAlias4 = asAlias();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) stream_asAlias.Add(asAlias4.Tree);
            }
            else
            {
                if (state.backtracking > 0) { state.failed = true; return retval; }
                throw new NoViableAltException("", 102, 0, input);
            }
            PushFollow(Follow._onFragment_in_fromJoin1005);
            onFragment5 = onFragment();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) stream_onFragment.Add(onFragment5.Tree);

            // AST REWRITE
            if (state.backtracking == 0)
            {
                retval.Tree = root_0;
                root_0 = (object)adaptor.Nil();
                object root_1 = (object)adaptor.Nil();
                root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(JOIN, "JOIN"), root_1);
                adaptor.AddChild(root_1, stream_joinType.NextTree());
                if (stream_fromRange.HasNext) adaptor.AddChild(root_1, stream_fromRange.NextTree());
                stream_fromRange.Reset();
                if (stream_selectStatement.HasNext) adaptor.AddChild(root_1, stream_selectStatement.NextTree());
                stream_selectStatement.Reset();
                if (stream_asAlias.HasNext) adaptor.AddChild(root_1, stream_asAlias.NextTree());
                stream_asAlias.Reset();
                adaptor.AddChild(root_1, stream_onFragment.NextTree());
                adaptor.AddChild(root_0, root_1);
                retval.Tree = root_0;
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "fromJoin"

    // $ANTLR start "joinType"
    // SWQL.g: joinType : LEFT ( OUTER )? JOIN -> LEFT | RIGHT ( OUTER )? JOIN -> RIGHT | FULL JOIN -> FULL
    //     | INNER JOIN -> INNER | JOIN -> INNER ;
    [GrammarRule("joinType")]
    private AstParserRuleReturnScope<object, IToken> joinType()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken kind = null;
        try
        {
            switch (input.LA(1))
            {
            case LEFT:
                kind = (IToken)Match(input, LEFT, Follow._LEFT_in_joinType1017); if (state.failed) return retval;
                if (input.LA(1) == OUTER) { Match(input, OUTER, Follow._OUTER_in_joinType1019); if (state.failed) return retval; }
                Match(input, JOIN, Follow._JOIN_in_joinType1022); if (state.failed) return retval;
                break;
            case RIGHT:
                kind = (IToken)Match(input, RIGHT, Follow._RIGHT_in_joinType1036); if (state.failed) return retval;
                if (input.LA(1) == OUTER) { Match(input, OUTER, Follow._OUTER_in_joinType1038); if (state.failed) return retval; }
                Match(input, JOIN, Follow._JOIN_in_joinType1041); if (state.failed) return retval;
                break;
            case FULL:
                kind = (IToken)Match(input, FULL, Follow._FULL_in_joinType1055); if (state.failed) return retval;
                Match(input, JOIN, Follow._JOIN_in_joinType1057); if (state.failed) return retval;
                break;
            case INNER:
                kind = (IToken)Match(input, INNER, Follow._INNER_in_joinType1071); if (state.failed) return retval;
                Match(input, JOIN, Follow._JOIN_in_joinType1073); if (state.failed) return retval;
                break;
            case JOIN:
                Match(input, JOIN, Follow._JOIN_in_joinType1087); if (state.failed) return retval;
                break;
            default:
                if (state.backtracking > 0) { state.failed = true; return retval; }
                throw new NoViableAltException("", 103, 0, input);
            }

            // AST REWRITE
            if (state.backtracking == 0)
            {
                root_0 = (object)adaptor.Nil();
                adaptor.AddChild(root_0, kind != null ? (object)adaptor.Create(kind) : (object)adaptor.Create(INNER, "INNER"));
                retval.Tree = root_0;
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "joinType"

    // $ANTLR start "onFragment"
    // SWQL.g: onFragment : ON ^ logicalExpression ;
    [GrammarRule("onFragment")]
    private AstParserRuleReturnScope<object, IToken> onFragment()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken ON1 = null;
        AstParserRuleReturnScope<object, IToken> logicalExpression2 = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            ON1 = (IToken)Match(input, ON, Follow._ON_in_onFragment1108); if (state.failed) return retval;
            if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(ON1), root_0);
            PushFollow(Follow._logicalExpression_in_onFragment1111);
            logicalExpression2 = logicalExpression();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, logicalExpression2.Tree);
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "onFragment"

    // $ANTLR start "granularityParameter"
    // SWQL.g: granularityParameter : NUM_INT ( IDENT )? | QUOTED_STRING ;
    [GrammarRule("granularityParameter")]
    private AstParserRuleReturnScope<object, IToken> granularityParameter()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken t = null;
        try
        {
            root_0 = (object)adaptor.Nil();
            if (input.LA(1) == NUM_INT)
            {
                t = (IToken)Match(input, NUM_INT, Follow._NUM_INT_in_granularityParameter1700); if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(t));
                if (input.LA(1) == IDENT)
                {
                    t = (IToken)Match(input, IDENT, Follow._IDENT_in_granularityParameter1704); if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(t));
                }
            }
            else if (input.LA(1) == QUOTED_STRING)
            {
                t = (IToken)Match(input, QUOTED_STRING, Follow._QUOTED_STRING_in_granularityParameter1711); if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(t));
            }
            else
            {
                if (state.backtracking > 0) { state.failed = true; return retval; }
                throw new NoViableAltException("", 104, 0, input);
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "granularityParameter"

    // $ANTLR start "withClause"
    // SWQL.g: withClause : WITH LIMITATION NUM_INT
    //     | ( WITH {filter}? IDENT ON qualifiedName WHERE logicalExpression )=> WITH IDENT ON qualifiedName WHERE logicalExpression
    //         -> WITH FILTER ON qualifiedName WHERE logicalExpression
    //     | WITH IDENT ( granularityParameter )? ;
    [GrammarRule("withClause")]
    private AstParserRuleReturnScope<object, IToken> withClause()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken t = null;
        AstParserRuleReturnScope<object, IToken> sub = default(AstParserRuleReturnScope<object, IToken>);
        RewriteRuleTokenStream stream_WITH = new RewriteRuleTokenStream(adaptor, "token WITH");
        RewriteRuleTokenStream stream_ON = new RewriteRuleTokenStream(adaptor, "token ON");
        RewriteRuleTokenStream stream_WHERE = new RewriteRuleTokenStream(adaptor, "token WHERE");
        RewriteRuleSubtreeStream stream_qualifiedName = new RewriteRuleSubtreeStream(adaptor, "rule qualifiedName");
        RewriteRuleSubtreeStream stream_logicalExpression = new RewriteRuleSubtreeStream(adaptor, "rule logicalExpression");
        try
        {
            int alt1 = 0;
            if (input.LA(1) == WITH)
            {
                int LA1_1 = input.LA(2);
                if (LA1_1 == LIMITATION) alt1 = 1;
                else if (LA1_1 == IDENT) alt1 = EvaluatePredicate(synpred3_SWQL_fragment) ? 2 : 3;
            }
            if (alt1 == 0)
            {
                if (state.backtracking > 0) { state.failed = true; return retval; }
                throw new NoViableAltException("", 105, 0, input);
            }
            switch (alt1)
            {
            case 1:
                root_0 = (object)adaptor.Nil();
                t = (IToken)Match(input, WITH, Follow._WITH_in_withClause1722); if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(t));
                t = (IToken)Match(input, LIMITATION, Follow._LIMITATION_in_withClause1724); if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(t));
                t = (IToken)Match(input, NUM_INT, Follow._NUM_INT_in_withClause1726); if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(t));
                break;
            case 2:
                t = (IToken)Match(input, WITH, Follow._WITH_in_withClause1761); if (state.failed) return retval;
                if (state.backtracking == 0) stream_WITH.Add(t);
                Match(input, IDENT, Follow._IDENT_in_withClause1763); if (state.failed) return retval;
                t = (IToken)Match(input, ON, Follow._ON_in_withClause1765); if (state.failed) return retval;
                if (state.backtracking == 0) stream_ON.Add(t);
                PushFollow(Follow._qualifiedName_in_withClause1767);
                sub = qualifiedName();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) stream_qualifiedName.Add(sub.Tree);
                t = (IToken)Match(input, WHERE, Follow._WHERE_in_withClause1769); if (state.failed) return retval;
                if (state.backtracking == 0) stream_WHERE.Add(t);
                PushFollow(Follow._logicalExpression_in_withClause1771);
                sub = logicalExpression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) stream_logicalExpression.Add(sub.Tree);

                // AST REWRITE
                if (state.backtracking == 0)
                {
                    retval.Tree = root_0;
                    root_0 = (object)adaptor.Nil();
                    adaptor.AddChild(root_0, stream_WITH.NextNode());
                    adaptor.AddChild(root_0, (object)adaptor.Create(FILTER, "FILTER"));
                    adaptor.AddChild(root_0, stream_ON.NextNode());
                    adaptor.AddChild(root_0, stream_qualifiedName.NextTree());
                    adaptor.AddChild(root_0, stream_WHERE.NextNode());
                    adaptor.AddChild(root_0, stream_logicalExpression.NextTree());
                    retval.Tree = root_0;
                }
                break;
            case 3:
                root_0 = (object)adaptor.Nil();
                t = (IToken)Match(input, WITH, Follow._WITH_in_withClause1731); if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(t));
                t = (IToken)Match(input, IDENT, Follow._IDENT_in_withClause1733); if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(t));
                if (input.LA(1) == NUM_INT || input.LA(1) == QUOTED_STRING)
                {
                    PushFollow(Follow._granularityParameter_in_withClause1735);
                    sub = granularityParameter();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                }
                break;
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "withClause"

    // $ANTLR start "logicalExpression"
    // SWQL.g: logicalExpression : expression ;
    [GrammarRule("logicalExpression")]
    public AstParserRuleReturnScope<object, IToken> logicalExpression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> expression1 = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._expression_in_logicalExpression1826);
            expression1 = expression();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, expression1.Tree);
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "logicalExpression"

    // $ANTLR start "expression"
    // SWQL.g: expression : logicalOrExpression ;
    [GrammarRule("expression")]
    private AstParserRuleReturnScope<object, IToken> expression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> logicalOrExpression1 = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._logicalOrExpression_in_expression1839);
            logicalOrExpression1 = logicalOrExpression();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, logicalOrExpression1.Tree);
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "expression"

    // $ANTLR start "logicalOrExpression"
    // SWQL.g: logicalOrExpression : logicalAndExpression ( OR ^ logicalAndExpression )* ;
    [GrammarRule("logicalOrExpression")]
    private AstParserRuleReturnScope<object, IToken> logicalOrExpression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken OR2 = null;
        AstParserRuleReturnScope<object, IToken> operand = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._logicalAndExpression_in_logicalOrExpression1852);
            operand = logicalAndExpression();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, operand.Tree);
            while (input.LA(1) == OR)
            {
                OR2 = (IToken)Match(input, OR, Follow._OR_in_logicalOrExpression1856); if (state.failed) return retval;
                if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(OR2), root_0);
                PushFollow(Follow._logicalAndExpression_in_logicalOrExpression1859);
                operand = logicalAndExpression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, operand.Tree);
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "logicalOrExpression"

    // $ANTLR start "logicalAndExpression"
    // SWQL.g: logicalAndExpression : negatedExpression ( AND ^ negatedExpression )* ;
    [GrammarRule("logicalAndExpression")]
    private AstParserRuleReturnScope<object, IToken> logicalAndExpression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken AND2 = null;
        AstParserRuleReturnScope<object, IToken> operand = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._negatedExpression_in_logicalAndExpression1875);
            operand = negatedExpression();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, operand.Tree);
            while (input.LA(1) == AND)
            {
                AND2 = (IToken)Match(input, AND, Follow._AND_in_logicalAndExpression1879); if (state.failed) return retval;
                if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(AND2), root_0);
                PushFollow(Follow._negatedExpression_in_logicalAndExpression1882);
                operand = negatedExpression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, operand.Tree);
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "logicalAndExpression"

    // $ANTLR start "negatedExpression"
    // SWQL.g: negatedExpression : NOT ^ negatedExpression | equalityExpression ;
    [GrammarRule("negatedExpression")]
    private AstParserRuleReturnScope<object, IToken> negatedExpression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken NOT1 = null;
        AstParserRuleReturnScope<object, IToken> operand = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            if (input.LA(1) == NOT)
            {
                NOT1 = (IToken)Match(input, NOT, Follow._NOT_in_negatedExpression1900); if (state.failed) return retval;
                if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(NOT1), root_0);
                PushFollow(Follow._negatedExpression_in_negatedExpression1905);
                operand = negatedExpression();
            }
            else
            {
                PushFollow(Follow._equalityExpression_in_negatedExpression1911);
                operand = equalityExpression();
            }
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, operand.Tree);
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "negatedExpression"

    // $ANTLR start "equalityExpression"
    // SWQL.g: equalityExpression : relationalExpression ( isNullOperator ^ | equalOperator ^ relationalExpression )? ;
    [GrammarRule("equalityExpression")]
    private AstParserRuleReturnScope<object, IToken> equalityExpression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> sub = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._relationalExpression_in_equalityExpression1922);
            sub = relationalExpression();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
            int LA1_0 = input.LA(1);
            if (LA1_0 == IS)
            {
                PushFollow(Follow._isNullOperator_in_equalityExpression1929);
                sub = isNullOperator();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot(sub.Tree, root_0);
            }
            else if (LA1_0 == EQ || LA1_0 == NE || LA1_0 == ISA)
            {
                PushFollow(Follow._equalOperator_in_equalityExpression1936);
                sub = equalOperator();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot(sub.Tree, root_0);
                PushFollow(Follow._relationalExpression_in_equalityExpression1939);
                sub = relationalExpression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "equalityExpression"

    // $ANTLR start "isNullOperator"
    // SWQL.g: isNullOperator : IS NULL -> IS_NULL | IS NOT NULL -> IS_NOT_NULL ;
    [GrammarRule("isNullOperator")]
    private AstParserRuleReturnScope<object, IToken> isNullOperator()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        try
        {
            bool negated = input.LA(2) == NOT;
            if (negated)
            {
                Match(input, IS, Follow._IS_in_isNullOperator1992); if (state.failed) return retval;
                Match(input, NOT, Follow._NOT_in_isNullOperator1994); if (state.failed) return retval;
                Match(input, NULL, Follow._NULL_in_isNullOperator1996); if (state.failed) return retval;
            }
            else
            {
                Match(input, IS, Follow._IS_in_isNullOperator1980); if (state.failed) return retval;
                Match(input, NULL, Follow._NULL_in_isNullOperator1982); if (state.failed) return retval;
            }

            // AST REWRITE
            if (state.backtracking == 0)
            {
                root_0 = (object)adaptor.Nil();
                adaptor.AddChild(root_0, negated ? (object)adaptor.Create(IS_NOT_NULL, "IS_NOT_NULL") : (object)adaptor.Create(IS_NULL, "IS_NULL"));
                retval.Tree = root_0;
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "isNullOperator"

    // $ANTLR start "equalOperator"
    // SWQL.g: equalOperator : EQ | NE | ISA ;
    [GrammarRule("equalOperator")]
    private AstParserRuleReturnScope<object, IToken> equalOperator()
    {
        return MatchTokenSet(EQ, NE, ISA);
    }
    // $ANTLR end "equalOperator"

    // $ANTLR start "inequalityOperator"
    // SWQL.g: inequalityOperator : LT | GT | LE | GE ;
    [GrammarRule("inequalityOperator")]
    private AstParserRuleReturnScope<object, IToken> inequalityOperator()
    {
        return MatchTokenSet(LT, GT, LE, GE);
    }
    // $ANTLR end "inequalityOperator"

    // $ANTLR start "relationalExpression"
    // SWQL.g: relationalExpression : additiveExpression ( ( inequalityOperator ^ additiveExpression )*
    //     | inOperator ^ ( inList | PARAM ) | betweenOperator ^ additiveExpression AND ! additiveExpression
    //     | likeOperator ^ concatenation ) ;
    [GrammarRule("relationalExpression")]
    private AstParserRuleReturnScope<object, IToken> relationalExpression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken PARAM1 = null;
        AstParserRuleReturnScope<object, IToken> sub = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._additiveExpression_in_relationalExpression2012);
            sub = additiveExpression();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);

            int LA1_0 = input.LA(1);
            int alt1 = 1;
            if (LA1_0 == IN) alt1 = 2;
            else if (LA1_0 == BETWEEN) alt1 = 3;
            else if (LA1_0 == LIKE) alt1 = 4;
            else if (LA1_0 == NOT)
            {
                int LA1_1 = input.LA(2);
                if (LA1_1 == IN) alt1 = 2;
                else if (LA1_1 == BETWEEN) alt1 = 3;
                else if (LA1_1 == LIKE) alt1 = 4;
                else
                {
                    if (state.backtracking > 0) { state.failed = true; return retval; }
                    throw new NoViableAltException("", 106, 1, input);
                }
            }
            switch (alt1)
            {
            case 1:
                while (input.LA(1) == LT || input.LA(1) == GT || input.LA(1) == LE || input.LA(1) == GE)
                {
                    PushFollow(Follow._inequalityOperator_in_relationalExpression2016);
                    sub = inequalityOperator();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot(sub.Tree, root_0);
                    PushFollow(Follow._additiveExpression_in_relationalExpression2019);
                    sub = additiveExpression();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                }
                break;
            case 2:
                PushFollow(Follow._inOperator_in_relationalExpression2032);
                sub = inOperator();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot(sub.Tree, root_0);
                if (input.LA(1) == PARAM)
                {
                    PARAM1 = (IToken)Match(input, PARAM, Follow._PARAM_in_relationalExpression2040); if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(PARAM1));
                }
                else
                {
                    PushFollow(Follow._inList_in_relationalExpression2036);
                    sub = inList();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                }
                break;
            case 3:
                PushFollow(Follow._betweenOperator_in_relationalExpression2052);
                sub = betweenOperator();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot(sub.Tree, root_0);
                PushFollow(Follow._additiveExpression_in_relationalExpression2057);
                sub = additiveExpression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                Match(input, AND, Follow._AND_in_relationalExpression2059); if (state.failed) return retval;
                PushFollow(Follow._additiveExpression_in_relationalExpression2064);
                sub = additiveExpression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                break;
            case 4:
                PushFollow(Follow._likeOperator_in_relationalExpression2075);
                sub = likeOperator();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot(sub.Tree, root_0);
                PushFollow(Follow._concatenation_in_relationalExpression2078);
                sub = concatenation();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                break;
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "relationalExpression"

    // $ANTLR start "inOperator"
    // SWQL.g: inOperator : IN | NOT IN -> NOT_IN ;
    [GrammarRule("inOperator")]
    private AstParserRuleReturnScope<object, IToken> inOperator()
    {
        return NegatableOperator(IN, NOT_IN, "NOT_IN", Follow._IN_in_inOperator2122, Follow._NOT_in_inOperator2127, Follow._IN_in_inOperator2129);
    }
    // $ANTLR end "inOperator"

    // $ANTLR start "betweenOperator"
    // SWQL.g: betweenOperator : BETWEEN | NOT BETWEEN -> NOT_BETWEEN ;
    [GrammarRule("betweenOperator")]
    private AstParserRuleReturnScope<object, IToken> betweenOperator()
    {
        return NegatableOperator(BETWEEN, NOT_BETWEEN, "NOT_BETWEEN", Follow._BETWEEN_in_betweenOperator2145, Follow._NOT_in_betweenOperator2150, Follow._BETWEEN_in_betweenOperator2152);
    }
    // $ANTLR end "betweenOperator"

    // $ANTLR start "compoundExpr"
    // SWQL.g: compoundExpr : qualifiedName | OPEN ! ( expression ( COMMA ! expression )* | subQuery ) CLOSE ! ;
    [GrammarRule("compoundExpr")]
    private AstParserRuleReturnScope<object, IToken> compoundExpr()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> sub = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            int LA1_0 = input.LA(1);
            if (LA1_0 == IDENT)
            {
                PushFollow(Follow._qualifiedName_in_compoundExpr2839);
                sub = qualifiedName();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
            }
            else if (LA1_0 == OPEN)
            {
                Match(input, OPEN, Follow._OPEN_in_compoundExpr2846); if (state.failed) return retval;
                if (input.LA(1) == SELECT)
                {
                    PushFollow(Follow._subQuery_in_compoundExpr2865);
                    sub = subQuery();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                }
                else
                {
                    PushFollow(Follow._expression_in_compoundExpr2852);
                    sub = expression();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                    while (input.LA(1) == COMMA)
                    {
                        Match(input, COMMA, Follow._COMMA_in_compoundExpr2855); if (state.failed) return retval;
                        PushFollow(Follow._expression_in_compoundExpr2858);
                        sub = expression();
                        PopFollow();
                        if (state.failed) return retval;
                        if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                    }
                }
                Match(input, CLOSE, Follow._CLOSE_in_compoundExpr2869); if (state.failed) return retval;
            }
            else
            {
                if (state.backtracking > 0) { state.failed = true; return retval; }
                throw new NoViableAltException("", 107, 0, input);
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "compoundExpr"

    // $ANTLR start "exprList"
    // SWQL.g: exprList : ( expression ( ( COMMA ! expression )+ | FROM ! expression | AS ! identifier )? | FROM ! expression )? ;
    [GrammarRule("exprList")]
    private AstParserRuleReturnScope<object, IToken> exprList()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> sub = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            int LA1_0 = input.LA(1);
            if (LA1_0 == FROM)
            {
                Match(input, FROM, Follow._FROM_in_exprList2917); if (state.failed) return retval;
                PushFollow(Follow._expression_in_exprList2919);
                sub = expression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
            }
            else if (LA1_0 != CLOSE)
            {
                PushFollow(Follow._expression_in_exprList2886);
                sub = expression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                int LA2_0 = input.LA(1);
                if (LA2_0 == COMMA)
                {
                    while (input.LA(1) == COMMA)
                    {
                        Match(input, COMMA, Follow._COMMA_in_exprList2891); if (state.failed) return retval;
                        PushFollow(Follow._expression_in_exprList2894);
                        sub = expression();
                        PopFollow();
                        if (state.failed) return retval;
                        if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                    }
                }
                else if (LA2_0 == FROM)
                {
                    Match(input, FROM, Follow._FROM_in_exprList2900); if (state.failed) return retval;
                    PushFollow(Follow._expression_in_exprList2903);
                    sub = expression();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                }
                else if (LA2_0 == AS)
                {
                    Match(input, AS, Follow._AS_in_exprList2907); if (state.failed) return retval;
                    PushFollow(Follow._identifier_in_exprList2910);
                    sub = identifier();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
                }
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "exprList"

    // $ANTLR start "subQuery"
    // SWQL.g: subQuery : selectStatement ;
    [GrammarRule("subQuery")]
    private AstParserRuleReturnScope<object, IToken> subQuery()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> selectStatement1 = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._selectStatement_in_subQuery2933);
            selectStatement1 = selectStatement();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, selectStatement1.Tree);
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "subQuery"

    // $ANTLR start "namedParamList"
    // SWQL.g: namedParamList : namedParam ( COMMA ! namedParam )* ;
    [GrammarRule("namedParamList")]
    private AstParserRuleReturnScope<object, IToken> namedParamList()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> namedParam1 = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._namedParam_in_namedParamList2950);
            namedParam1 = namedParam();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, namedParam1.Tree);
            while (input.LA(1) == COMMA)
            {
                Match(input, COMMA, Follow._COMMA_in_namedParamList2953); if (state.failed) return retval;
                PushFollow(Follow._namedParam_in_namedParamList2956);
                namedParam1 = namedParam();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, namedParam1.Tree);
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "namedParamList"

    // $ANTLR start "namedParam"
    // SWQL.g: namedParam : identifier EQ ! expression ;
    [GrammarRule("namedParam")]
    private AstParserRuleReturnScope<object, IToken> namedParam()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> sub = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._identifier_in_namedParam2972);
            sub = identifier();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
            Match(input, EQ, Follow._EQ_in_namedParam2974); if (state.failed) return retval;
            PushFollow(Follow._expression_in_namedParam2977);
            sub = expression();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, sub.Tree);
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "namedParam"

    // $ANTLR start "qualifiedName"
    // SWQL.g: qualifiedName : identifier ( DOT ^ identifier )* ;
    [GrammarRule("qualifiedName")]
    private AstParserRuleReturnScope<object, IToken> qualifiedName()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken DOT2 = null;
        AstParserRuleReturnScope<object, IToken> identifier1 = default(AstParserRuleReturnScope<object, IToken>);
        try
        {
            root_0 = (object)adaptor.Nil();
            PushFollow(Follow._identifier_in_qualifiedName3047);
            identifier1 = identifier();
            PopFollow();
            if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, identifier1.Tree);
            while (input.LA(1) == DOT)
            {
                DOT2 = (IToken)Match(input, DOT, Follow._DOT_in_qualifiedName3051); if (state.failed) return retval;
                if (state.backtracking == 0) root_0 = (object)adaptor.BecomeRoot((object)adaptor.Create(DOT2), root_0);
                PushFollow(Follow._identifier_in_qualifiedName3054);
                identifier1 = identifier();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, identifier1.Tree);
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "qualifiedName"

    // $ANTLR start "identifier"
    // SWQL.g: identifier : IDENT ;
    [GrammarRule("identifier")]
    private AstParserRuleReturnScope<object, IToken> identifier()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken IDENT1 = null;
        try
        {
            root_0 = (object)adaptor.Nil();
            IDENT1 = (IToken)Match(input, IDENT, Follow._IDENT_in_identifier3069); if (state.failed) return retval;
            if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(IDENT1));
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
    // $ANTLR end "identifier"

    // $ANTLR start "constant"
    // SWQL.g: constant : NUM_INT | NUM_FLOAT | QUOTED_STRING | NULL | TRUE | FALSE ;
    [GrammarRule("constant")]
    private AstParserRuleReturnScope<object, IToken> constant()
    {
        return MatchTokenSet(NUM_INT, NUM_FLOAT, QUOTED_STRING, NULL, TRUE, FALSE);
    }
    // $ANTLR end "constant"

    // $ANTLR start "paramOrInt"
    // SWQL.g: paramOrInt : PARAM | NUM_INT ;
    [GrammarRule("paramOrInt")]
    private AstParserRuleReturnScope<object, IToken> paramOrInt()
    {
        return MatchTokenSet(PARAM, NUM_INT);
    }
    // $ANTLR end "paramOrInt"

    /// <summary>
    /// Checks for "grouping sets", the two identifiers that open the sets form of GROUP BY.
    /// </summary>
    public void synpred1_SWQL_fragment()
    {
        if (!input.LT(1).Text.Equals("grouping", System.StringComparison.OrdinalIgnoreCase))
        {
            if (state.backtracking > 0) { state.failed = true; return; }
            throw new FailedPredicateException(input, "synpred1_SWQL", " input.LT(1).Text.Equals(\"grouping\", System.StringComparison.OrdinalIgnoreCase) ");
        }
        Match(input, IDENT, Follow._IDENT_in_synpred1_SWQL1309); if (state.failed) return;
        if (!input.LT(1).Text.Equals("sets", System.StringComparison.OrdinalIgnoreCase))
        {
            if (state.backtracking > 0) { state.failed = true; return; }
            throw new FailedPredicateException(input, "synpred1_SWQL", " input.LT(1).Text.Equals(\"sets\", System.StringComparison.OrdinalIgnoreCase) ");
        }
        Match(input, IDENT, Follow._IDENT_in_synpred1_SWQL1320); if (state.failed) return;
    }

    // Matches one token of a set (the body ANTLR generates for a rule made of single tokens).
    private AstParserRuleReturnScope<object, IToken> MatchTokenSet(params int[] types)
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        try
        {
            root_0 = (object)adaptor.Nil();
            IToken set1 = (IToken)input.LT(1);
            if (System.Array.IndexOf(types, input.LA(1)) >= 0)
            {
                input.Consume();
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(set1));
                state.errorRecovery = false;
                state.failed = false;
            }
            else
            {
                if (state.backtracking > 0) { state.failed = true; return retval; }
                throw new MismatchedSetException(null, input);
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }

    // Body of inOperator and betweenOperator: OP | NOT OP -> NEGATED.
    private AstParserRuleReturnScope<object, IToken> NegatableOperator(int op, int negatedType, string negatedText, BitSet followOp, BitSet followNot, BitSet followNegatedOp)
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        try
        {
            root_0 = (object)adaptor.Nil();
            if (input.LA(1) == NOT)
            {
                Match(input, NOT, followNot); if (state.failed) return retval;
                Match(input, op, followNegatedOp); if (state.failed) return retval;
                // AST REWRITE
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(negatedType, negatedText));
            }
            else
            {
                IToken op1 = (IToken)Match(input, op, followOp); if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, (object)adaptor.Create(op1));
            }
            retval.Stop = input.LT(-1);
            if (state.backtracking == 0)
            {
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        return retval;
    }
}

}
