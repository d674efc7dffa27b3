/*
 * Parses the LIKE and NOT LIKE operators, the operand of an IN list, and the chain of arithmetic
 * and bitwise operators into abstract syntax trees. Precedence comes from the call chain:
 * concatenation calls additiveExpression, which calls multiplyExpression for each operand, which
 * calls unaryExpression, which goes on to caseExpression or primaryExpression. Every rule reads
 * the shared token stream `input` through one-token lookahead, builds nodes through the shared
 * `adaptor`, and returns its tree with its first and last tokens. While `state.backtracking` is
 * above zero, no trees are built and a mismatch sets `state.failed` instead of throwing. Otherwise
 * a RecognitionException becomes an SWQLSyntaxException that carries the line and column.
 */
namespace ValteMex.Data.SWQL.Parser
{
	#pragma warning disable 168, 219
	#pragma warning disable 162
	
	using System.Collections.Generic;
	using Antlr.Runtime;
	using Hashtable = System.Collections.Hashtable;


	using Antlr.Runtime.Tree;
	using RewriteRuleITokenStream = Antlr.Runtime.Tree.RewriteRuleTokenStream;
	using System.CodeDom;
	using System.CodeDom.Compiler;

internal partial class SWQLParser : Parser
{
    /// <summary>
    /// Matches either a lone LIKE or the pair NOT LIKE, and produces one operator node: the LIKE
    /// token itself, or an imaginary NOT_LIKE node. Any other first token fails.
    /// </summary>
    [GrammarRule("likeOperator")]
    private AstParserRuleReturnScope<object, IToken> likeOperator()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        // The first unconsumed token is recorded as the rule's start, so SetTokenBoundaries can
        // later tie the tree to its source span.
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken LIKE162 = null;
        IToken NOT163 = null;
        IToken LIKE164 = null;
        object LIKE162_tree = null;
        // These streams collect matched tokens for the rewrite step. The NOT LIKE rewrite below
        // builds a fresh node and never reads them.
        RewriteRuleITokenStream stream_NOT = new RewriteRuleITokenStream(adaptor, "token NOT");
        RewriteRuleITokenStream stream_LIKE = new RewriteRuleITokenStream(adaptor, "token LIKE");
        try
        {
            // Picks the alternative from one token of lookahead: LIKE selects 1, NOT selects 2.
            // Anything else is a syntax error at this point.
            int alt31 = 2;
            int LA31_0 = input.LA(1);
            if ((LA31_0 == LIKE))
            {
                alt31 = 1;
            }
            else if ((LA31_0 == NOT))
            {
                alt31 = 2;
            }
            else
            {
                // While the parser is trying an alternative speculatively, failure is signalled by
                // the flag and an early return, so the caller can rewind and try another path
                // without exception overhead.
                if (state.backtracking > 0)
                {
                    state.failed = true;
                    return retval;
                }
                // Outside backtracking, the exception is caught by the handler at the end of this
                // method and rethrown as an SWQLSyntaxException.
                NoViableAltException nvae = new NoViableAltException("", 52, 0, input);
                throw nvae;
            }

            switch (alt31)
            {
                case 1:
                    // Plain LIKE: the matched token becomes the only child of a nil root, and
                    // RulePostProcessing later collapses that root so the LIKE node itself is
                    // returned.
                    root_0 = (object)adaptor.Nil();
                    LIKE162 = (IToken)Match(input, LIKE, Follow._LIKE_in_likeOperator2168);
                    if (state.failed) return retval;
                    // Tree nodes are created only when not backtracking, because speculative
                    // parses throw their results away.
                    if (state.backtracking == 0)
                    {
                        LIKE162_tree = (object)adaptor.Create(LIKE162);
                        adaptor.AddChild(root_0, LIKE162_tree);
                    }
                    break;
                case 2:
                    // NOT must be followed directly by LIKE. If LIKE does not follow, Match
                    // reports a mismatch and the second check of `state.failed` or the exception
                    // path ends the rule.
                    NOT163 = (IToken)Match(input, NOT, Follow._NOT_in_likeOperator2173);
                    if (state.failed) return retval;
                    if (state.backtracking == 0) stream_NOT.Add(NOT163);
                    LIKE164 = (IToken)Match(input, LIKE, Follow._LIKE_in_likeOperator2175);
                    if (state.failed) return retval;
                    if (state.backtracking == 0) stream_LIKE.Add(LIKE164);
                    if (state.backtracking == 0)
                    {

                        // AST REWRITE
                        if (state.backtracking == 0)
                        {
                            retval.Tree = root_0;
                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? (object)retval.Tree : null);

                            root_0 = (object)adaptor.Nil();
                            {
                                // Both tokens of NOT LIKE collapse into one imaginary NOT_LIKE
                                // node with no children. Later stages therefore tell the two forms
                                // apart by node type alone, and the NOT token does not survive in
                                // the tree.
                                adaptor.AddChild(root_0, (object)adaptor.Create(NOT_LIKE, "NOT_LIKE"));
                            }

                            retval.Tree = root_0;
                        }
                    }
                    break;

            }
            // LT(-1) is the last token this rule consumed, which closes the token range of the
            // result.
            retval.Stop = input.LT(-1);

