/*
 * Parses the sort-direction keyword, the row window, the WHERE and HAVING filters, the select list
 * with optional aliases and the RETURN XML clause of an SWQL query. Each method reads tokens from
 * the shared input stream and returns the token span it matched plus an AST built through the
 * shared tree adaptor. Each one records its start token, matches tokens or calls sub-rules such as
 * logicalExpression, expression, identifier and paramOrInt, then records its stop token and
 * finishes the tree. While state.backtracking is above zero, a failure sets state.failed and
 * returns early, no tree nodes are built, and callers must check state.failed after every call. At
 * backtracking level zero, any RecognitionException becomes an SWQLSyntaxException carrying the
 * line and column, and WHERE and HAVING keep a paraphrase on the shared _paraphrases stack while
 * their expression is parsed.
 */
using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace ValteMex.Data.SWQL.Parser
{
    internal partial class SWQLParser : Antlr.Runtime.Parser
    {
        /// <summary>
        /// Parses one sort-direction keyword and reduces it to a single ASCENDING or DESCENDING
        /// node, so either of the two accepted spellings for each direction yields the same tree.
        /// </summary>
        [GrammarRule("ascendingOrDescending")]
        private AstParserRuleReturnScope<object, IToken> ascendingOrDescending()
        {
            // retval collects the Start and Stop tokens and the finished tree. It is returned even
            // after a backtracking failure, when its Tree is left unset, so the caller must test
            // state.failed before using it.
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            ((ParserRuleReturnScope<IToken>)retval).Start = (IToken)base.input.LT(1);
            object root_0 = null;

            IToken ASCENDING1 = null;
            IToken T__121_2 = null;
            IToken DESCENDING3 = null;
            IToken T__123_4 = null;

            RewriteRuleTokenStream stream_121 = new RewriteRuleTokenStream(adaptor, "token 121");
            RewriteRuleTokenStream stream_123 = new RewriteRuleTokenStream(adaptor, "token 123");
            RewriteRuleTokenStream stream_ASCENDING = new RewriteRuleTokenStream(adaptor, "token ASCENDING");
            RewriteRuleTokenStream stream_DESCENDING = new RewriteRuleTokenStream(adaptor, "token DESCENDING");
            try
            {
                // The outer decision uses one token of lookahead. Token type 9 or T__121 selects
                // the ascending group, DESCENDING or T__123 selects the descending group, and any
                // other token is a no-viable-alternative error.
                int alt7 = 2;
                int LA7_0 = base.input.LA(1);
                switch (LA7_0)
                {
                    case 9:
                    case T__121:
                        alt7 = 1;
                        break;
                    case DESCENDING:
                    case T__123:
                        alt7 = 2;
                        break;
                    default:
                        {
                            // During a speculative parse the rule reports failure through
                            // state.failed instead of throwing, so the enclosing attempt can fall
                            // back without an exception. The same pattern is used at every
                            // decision in this file.
                            if (state.backtracking > 0)
                            {
                                state.failed = true;
                                return retval;
                            }
                            NoViableAltException nvae = new NoViableAltException("", 34, 0, base.input);
                            throw nvae;
                        }
                }
                switch (alt7)
                {
                    case 1:
                        {
                            // The inner decision reads the same lookahead token again to pick
                            // which ascending spelling to match. No token is consumed between the
                            // two decisions, so the outer case already guarantees one of the two,
                            // and this default branch cannot be reached from here.
                            int alt3 = 2;
                            int LA3_0 = base.input.LA(1);
                            switch (LA3_0)
                            {
                                case 9:
                                    {
                                        alt3 = 1;
                                        break;
                                    }
                                case T__121:
                                    {
                                        alt3 = 2;
                                        break;
                                    }
                                default:
                                    {
                                        if (state.backtracking > 0)
                                        {
                                            state.failed = true;
                                            return retval;
                                        }
                                        NoViableAltException nvae = new NoViableAltException("", 32, 0, base.input);
                                        throw nvae;
                                    }
                            }
                            switch (alt3)
                            {
                                case 1:
                                    {
                                        // Match consumes the token. If it does not match during
                                        // backtracking, state.failed is set, and the next line
                                        // checks for that.
                                        ASCENDING1 = (IToken)base.Match(base.input, 9, SWQLParser.Follow._ASCENDING_in_ascendingOrDescending1473);
                                        if (state.failed)
                                        {
                                            return retval;
                                        }
                                        if (state.backtracking == 0)
                                            stream_ASCENDING.Add(ASCENDING1);


                                        // AST REWRITE
                                        // elements:          ASCENDING
                                        // rule labels:       retval
                                        if (state.backtracking == 0)
                                        {
                                            // In the rewrite the matched token is not kept: a
                                            // fresh ASCENDING node is created from its type and
                                            // text instead. This is why both ascending spellings
                                            // give an identical one-node tree.
                                            retval.Tree = root_0;
                                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval != null ? retval.Tree : null));

                                            root_0 = (object)adaptor.Nil();
                                            {
                                                {
                                                    object root_1 = (object)adaptor.Nil();
                                                    // BecomeRoot over an empty nil root just returns the
                                                    // new node, so root_1 is the lone ASCENDING node
                                                    // added under root_0.
                                                    root_1 = (object)adaptor.BecomeRoot(adaptor.Create(ASCENDING, "ASCENDING"), root_1);

                                                    adaptor.AddChild(root_0, root_1);
                                                }

                                            }

                                            retval.Tree = root_0;
                                        }
                                        break;
                                    }
                                case 2:
                                    {
                                        // This is the second ascending spelling. The rewrite below
                                        // builds the same ASCENDING node as the first branch,
                                        // which makes the two spellings synonyms.
                                        T__121_2 = (IToken)base.Match(base.input, T__121, SWQLParser.Follow._121_in_ascendingOrDescending1477);
                                        if (state.failed)
                                        {
                                            return retval;
                                        }
                                        if (state.backtracking == 0)
                                            stream_121.Add(T__121_2);


                                        // AST REWRITE
                                        // rule labels:       retval
                                        if (state.backtracking == 0)
                                        {
                                            retval.Tree = root_0;
                                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval != null ? retval.Tree : null));

                                            root_0 = (object)adaptor.Nil();
                                            {
                                                {
                                                    object root_1 = (object)adaptor.Nil();
                                                    root_1 = (object)adaptor.BecomeRoot(adaptor.Create(ASCENDING, "ASCENDING"), root_1);

                                                    adaptor.AddChild(root_0, root_1);
                                                }

                                            }

                                            retval.Tree = root_0;
                                        }
                                        break;
                                    }

                            }


                            break;
                        }
                    case 2:
                        {
                            // The descending group mirrors the ascending one: DESCENDING or T__123
                            // is matched, and either spelling becomes a newly created DESCENDING
                            // node. For example, input T__123 consumes that token and returns a
                            // tree made of one DESCENDING node.
                            int alt4 = 2;
                            int LA4_0 = base.input.LA(1);
                            switch (LA4_0)
                            {
                                case DESCENDING:
                                    {
                                        alt4 = 1;
                                        break;
                                    }
                                case T__123:
                                    {
                                        alt4 = 2;
                                        break;
                                    }
                                default:
                                    {
                                        if (state.backtracking > 0)
                                        {
                                            state.failed = true;
                                            return retval;
                                        }
                                        NoViableAltException nvae = new NoViableAltException("", 33, 0, base.input);
                                        throw nvae;
                                    }
                            }
                            switch (alt4)
                            {
                                case 1:
                                    {
                                        // The matched DESCENDING token is buffered, but the tree
                                        // below uses a newly created node rather than this token.
                                        DESCENDING3 = (IToken)base.Match(base.input, DESCENDING, SWQLParser.Follow._DESCENDING_in_ascendingOrDescending1490);
                                        if (state.failed)
                                        {
                                            return retval;
                                        }
                                        if (state.backtracking == 0)
                                            stream_DESCENDING.Add(DESCENDING3);


                                        // AST REWRITE
                                        // elements:          DESCENDING
                                        // rule labels:       retval
                                        if (state.backtracking == 0)
                                        {
                                            retval.Tree = root_0;
                                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval != null ? retval.Tree : null));

                                            root_0 = (object)adaptor.Nil();
                                            {
                                                {
                                                    object root_1 = (object)adaptor.Nil();
                                                    root_1 = (object)adaptor.BecomeRoot(adaptor.Create(DESCENDING, "DESCENDING"), root_1);

                                                    adaptor.AddChild(root_0, root_1);
                                                }

                                            }

                                            retval.Tree = root_0;
                                        }
                                        break;
                                    }
                                case 2:
                                    {
                                        T__123_4 = (IToken)base.Match(base.input, T__123, SWQLParser.Follow._123_in_ascendingOrDescending1494);
                                        if (state.failed)
                                        {
                                            return retval;
                                        }
                                        if (state.backtracking == 0)
                                            stream_123.Add(T__123_4);


                                        // AST REWRITE
                                        // rule labels:       retval
                                        if (state.backtracking == 0)
                                        {
                                            retval.Tree = root_0;
                                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval != null ? retval.Tree : null));

                                            root_0 = (object)adaptor.Nil();
                                            {
                                                {
                                                    object root_1 = (object)adaptor.Nil();
                                                    root_1 = (object)adaptor.BecomeRoot(adaptor.Create(DESCENDING, "DESCENDING"), root_1);

                                                    adaptor.AddChild(root_0, root_1);
                                                }

                                            }

                                            retval.Tree = root_0;
                                        }
                                        break;
                                    }

                            }


                            break;
                        }

                }
                ((ParserRuleReturnScope<IToken>)retval).Stop = (IToken)base.input.LT(-1);

                // Stop is now the last consumed token. RulePostProcessing turns the nil root with
                // its one child into that child. SetTokenBoundaries then gives the created node
                // the input range it covers, because that node was not built from an input token.
                if (state.backtracking == 0)
                {

                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, ((ParserRuleReturnScope<IToken>)retval).Start, ((ParserRuleReturnScope<IToken>)retval).Stop);
                }
            }
            catch (RecognitionException re)
            {
                // Errors outside backtracking are turned into SWQLSyntaxException, with the
                // message from GetErrorMessage and the line and column of the offending token. The
                // original exception is kept as the inner exception.
                throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
            }
            finally
            {
            }
            return retval;
        }

        /// <summary>
        /// Parses WITH ROWS &lt;from&gt; TO &lt;to&gt;, optionally followed by WITH and an
        /// identifier. The long form is rewritten with a TOTALROWS node added at the end, and the
        /// short form is kept token for token.
        /// </summary>
        [GrammarRule("rowWindowClause")]
        private AstParserRuleReturnScope<object, IToken> rowWindowClause()
        {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            ((ParserRuleReturnScope<IToken>)retval).Start = (IToken)base.input.LT(1);
            object root_0 = null;

            IToken WITH5 = null;
            IToken ROWS7 = null;
            IToken TO8 = null;
            IToken WITH9 = null;
            IToken IDENT10 = null;
            IToken WITH10 = null;
            IToken ROWS11 = null;
            IToken TO13 = null;
            // offset and limit hold the two paramOrInt results of the long form. paramOrInt12 and
            // paramOrInt14 hold them for the short form.
            AstParserRuleReturnScope<object, IToken> offset = null;

            AstParserRuleReturnScope<object, IToken> limit = null;

            AstParserRuleReturnScope<object, IToken> paramOrInt12 = null;

            AstParserRuleReturnScope<object, IToken> paramOrInt14 = null;

            object WITH10_tree = null;
            object ROWS11_tree = null;
            object TO13_tree = null;
            // These rewrite streams buffer the tokens and subtrees of alternative 1 in the order
            // they were matched, so the rewrite can read them back. Alternative 2 adds nodes
            // directly and does not use them.
            RewriteRuleTokenStream stream_IDENT = new RewriteRuleTokenStream(adaptor, "token IDENT");
            RewriteRuleTokenStream stream_TO = new RewriteRuleTokenStream(adaptor, "token TO");
            RewriteRuleTokenStream stream_WITH = new RewriteRuleTokenStream(adaptor, "token WITH");
            RewriteRuleTokenStream stream_ROWS = new RewriteRuleTokenStream(adaptor, "token ROWS");
            RewriteRuleSubtreeStream stream_paramOrInt = new RewriteRuleSubtreeStream(adaptor, "rule paramOrInt");
            try
            {
                // Both alternatives start with WITH ROWS and then a PARAM or NUM_INT. Three tokens
                // of lookahead therefore only reject malformed input, and the syntactic predicate
                // below makes the actual choice.
                int alt8 = 2;
                int LA8_0 = base.input.LA(1);
                // Each check that fails below fails or throws with its own position in the
                // decision: the first token is not WITH, the second is not ROWS, or the third is
                // neither PARAM nor NUM_INT.
                if ((LA8_0 == WITH))
                {
                    int LA8_1 = base.input.LA(2);
                    if ((LA8_1 == ROWS))
                    {
                        int LA8_3 = base.input.LA(3);
                        if ((LA8_3 == PARAM || LA8_3 == NUM_INT))
                        {
                            base.input.LA(4);
                            // EvaluatePredicate tries synpred2_SWQL_fragment speculatively. If it
                            // succeeds, alternative 1, the form that ends in WITH and an
                            // identifier, is taken; otherwise the shorter alternative 2 is taken.
                            if (EvaluatePredicate(synpred2_SWQL_fragment))
                            {
                                alt8 = 1;
                            }
                            else
                            {
                                alt8 = 2;
                            }
                        }
                        else
                        {
                            if (state.backtracking > 0)
                            {
                                state.failed = true;
                                return retval;
                            }
                            NoViableAltException nvae = new NoViableAltException("", 35, 2, base.input);
                            throw nvae;
                        }
                    }
                    else
                    {
                        if (state.backtracking > 0)
                        {
                            state.failed = true;
                            return retval;
                        }
                        NoViableAltException nvae = new NoViableAltException("", 35, 1, base.input);
                        throw nvae;
                    }
                }
                else
                {
                    if (state.backtracking > 0)
                    {
                        state.failed = true;
                        return retval;
                    }
                    NoViableAltException nvae = new NoViableAltException("", 35, 0, base.input);
                    throw nvae;
                }
                switch (alt8)
                {
                    case 1:
                        {
                            // Alternative 1 matches WITH ROWS offset TO limit WITH IDENT. Each
                            // token or subtree is pushed into its rewrite stream so the rewrite
                            // below can rearrange them and add to them.
                            WITH5 = (IToken)base.Match(base.input, WITH, SWQLParser.Follow._WITH_in_rowWindowClause1530);
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                                stream_WITH.Add(WITH5);

                            ROWS7 = (IToken)base.Match(base.input, ROWS, SWQLParser.Follow._ROWS_in_rowWindowClause1532);
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                                stream_ROWS.Add(ROWS7);

                            // PushFollow records the tokens that may follow paramOrInt at this
                            // point, for use during error recovery inside the sub-rule. PopFollow
                            // must run right after the call returns to keep the follow stack
                            // balanced.
                            this.PushFollow(SWQLParser.Follow._paramOrInt_in_rowWindowClause1534);
                            offset = paramOrInt();
                            base.PopFollow();
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                                stream_paramOrInt.Add(offset.Tree);

                            TO8 = (IToken)base.Match(base.input, TO, SWQLParser.Follow._TO_in_rowWindowClause1536);
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                                stream_TO.Add(TO8);

                            this.PushFollow(SWQLParser.Follow._paramOrInt_in_rowWindowClause1538);
                            // The second number is labelled limit and goes into the same
                            // paramOrInt stream as offset. The rewrite reads it back through its
                            // own label stream.
                            limit = paramOrInt();
                            base.PopFollow();
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                                stream_paramOrInt.Add(limit.Tree);

                            WITH9 = (IToken)base.Match(base.input, WITH, SWQLParser.Follow._WITH_in_rowWindowClause1540);
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                                stream_WITH.Add(WITH9);

                            // The identifier is matched and buffered, but the rewrite never reads
                            // stream_IDENT, so its text does not appear in the resulting tree.
                            IDENT10 = (IToken)base.Match(base.input, IDENT, SWQLParser.Follow._IDENT_in_rowWindowClause1542);
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                                stream_IDENT.Add(IDENT10);


                            // AST REWRITE
                            // elements:          limit, ROWS, TO, offset, WITH, WITH
                            // rule labels:       offset, retval, limit
                            if (state.backtracking == 0)
                            {
                                // The rewrite builds a flat list under a nil root in this order:
                                // WITH, ROWS, offset, TO, limit, WITH, TOTALROWS. stream_WITH
                                // holds both WITH tokens, and each NextNode call returns the next
                                // one in match order. For example, WITH ROWS 1 TO 10 WITH x gives
                                // the children WITH ROWS 1 TO 10 WITH TOTALROWS.
                                retval.Tree = root_0;
                                RewriteRuleSubtreeStream stream_offset = new RewriteRuleSubtreeStream(adaptor, "rule offset", offset != null ? offset.Tree : null);
                                RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? retval.Tree : null);
                                RewriteRuleSubtreeStream stream_limit = new RewriteRuleSubtreeStream(adaptor, "rule limit", limit != null ? limit.Tree : null);
                                root_0 = (object)adaptor.Nil();

                                adaptor.AddChild(root_0, stream_WITH.NextNode());
                                adaptor.AddChild(root_0, stream_ROWS.NextNode());
                                adaptor.AddChild(root_0, stream_offset.NextTree());
                                adaptor.AddChild(root_0, stream_TO.NextNode());
                                adaptor.AddChild(root_0, stream_limit.NextTree());
                                adaptor.AddChild(root_0, stream_WITH.NextNode());
                                // TOTALROWS is created from a token type and text, not from an
                                // input token. It takes the place of the matched identifier.
                                adaptor.AddChild(root_0, adaptor.Create(TOTALROWS, "TOTALROWS"));
                                retval.Tree = root_0;
                            }
                            break;
                        }
                    case 2:
                        {
                            // Alternative 2 builds the tree as it matches. Each token and both
                            // paramOrInt subtrees are added as siblings under the nil root, giving
                            // WITH ROWS from TO to with nothing added.
                            root_0 = (object)adaptor.Nil();

                            WITH10 = (IToken)base.Match(base.input, WITH, SWQLParser.Follow._WITH_in_rowWindowClause1566);
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                            {
                                WITH10_tree = (object)adaptor.Create(WITH10);
                                adaptor.AddChild(root_0, WITH10_tree);
                            }
                            ROWS11 = (IToken)base.Match(base.input, ROWS, SWQLParser.Follow._ROWS_in_rowWindowClause1568);
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                            {
                                ROWS11_tree = (object)adaptor.Create(ROWS11);
                                adaptor.AddChild(root_0, ROWS11_tree);
                            }
                            this.PushFollow(SWQLParser.Follow._paramOrInt_in_rowWindowClause1570);
                            paramOrInt12 = paramOrInt();
                            base.PopFollow();
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                                adaptor.AddChild(root_0, paramOrInt12.Tree);
                            TO13 = (IToken)base.Match(base.input, TO, SWQLParser.Follow._TO_in_rowWindowClause1572);
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                            {
                                TO13_tree = (object)adaptor.Create(TO13);
                                adaptor.AddChild(root_0, TO13_tree);
                            }
                            this.PushFollow(SWQLParser.Follow._paramOrInt_in_rowWindowClause1574);
                            paramOrInt14 = paramOrInt();
                            base.PopFollow();
                            if (state.failed)
                            {
                                return retval;
                            }
                            if (state.backtracking == 0)
                                adaptor.AddChild(root_0, paramOrInt14.Tree);
                            break;
                        }

                }
                ((ParserRuleReturnScope<IToken>)retval).Stop = (IToken)base.input.LT(-1);

                if (state.backtracking == 0)
                {

                    // With several children under the nil root, RulePostProcessing keeps the nil
                    // root as a flat list. Callers therefore get the window clause as sibling
                    // nodes, not as a single rooted subtree.
                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, ((ParserRuleReturnScope<IToken>)retval).Start, ((ParserRuleReturnScope<IToken>)retval).Stop);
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
        /// Parses HAVING followed by a logical expression. The result is a tree with HAVING as root
        /// and the expression as its only child.
        /// </summary>
        [GrammarRule("havingClause")]
        private AstParserRuleReturnScope<object, IToken> havingClause()
        {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            ((ParserRuleReturnScope<IToken>)retval).Start = (IToken)base.input.LT(1);

            object root_0 = null;

            IToken HAVING15 = null;
            AstParserRuleReturnScope<object, IToken> logicalExpression16 = null;


            object HAVING15_tree = null;
            // The paraphrase is pushed before any token is matched, so it is on the _paraphrases
            // stack for the whole nested logicalExpression parse.
            _paraphrases.Push("in Having clause");

            try
            {
                root_0 = (object)adaptor.Nil();

                HAVING15 = (IToken)base.Match(base.input, HAVING, Follow._HAVING_in_havingClause1596);
                if (state.failed)
                    return retval;
                if (state.backtracking == 0)
                {
                    HAVING15_tree = (object)adaptor.Create(HAVING15);
                    // BecomeRoot makes the HAVING node the parent of everything later added to
                    // root_0, so the expression ends up as its child.
                    root_0 = (object)adaptor.BecomeRoot(HAVING15_tree, root_0);
                }
                this.PushFollow(Follow._logicalExpression_in_havingClause1599);
                logicalExpression16 = logicalExpression();

                base.PopFollow();
                if (state.failed)
                    return retval;
                if (state.backtracking == 0)
                    adaptor.AddChild(root_0, logicalExpression16.Tree);


                ((ParserRuleReturnScope<IToken>)retval).Stop = (IToken)base.input.LT(-1);

                if (state.backtracking == 0)
                {

                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, ((ParserRuleReturnScope<IToken>)retval).Start, ((ParserRuleReturnScope<IToken>)retval).Stop);
                }
                // This Pop pairs with the Push above. It runs only on the successful path outside
                // backtracking, after the tree has been finished.
                if (state.backtracking == 0)
                    _paraphrases.Pop();

            }
            catch (RecognitionException re)
            {
                // A RecognitionException raised inside the nested expression also passes through
                // here and is reported as an SWQLSyntaxException.
                throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
            }
            finally
            {
            }
            return retval;
        }

        /// <summary>
        /// Parses WHERE followed by a logical expression into a tree rooted at the WHERE node,
        /// built the same way as the HAVING clause.
        /// </summary>
        [GrammarRule("whereClause")]
        private AstParserRuleReturnScope<object, IToken> whereClause()
        {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            ((ParserRuleReturnScope<IToken>)retval).Start = (IToken)base.input.LT(1);
            object root_0 = null;

            IToken WHERE17 = null;
            AstParserRuleReturnScope<object, IToken> logicalExpression18 = null;

            object WHERE17_tree = null;
            // The paraphrase is on the _paraphrases stack while the condition after WHERE is being
            // parsed.
            _paraphrases.Push("in Where clause");

            try
            {
                root_0 = (object)adaptor.Nil();

                WHERE17 = (IToken)base.Match(base.input, WHERE, SWQLParser.Follow._WHERE_in_whereClause1621);
                if (state.failed)
                {
                    return retval;
                }
                if (state.backtracking == 0)
                {
                    WHERE17_tree = (object)adaptor.Create(WHERE17);
                    // The WHERE node becomes the root, so the logicalExpression tree added next
                    // becomes its single child.
                    root_0 = (object)adaptor.BecomeRoot(WHERE17_tree, root_0);
                }
                this.PushFollow(SWQLParser.Follow._logicalExpression_in_whereClause1624);
                logicalExpression18 = logicalExpression();
                base.PopFollow();

                if (state.failed)
                {
                    return retval;
                }
                if (state.backtracking == 0)
                    adaptor.AddChild(root_0, logicalExpression18.Tree);

                ((ParserRuleReturnScope<IToken>)retval).Stop = (IToken)base.input.LT(-1);

                if (state.backtracking == 0)
                {

                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, ((ParserRuleReturnScope<IToken>)retval).Start, ((ParserRuleReturnScope<IToken>)retval).Stop);
                }
                // This balances the Push above, but only on the successful path outside
                // backtracking.
                if (state.backtracking == 0)
                    _paraphrases.Pop();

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
        /// Parses one or more aliasedExpression items separated by commas into a flat list of
        /// sibling subtrees. The commas are consumed but not placed in the tree.
        /// </summary>
        [GrammarRule("selectedPropertiesList")]
        private AstParserRuleReturnScope<object, IToken> selectedPropertiesList()
        {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            ((ParserRuleReturnScope<IToken>)retval).Start = (IToken)base.input.LT(1);

            object root_0 = null;

            AstParserRuleReturnScope<object, IToken> aliasedExpression19 = null;

            AstParserRuleReturnScope<object, IToken> aliasedExpression21 = null;

            try
            {
                root_0 = (object)adaptor.Nil();

                // The first item is required and is parsed before any comma is checked. The list
                // therefore always begins with an expression.
                this.PushFollow(SWQLParser.Follow._aliasedExpression_in_selectedPropertiesList1635);
                aliasedExpression19 = this.aliasedExpression();

                base.PopFollow();
                if (state.failed)
                    return retval;

                if (state.backtracking == 0)
                    adaptor.AddChild(root_0, aliasedExpression19.Tree);
                // The loop goes on while the next token is COMMA. Any other token ends the list
                // without being consumed and is left for the caller. For example, a, b AS x FROM
                // parses two items, stops at FROM, and gives the children a and the alias tree for
                // b and x.
                while (true)
                {
                    int alt11 = 2;
                    int LA11_0 = base.input.LA(1);

                    if ((LA11_0 == COMMA))
                    {
                        alt11 = 1;
                    }

                    if (alt11 != 1)
                        break;

                    // The result of Match is discarded because the comma is only a separator and
                    // produces no node.
                    base.Match(base.input, SWQLParser.COMMA, SWQLParser.Follow._COMMA_in_selectedPropertiesList1639);
                    if (state.failed)
                    {
                        return retval;
                    }
                    this.PushFollow(SWQLParser.Follow._aliasedExpression_in_selectedPropertiesList1642);
                    aliasedExpression21 = this.aliasedExpression();
                    base.PopFollow();
                    if (state.failed)
                    {
                        return retval;
                    }
                    if (state.backtracking == 0)
                        adaptor.AddChild(root_0, aliasedExpression21.Tree);
                }



                ((ParserRuleReturnScope<IToken>)retval).Stop = (IToken)base.input.LT(-1);

                if (state.backtracking == 0)
                {

                    // With one item, RulePostProcessing returns that item's tree on its own. With
                    // several, the nil root stays as a list of the items.
                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, ((ParserRuleReturnScope<IToken>)retval).Start, ((ParserRuleReturnScope<IToken>)retval).Stop);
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
        /// Parses an expression, optionally followed by token type 8 and an identifier. With that
        /// suffix, the result is rooted at the token-8 node with the expression and identifier as
        /// its children; without it, the result is the expression tree alone.
        /// </summary>
        [GrammarRule("aliasedExpression")]
        private AstParserRuleReturnScope<object, IToken> aliasedExpression()
        {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            ((ParserRuleReturnScope<IToken>)retval).Start = (IToken)base.input.LT(1);

            object root_0 = null;

            IToken AS23 = null;
            AstParserRuleReturnScope<object, IToken> expression22 = null;

            AstParserRuleReturnScope<object, IToken> identifier24 = null;

            object AS23_tree = null;

            try
            {
                root_0 = (object)adaptor.Nil();

                this.PushFollow(SWQLParser.Follow._expression_in_aliasedExpression1657);
                expression22 = this.expression();

                base.PopFollow();
                if (state.failed)
                    return retval;

                if (state.backtracking == 0)
                    adaptor.AddChild(root_0, expression22.Tree);
                // One token of lookahead decides: only token type 8 starts the optional part.
                // Otherwise the optional part is skipped and nothing is consumed.
                int alt12 = 2;
                int LA12_0 = base.input.LA(1);
                if ((LA12_0 == 8))
                {
                    alt12 = 1;
                }
                switch (alt12)
                {
                    case 1:
                        {
                            AS23 = (IToken)base.Match(base.input, 8, SWQLParser.Follow._AS_in_aliasedExpression1661);
                            if (state.failed)
                                return retval;
                            if (state.backtracking == 0)
                            {
                                AS23_tree = (object)adaptor.Create(AS23);
                                // BecomeRoot puts the new node above the expression already in
                                // root_0. The expression becomes its first child and the
                                // identifier added below becomes its second.
                                root_0 = (object)adaptor.BecomeRoot(AS23_tree, root_0);
                            }
                            this.PushFollow(SWQLParser.Follow._identifier_in_aliasedExpression1664);
                            identifier24 = this.identifier();
                            base.PopFollow();

                            if (state.failed)
                                return retval;
                            if (state.backtracking == 0)
                                adaptor.AddChild(root_0, identifier24.Tree);

                            break;
                        }

                }

                ((ParserRuleReturnScope<IToken>)retval).Stop = (IToken)base.input.LT(-1);

                if (state.backtracking == 0)
                {

                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, ((ParserRuleReturnScope<IToken>)retval).Start, ((ParserRuleReturnScope<IToken>)retval).Stop);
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
        /// Parses RETURN, then XML, then AUTO or RAW, and returns the three tokens as a flat list
        /// of siblings with no root token.
        /// </summary>
        [GrammarRule("returnClause")]
        private AstParserRuleReturnScope<object, IToken> returnClause()
        {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            ((ParserRuleReturnScope<IToken>)retval).Start = (IToken)base.input.LT(1);

            object root_0 = null;

            IToken RETURN25 = null;
            IToken XML26 = null;
            IToken set27 = null;

            object RETURN25_tree = null;
            object XML26_tree = null;

            try
            {
                // No token is made root here, so every matched token is added as a sibling under
                // the nil root.
                root_0 = (object)adaptor.Nil();

                RETURN25 = (IToken)base.Match(base.input, SWQLParser.RETURN, SWQLParser.Follow._RETURN_in_returnClause1679);
                if (state.failed)
                    return retval;
                if (state.backtracking == 0)
                {
                    RETURN25_tree = (object)adaptor.Create(RETURN25);
                    adaptor.AddChild(root_0, RETURN25_tree);
                }
                XML26 = (IToken)base.Match(base.input, SWQLParser.XML, SWQLParser.Follow._XML_in_returnClause1681);
                if (state.failed)
                {
                    return retval;
                }
                if (state.backtracking == 0)
                {
                    XML26_tree = (object)adaptor.Create(XML26);
                    adaptor.AddChild(root_0, XML26_tree);
                }
                // set27 keeps the lookahead token before it is consumed, so the chosen AUTO or RAW
                // token can still be made into a node after Consume.
                set27 = base.input.LT(1);
                if (base.input.LA(1) == SWQLParser.AUTO || base.input.LA(1) == SWQLParser.RAW)
                {
                    // Consume is used instead of Match because either of two token types is
                    // accepted here. After that, errorRecovery and failed are cleared by hand, as
                    // a successful match leaves them.
                    base.input.Consume();
                    if (state.backtracking == 0)
                        adaptor.AddChild(root_0, (object)adaptor.Create(set27));

                    state.errorRecovery = false;
                    state.failed = false;
                }
                else
                {
                    // Any other token fails the rule. During backtracking this only sets the flag;
                    // otherwise a MismatchedSetException is thrown, which the catch below turns
                    // into an SWQLSyntaxException.
                    if (state.backtracking > 0)
                    {
                        state.failed = true;
                        return retval;
                    }
                    MismatchedSetException mse = new MismatchedSetException(null, base.input);
                    throw mse;
                }
                ((ParserRuleReturnScope<IToken>)retval).Stop = (IToken)base.input.LT(-1);

                if (state.backtracking == 0)
                {

                    // Three children remain under the nil root, so the result is a list of sibling
                    // nodes: RETURN, XML, then AUTO or RAW.
                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, ((ParserRuleReturnScope<IToken>)retval).Start, ((ParserRuleReturnScope<IToken>)retval).Stop);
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