            if (state.backtracking == 0)
            {
                // RulePostProcessing turns a nil root that has exactly one child into that child,
                // so callers receive the operator node itself and not a wrapper.
                retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
            }
        }
        catch (RecognitionException re)
        {
            // Every recognition error is rethrown as an SWQLSyntaxException with the message text
            // and the 1-based line and column of the offending token, so this rule never attempts
            // error recovery.
            throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
        }
        finally
        {
        }
        return retval;

    }

    /// <summary>
    /// Parses one compoundExpr and wraps it in an IN_LIST node, so the caller gets a single subtree
    /// that marks the operand of IN.
    /// </summary>
    [GrammarRule("inList")]
    private AstParserRuleReturnScope<object, IToken> inList()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        AstParserRuleReturnScope<object, IToken> compoundExpr165 = default(AstParserRuleReturnScope<object, IToken>);
        RewriteRuleSubtreeStream stream_compoundExpr = new RewriteRuleSubtreeStream(adaptor, "rule compoundExpr");
        try
        {
            {
                // The follow set is pushed for the duration of the sub-rule call and popped after
                // it. The push and pop must stay paired to keep the follow stack balanced across
                // the recursion.
                PushFollow(Follow._compoundExpr_in_inList2193);
                compoundExpr165 = compoundExpr();
                PopFollow();
                if (state.failed) return retval;
                // The sub-rule's tree is also kept in stream_compoundExpr, but the rewrite below
                // reads it through stream_c, which is built from the same result.
                if (state.backtracking == 0) stream_compoundExpr.Add(compoundExpr165.Tree);

                // AST REWRITE
                if (state.backtracking == 0)
                {
                    retval.Tree = root_0;
                    RewriteRuleSubtreeStream stream_c = new RewriteRuleSubtreeStream(adaptor, "rule c", compoundExpr165 != null ? compoundExpr165.Tree : null);
                    RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? (object)retval.Tree : null);

                    root_0 = (object)adaptor.Nil();
                    {
                        {
                            object root_1 = (object)adaptor.Nil();
                            // Builds a tree rooted at an imaginary IN_LIST node with the parsed
                            // expression as its only child. For example, a compoundExpr tree X
                            // becomes (IN_LIST X).
                            root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(IN_LIST, "IN_LIST"), root_1);

                            adaptor.AddChild(root_1, stream_c.NextTree());

                            adaptor.AddChild(root_0, root_1);
                        }

                    }

                    retval.Tree = root_0;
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
        finally
        {
        }
        return retval;

    }

    /// <summary>
    /// Parses exactly one additiveExpression and returns its tree unchanged. No concatenation
    /// operator is matched here, so this rule is the entry point of the arithmetic precedence
    /// chain.
    /// </summary>
    [GrammarRule("concatenation")]
    private AstParserRuleReturnScope<object, IToken> concatenation()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        List<object> list_e = null;
        AstParserRuleReturnScope<object, IToken> e = default(AstParserRuleReturnScope<object, IToken>);
        RewriteRuleSubtreeStream stream_additiveExpression = new RewriteRuleSubtreeStream(adaptor, "rule additiveExpression");
        try
        {
            {
                PushFollow(Follow._additiveExpression_in_concatenation2216);
                // The result is captured as label `e`. Its tree is collected into list_e, and the
                // rewrite replays it from that list.
                e = this.additiveExpression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) stream_additiveExpression.Add(e.Tree);
                // The list is created lazily and holds a single entry, because the rule matches
                // only one operand.
                if (list_e == null) list_e = new List<object>();
                list_e.Add(e.Tree);

                // AST REWRITE
                if (state.backtracking == 0)
                {
                    retval.Tree = root_0;
                    RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? (object)retval.Tree : null);
                    RewriteRuleSubtreeStream stream_e = new RewriteRuleSubtreeStream(adaptor, "token e", list_e);

                    root_0 = (object)adaptor.Nil();
                    {
                        // Emits the operand tree itself, with no new parent node, so the result of
                        // concatenation is whatever additiveExpression built.
                        adaptor.AddChild(root_0, stream_e.NextTree());
                    }

                    retval.Tree = root_0;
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
        finally
        {
        }
        return retval;

    }

    /// <summary>
    /// Parses operands joined by plus, minus, bitwise AND or bitwise OR. All four operators share
    /// one precedence level and group from the left, and each operand is a multiplyExpression, so
    /// multiplication binds tighter.
    /// </summary>
    [GrammarRule("additiveExpression")]
    private AstParserRuleReturnScope<object, IToken> additiveExpression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken PLUS167 = null;
        IToken MINUS168 = null;
        IToken BITWISEAND169 = null;
        IToken BITWISEOR170 = null;
        AstParserRuleReturnScope<object, IToken> multiplyExpression166 = default(AstParserRuleReturnScope<object, IToken>);
        AstParserRuleReturnScope<object, IToken> multiplyExpression171 = default(AstParserRuleReturnScope<object, IToken>);

        object PLUS167_tree = null;
        object MINUS168_tree = null;
        object BITWISEAND169_tree = null;
        object BITWISEOR170_tree = null;

        try
        {
            {
                // The nil root collects the first operand. Each operator found later is promoted
                // above everything built so far.
                root_0 = (object)adaptor.Nil();


                PushFollow(Follow._multiplyExpression_in_additiveExpression2234);
                multiplyExpression166 = multiplyExpression();
                PopFollow();
                if (state.failed) return retval;
                // The first operand is added under the nil root. If no operator follows,
                // RulePostProcessing returns this operand alone.
                if (state.backtracking == 0) adaptor.AddChild(root_0, multiplyExpression166.Tree);
                while (true)
                {
                    int alt33 = 2;
                    int LA33_0 = input.LA(1);

                    // The loop continues only while the next token is one of the four operators.
                    // Any other token ends the expression and leaves that token for the caller.
                    if ((LA33_0 == BITWISEAND || LA33_0 == BITWISEOR || LA33_0 == MINUS || LA33_0 == PLUS))
                    {
                        alt33 = 1;
                    }

                    if (alt33 != 1)
                    {
                        break;
                    }

                    // A second lookahead on the same token picks which operator to match. It is
                    // the same token the loop condition already checked.
                    int alt34 = 4;
                    switch (input.LA(1))
                    {
                        case PLUS:
                            {
                                alt34 = 1;
                            }
                            break;
                        case MINUS:
                            {
                                alt34 = 2;
                            }
                            break;
                        case BITWISEAND:
                            {
                                alt34 = 3;
                            }
                            break;
                        case BITWISEOR:
                            {
                                alt34 = 4;
                            }
                            break;
                        default:
                            if (state.backtracking > 0) { state.failed = true; return retval; }
                            NoViableAltException nvae = new NoViableAltException("", 53, 0, input);
                            throw nvae;
                    }

                    switch (alt34)
                    {
                        case 1:
                            {
                                PLUS167 = (IToken)Match(input, PLUS, Follow._PLUS_in_additiveExpression2240);
                                if (state.failed) return retval;
                                if (state.backtracking == 0)
                                {
                                    PLUS167_tree = (object)adaptor.Create(PLUS167);
                                    // BecomeRoot puts the operator above the current tree, which
                                    // makes the sequence left-associative. For a + b - c: after a,
                                    // root is (nil a); plus gives (+ a); adding b gives (+ a b);
                                    // minus gives (- (+ a b)); adding c gives (- (+ a b) c).
                                    root_0 = (object)adaptor.BecomeRoot(PLUS167_tree, root_0);
                                }

                            }
                            break;
                        case 2:
                            {
                                MINUS168 = (IToken)Match(input, MINUS, Follow._MINUS_in_additiveExpression2245);
                                if (state.failed) return retval;
                                if (state.backtracking == 0)
                                {
                                    MINUS168_tree = (object)adaptor.Create(MINUS168);
                                    root_0 = (object)adaptor.BecomeRoot(MINUS168_tree, root_0);
                                }

                            }
                            break;
                        case 3:
                            {
                                BITWISEAND169 = (IToken)Match(input, BITWISEAND, Follow._BITWISEAND_in_additiveExpression2250);
                                if (state.failed) return retval;
                                if (state.backtracking == 0)
                                {
                                    BITWISEAND169_tree = (object)adaptor.Create(BITWISEAND169);
                                    // Bitwise AND is promoted exactly like plus, so a & b + c
                                    // groups as (+ (& a b) c) and not by any separate bitwise
                                    // precedence.
                                    root_0 = (object)adaptor.BecomeRoot(BITWISEAND169_tree, root_0);
                                }

                            }
                            break;
                        case 4:
                            {
                                BITWISEOR170 = (IToken)Match(input, BITWISEOR, Follow._BITWISEOR_in_additiveExpression2255);
                                if (state.failed) return retval;
                                if (state.backtracking == 0)
                                {
                                    BITWISEOR170_tree = (object)adaptor.Create(BITWISEOR170);
                                    // Bitwise OR follows the same pattern. a | b - c groups as (-
                                    // (| a b) c).
                                    root_0 = (object)adaptor.BecomeRoot(BITWISEOR170_tree, root_0);
                                }

                            }
                            break;

                    }

                    // Each right operand is a full multiplyExpression, attached as the second
                    // child of the operator just promoted.
                    PushFollow(Follow._multiplyExpression_in_additiveExpression2260);
                    multiplyExpression171 = multiplyExpression();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, multiplyExpression171.Tree);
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
        finally
        {
        }
        return retval;

    }

    /// <summary>
    /// Parses operands joined by STAR, DIV or MODULO at one precedence level, grouping from the
    /// left. Each operand is a unaryExpression, so a sign or bitwise NOT binds tighter than any of
    /// these operators.
    /// </summary>
    [GrammarRule("multiplyExpression")]
    private AstParserRuleReturnScope<object, IToken> multiplyExpression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken STAR172 = null;
        IToken DIV173 = null;
        IToken MODULO174 = null;
        AstParserRuleReturnScope<object, IToken> unaryExpression175 = default(AstParserRuleReturnScope<object, IToken>);
        AstParserRuleReturnScope<object, IToken> unaryExpression176 = default(AstParserRuleReturnScope<object, IToken>);

        object STAR172_tree = null;
        object DIV173_tree = null;
        object MODULO174_tree = null;

        try
        {
            {
                // The nil root holds the first unaryExpression until the first operator is
                // promoted above it.
                root_0 = (object)adaptor.Nil();


                PushFollow(Follow._unaryExpression_in_multiplyExpression2275);
                unaryExpression175 = unaryExpression();
                PopFollow();
                if (state.failed) return retval;
                if (state.backtracking == 0) adaptor.AddChild(root_0, unaryExpression175.Tree);
                while (true)
                {
                    int alt35 = 2;
                    int LA35_0 = input.LA(1);

                    // The loop continues only while the next token is STAR, DIV or MODULO.
                    // Anything else, including PLUS or MINUS, returns control to
                    // additiveExpression.
                    if ((LA35_0 == DIV || LA35_0 == MODULO || LA35_0 == STAR))
                    {
                        alt35 = 1;
                    }

                    if (alt35 != 1)
                    {
                        break;
                    }

                    int alt36 = 3;
                    switch (input.LA(1))
                    {
                        case STAR:
                            {
                                alt36 = 1;
                            }
                            break;
                        case DIV:
                            {
                                alt36 = 2;
                            }
                            break;
                        case MODULO:
                            {
                                alt36 = 3;
                            }
                            break;
                        default:
                            if (state.backtracking > 0) { state.failed = true; return retval; }
                            NoViableAltException nvae = new NoViableAltException("", 55, 0, input);
                            throw nvae;
                    }

                    switch (alt36)
                    {
                        case 1:
                            {
                                STAR172 = (IToken)Match(input, STAR, Follow._STAR_in_multiplyExpression2281);
                                if (state.failed) return retval;
                                if (state.backtracking == 0)
                                {
                                    STAR172_tree = (object)adaptor.Create(STAR172);
                                    // Promotion works the same way as in additiveExpression. For a
                                    // * b % c: (* a b) is built first, then MODULO is promoted,
                                    // giving (% (* a b) c).
                                    root_0 = (object)adaptor.BecomeRoot(STAR172_tree, root_0);
                                }

                            }
                            break;
                        case 2:
                            {
                                DIV173 = (IToken)Match(input, DIV, Follow._DIV_in_multiplyExpression2286);
                                if (state.failed) return retval;
                                if (state.backtracking == 0)
                                {
                                    DIV173_tree = (object)adaptor.Create(DIV173);
                                    root_0 = (object)adaptor.BecomeRoot(DIV173_tree, root_0);
                                }

                            }
                            break;
                        case 3:
                            {
                                MODULO174 = (IToken)Match(input, MODULO, Follow._MODULO_in_multiplyExpression2291);
                                if (state.failed) return retval;
                                if (state.backtracking == 0)
                                {
                                    MODULO174_tree = (object)adaptor.Create(MODULO174);
                                    // MODULO sits at the same level as STAR and DIV, so a % b * c
                                    // becomes (* (% a b) c).
                                    root_0 = (object)adaptor.BecomeRoot(MODULO174_tree, root_0);
                                }

                            }
                            break;

                    }

                    // The right operand of each multiplicative operator is one unaryExpression,
                    // attached under the newly promoted operator.
                    PushFollow(Follow._unaryExpression_in_multiplyExpression2296);
                    unaryExpression176 = unaryExpression();
                    PopFollow();
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, unaryExpression176.Tree);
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
        finally
        {
        }
        return retval;

    }

    /// <summary>
    /// Parses a prefix minus, plus or bitwise NOT applied recursively to another unaryExpression.
    /// Otherwise it parses a caseExpression or a primaryExpression, the operand at the bottom of
    /// the arithmetic chain.
    /// </summary>
    [GrammarRule("unaryExpression")]
    private AstParserRuleReturnScope<object, IToken> unaryExpression()
    {
        AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
        retval.Start = input.LT(1);
        object root_0 = null;
        IToken MINUS177 = null;
        IToken PLUS179 = null;
        IToken BITWISENOT181 = null;
        AstParserRuleReturnScope<object, IToken> u = default(AstParserRuleReturnScope<object, IToken>);
        AstParserRuleReturnScope<object, IToken> caseExpression178 = default(AstParserRuleReturnScope<object, IToken>);
        AstParserRuleReturnScope<object, IToken> u2 = default(AstParserRuleReturnScope<object, IToken>);
        AstParserRuleReturnScope<object, IToken> primaryExpression183 = default(AstParserRuleReturnScope<object, IToken>);

        RewriteRuleITokenStream stream_BITWISENOT = new RewriteRuleITokenStream(adaptor, "token BITWISENOT");
        RewriteRuleITokenStream stream_MINUS = new RewriteRuleITokenStream(adaptor, "token MINUS");
        RewriteRuleITokenStream stream_PLUS = new RewriteRuleITokenStream(adaptor, "token PLUS");
        RewriteRuleSubtreeStream stream_unaryExpression = new RewriteRuleSubtreeStream(adaptor, "rule unaryExpression");
        try
        {
            // The alternative is chosen from a single lookahead token. Because a sign token here
            // starts a unary form, a - -b parses as (- a (UNARY_MINUS b)).
            int alt37 = 5;
            switch (input.LA(1))
            {
                case MINUS:
                    {
                        alt37 = 1;
                    }
                    break;
                case PLUS:
                    {
                        alt37 = 2;
                    }
                    break;
                case BITWISENOT:
                    {
                        alt37 = 3;
                    }
                    break;
                // Lookahead token type 16 selects the caseExpression alternative. This numeric
                // code is compared directly, not through a named constant.
                case 16:
                    {
                        alt37 = 4;
                    }
                    break;
                // Each of these numeric token types starts a primaryExpression. Any token type not
                // listed in this switch is rejected below.
                case 11:
                case 21:
                case 26:
                case 39:
                case 49:
                case 69:
                case 71:
                case 79:
                case 81:
                case 82:
                case 85:
                case 90:
                case 94:
                case 106:
                case 111:
                    {
                        alt37 = 5;
                    }
                    break;
                default:
                    if (state.backtracking > 0) { state.failed = true; return retval; }
                    NoViableAltException nvae = new NoViableAltException("", 57, 0, input);
                    throw nvae;
            }
            switch (alt37)
            {
                case 1:
                    {
                        // The MINUS token is consumed and kept in a stream, but the rewrite
                        // replaces it with an imaginary node.
                        MINUS177 = (IToken)Match(input, MINUS, Follow._MINUS_in_unaryExpression2312);
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_MINUS.Add(MINUS177);
                        PushFollow(Follow._unaryExpression_in_unaryExpression2316);
                        // Recursing into this same rule allows stacked prefixes. For example, - -
                        // x yields (UNARY_MINUS (UNARY_MINUS x)).
                        u = unaryExpression();
                        PopFollow();
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_unaryExpression.Add(u.Tree);
                        // AST REWRITE
                        if (state.backtracking == 0)
                        {
                            retval.Tree = root_0;
                            RewriteRuleSubtreeStream stream_u = new RewriteRuleSubtreeStream(adaptor, "rule u", u != null ? u.Tree : null);
                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? (object)retval.Tree : null);

                            root_0 = (object)adaptor.Nil();
                            {
                                {
                                    object root_1 = (object)adaptor.Nil();
                                    // The operand becomes the only child of an imaginary
                                    // UNARY_MINUS node. For example, -a * b gives (* (UNARY_MINUS
                                    // a) b), because multiplyExpression asks for the unary operand
                                    // first.
                                    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(UNARY_MINUS, "UNARY_MINUS"), root_1);

                                    adaptor.AddChild(root_1, stream_u.NextTree());

                                    adaptor.AddChild(root_0, root_1);
                                }

                            }

                            retval.Tree = root_0;
                        }
                    }
                    break;
                case 2:
                    {
                        PLUS179 = (IToken)Match(input, PLUS, Follow._PLUS_in_unaryExpression2330);
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_PLUS.Add(PLUS179);
                        PushFollow(Follow._unaryExpression_in_unaryExpression2334);
                        u2 = unaryExpression();
                        PopFollow();
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_unaryExpression.Add(u2.Tree);
                        // AST REWRITE
                        if (state.backtracking == 0)
                        {
                            retval.Tree = root_0;
                            RewriteRuleSubtreeStream stream_u = new RewriteRuleSubtreeStream(adaptor, "rule u", u2 != null ? u2.Tree : null);
                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? (object)retval.Tree : null);

                            root_0 = (object)adaptor.Nil();
                            {
                                {
                                    object root_1 = (object)adaptor.Nil();
                                    // Unary plus is not dropped. It gets its own UNARY_PLUS node,
                                    // so +x is kept as (UNARY_PLUS x) and not reduced to x.
                                    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(UNARY_PLUS, "UNARY_PLUS"), root_1);

                                    adaptor.AddChild(root_1, stream_u.NextTree());

                                    adaptor.AddChild(root_0, root_1);
                                }

                            }

                            retval.Tree = root_0;
                        }
                    }
                    break;
                case 3:
                    {
                        BITWISENOT181 = (IToken)Match(input, BITWISENOT, Follow._BITWISENOT_in_unaryExpression2351);
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_BITWISENOT.Add(BITWISENOT181);
                        PushFollow(Follow._unaryExpression_in_unaryExpression2355);
                        // Label u2 is reused for the operand after bitwise NOT. Only one
                        // alternative runs per call, so the PLUS branch and this branch never
                        // overlap.
                        u2 = unaryExpression();
                        PopFollow();
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_unaryExpression.Add(u2.Tree);
                        // AST REWRITE
                        if (state.backtracking == 0)
                        {
                            retval.Tree = root_0;
                            RewriteRuleSubtreeStream stream_u = new RewriteRuleSubtreeStream(adaptor, "rule u", u2 != null ? u2.Tree : null);
                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? (object)retval.Tree : null);

                            root_0 = (object)adaptor.Nil();
                            {
                                {
                                    object root_1 = (object)adaptor.Nil();
                                    // Unlike minus and plus, bitwise NOT keeps the matched
                                    // BITWISENOT token as the root node, taken from its stream.
                                    // This requires that token to have been added above, which
                                    // happens only when not backtracking.
                                    root_1 = (object)adaptor.BecomeRoot((object)stream_BITWISENOT.NextNode(), root_1);

                                    adaptor.AddChild(root_1, stream_u.NextTree());

                                    adaptor.AddChild(root_0, root_1);
                                }

                            }

                            retval.Tree = root_0;
                        }
                    }
                    break;
                case 4:
                    {
                        root_0 = (object)adaptor.Nil();


                        // A caseExpression is added as is under a nil root, and post-processing
                        // unwraps it to its own tree.
                        PushFollow(Follow._caseExpression_in_unaryExpression2369);
                        caseExpression178 = caseExpression();
                        PopFollow();
                        if (state.failed) return retval;
                        if (state.backtracking == 0) adaptor.AddChild(root_0, caseExpression178.Tree);

                    }
                    break;
                case 5:
                    {
                        root_0 = (object)adaptor.Nil();


                        // Every other accepted token begins a primaryExpression, whose tree is
                        // likewise returned unchanged after post-processing.
                        PushFollow(Follow._primaryExpression_in_unaryExpression2375);
                        primaryExpression183 = primaryExpression();
                        PopFollow();
                        if (state.failed) return retval;
                        if (state.backtracking == 0) adaptor.AddChild(root_0, primaryExpression183.Tree);

                    }
                    break;

            }
            // The stop token spans everything consumed, including nested prefix operators, so a
            // tree for - - x covers all three tokens.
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
        finally
        {
        }
        return retval;

    }
}
}
