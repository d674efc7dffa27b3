/*
 * Parses the grouping-set and ordering parts of an SWQL query into ANTLR AST subtrees.
 * groupingSets picks one of two forms: a bare list of grouping expressions, wrapped in a single
 * GROUPING_SET node, or two identifiers followed by a parenthesized, comma-separated list of
 * groupingSet entries, each a possibly empty expression list that groupingExpressions parses.
 * orderByClause matches two fixed tokens, one or more comma-separated orderElement entries and an
 * optional rowWindowClause, and builds one ORDERBY node over them. All methods share the parser's
 * input stream, its state (backtracking depth, failed flag, follow-set stack) and its tree
 * adaptor. While state.backtracking is above zero they only test whether the input matches and
 * build no trees.
 */
namespace ValteMex.Data.SWQL.Parser {
    using Antlr.Runtime;
    using Antlr.Runtime.Tree;
    using IList = System.Collections.IList;
    using ArrayList = System.Collections.ArrayList;
    using IDictionary = System.Collections.IDictionary;
    using Hashtable = System.Collections.Hashtable;

    internal partial class SWQLParser : Parser {
        /// <summary>
        /// groupingSets returns a tree whose shape depends on the branch taken. Alternative 1 gives
        /// one GROUPING_SET node whose children are the listed expressions. Alternative 2 gives a
        /// nil-rooted list of the GROUPING_SET nodes built by groupingSet, one per parenthesized
        /// set. For example, "a, b" yields ^(GROUPING_SET a b), while "X Y ((a), ())" yields two
        /// sibling GROUPING_SET nodes, the second with no children.
        /// </summary>
        [GrammarRule("groupingSets")]
        private AstParserRuleReturnScope<object, IToken> groupingSets() {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            // The first lookahead token is saved as Start so SetTokenBoundaries can give the
            // finished tree its full token span.
            retval.Start = input.LT(1);
            object root_0 = null;

            IToken IDENT1 = null;
            IToken IDENT2 = null;
            IToken OPEN3 = null;
            IToken COMMA5 = null;
            IToken CLOSE7 = null;
            AstParserRuleReturnScope<object, IToken> groupingExpressions0 = null;

            AstParserRuleReturnScope<object, IToken> groupingSet4 = null;

            AstParserRuleReturnScope<object, IToken> groupingSet6 = null;


            // The rewrite streams collect the matched tokens and subtrees so the rewrite step can
            // rearrange them. They are filled only when not backtracking.
            RewriteRuleTokenStream stream_COMMA = new RewriteRuleTokenStream(adaptor, "token COMMA");
            RewriteRuleTokenStream stream_IDENT = new RewriteRuleTokenStream(adaptor, "token IDENT");
            RewriteRuleTokenStream stream_CLOSE = new RewriteRuleTokenStream(adaptor, "token CLOSE");
            RewriteRuleTokenStream stream_OPEN = new RewriteRuleTokenStream(adaptor, "token OPEN");
            RewriteRuleSubtreeStream stream_groupingExpressions = new RewriteRuleSubtreeStream(adaptor, "rule groupingExpressions");
            RewriteRuleSubtreeStream stream_groupingSet = new RewriteRuleSubtreeStream(adaptor, "rule groupingSet");
            try {
                // alt2 defaults to 2. Any non-IDENT token that can start an expression picks
                // alternative 1. For a leading IDENT the second token decides: a second IDENT that
                // the syntactic predicate confirms picks alternative 2, and a token from the long
                // list picks alternative 1. For example, "a, b" is IDENT then COMMA, so it gives
                // alternative 1.
                int alt2 = 2;
                int LA2_2 = input.LA(1);
                if ((LA2_2 == 11 || LA2_2 == 14 || LA2_2 == 16 || LA2_2 == 21 || LA2_2 == COUNT || LA2_2 == 39 || LA2_2 == 69 || (LA2_2 >= MIN && LA2_2 <= MINUS) || LA2_2 == NOT || LA2_2 == 79 || (LA2_2 >= NUM_FLOAT && LA2_2 <= NUM_INT) || LA2_2 == OPEN || (LA2_2 >= PARAM && LA2_2 <= PLUS) || LA2_2 == 94 || LA2_2 == 106 || LA2_2 == TRUE)) {
                    alt2 = 1;
                } else if ((LA2_2 == IDENT)) {
                    int LA2_7 = input.LA(2);
                    // EvaluatePredicate runs the fragment speculatively in backtracking mode. Two
                    // identifiers in a row choose alternative 2 only if that fragment matches;
                    // otherwise the following checks decide.
                    if ((LA2_7 == IDENT) && (this.EvaluatePredicate(this.synpred1_SWQL_fragment))) {
                        alt2 = 2;
                    } else if ((LA2_7 == EOF || LA2_7 == 6 || (LA2_7 >= BETWEEN && LA2_7 <= BITWISEAND) || LA2_7 == 15 || LA2_7 == CLOSE || LA2_7 == COMMA || (LA2_7 >= DIV && LA2_7 <= DOT) || LA2_7 == 34 || LA2_7 == 44 || (LA2_7 >= GT && LA2_7 <= HAVING) || LA2_7 == IN || (LA2_7 >= IS && LA2_7 <= ISA) || LA2_7 == 63 || LA2_7 == 65 || LA2_7 == LT || (LA2_7 >= MINUS && LA2_7 <= NOT) || LA2_7 == OPEN || LA2_7 == 87 || LA2_7 == PLUS || LA2_7 == 97 || LA2_7 == 105 || LA2_7 == 114 || LA2_7 == WITH || LA2_7 == T__125)) {
                        alt2 = 1;
                    } else {
                        // When backtracking, a dead end is reported by setting state.failed and
                        // returning. The enclosing speculative attempt can then give up without
                        // unwinding through an exception.
                        if (state.backtracking > 0) {
                            state.failed = true;
                            return retval;
                        }

                        // When not backtracking and no alternative fits, the exception is thrown
                        // here and converted to SWQLSyntaxException by the catch at the end of the
                        // method.
                        NoViableAltException nvae = new NoViableAltException("", 26, 7, input);

                        throw nvae;
                    }
                } else {
                    if (state.backtracking > 0) {
                        state.failed = true;
                        return retval;
                    }

                    NoViableAltException nvae = new NoViableAltException("", 26, 0, input);

                    throw nvae;
                }
                switch (alt2) {
                    case 1: {
                        // PushFollow records the follow set used for error reporting and recovery.
                        // The state._fsp-- after the call pops it, so every PushFollow must stay
                        // paired with one decrement.
                        PushFollow(Follow._groupingExpressions_in_groupingSets1285);
                        groupingExpressions0 = this.groupingExpressions();

                        state._fsp--;
                        // state.failed is checked after every sub-match so a failed speculative
                        // parse returns at once instead of matching further tokens.
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_groupingExpressions.Add(groupingExpressions0.Tree);


                        // AST REWRITE
                        // elements:      groupingExpressions
                        // rule labels:   retval
                        if (state.backtracking == 0) {
                            // The rewrite replaces root_0 with a fresh nil node. The result is
                            // built from the collected streams, not from the tokens as they were
                            // matched.
                            retval.Tree = root_0;
                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? retval.Tree : null);
                            root_0 = (object)adaptor.Nil();
                            // 154:9: -> ^( GROUPING_SET groupingExpressions )
                            {
                                // SWQL.g:155:13: ^( GROUPING_SET groupingExpressions )
                                {
                                    object root_1 = (object)adaptor.Nil();
                                    // BecomeRoot makes a new GROUPING_SET node the parent. Adding
                                    // the nil-rooted groupingExpressions tree then attaches its
                                    // expressions as direct children.
                                    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(GROUPING_SET, "GROUPING_SET"), root_1);
                                    adaptor.AddChild(root_1, stream_groupingExpressions.NextTree());
                                    adaptor.AddChild(root_0, root_1);
                                }

                            }

                            retval.Tree = root_0;
                        }
                    }
                    break;
                    case 2: {
                        // In alternative 2 the two identifiers and the opening parenthesis are
                        // matched and stored, but the rewrite below uses only the groupingSet
                        // subtrees. These tokens therefore do not appear in the AST.
                        IDENT1 = (IToken)Match(input, IDENT, Follow._IDENT_in_groupingSets1327);
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_IDENT.Add(IDENT1);

                        IDENT2 = (IToken)Match(input, IDENT, Follow._IDENT_in_groupingSets1329);
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_IDENT.Add(IDENT2);

                        OPEN3 = (IToken)Match(input, OPEN, Follow._OPEN_in_groupingSets1331);
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_OPEN.Add(OPEN3);

                        PushFollow(Follow._groupingSet_in_groupingSets1333);
                        groupingSet4 = this.groupingSet();

                        state._fsp--;
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_groupingSet.Add(groupingSet4.Tree);
                        // SWQL.g:159:36: ( COMMA groupingSet )*
                        while (true) {
                            int alt1 = 2;
                            int LA1_0 = input.LA(1);

                            if ((LA1_0 == COMMA)) {
                                alt1 = 1;
                            }

                            if (alt1 != 1) {
                                break;
                            }

                            // SWQL.g:159:37: COMMA groupingSet
                            COMMA5 = (IToken)Match(input, COMMA, Follow._COMMA_in_groupingSets1337);
                            if (state.failed) return retval;
                            if (state.backtracking == 0) stream_COMMA.Add(COMMA5);

                            PushFollow(Follow._groupingSet_in_groupingSets1339);
                            groupingSet6 = this.groupingSet();

                            state._fsp--;
                            if (state.failed) return retval;
                            if (state.backtracking == 0) stream_groupingSet.Add(groupingSet6.Tree);
                        }

                        CLOSE7 = (IToken)Match(input, CLOSE, Follow._CLOSE_in_groupingSets1344);
                        if (state.failed) return retval;
                        if (state.backtracking == 0) stream_CLOSE.Add(CLOSE7);


                        // AST REWRITE
                        // elements:      groupingSet
                        // rule labels:   retval
                        if (state.backtracking == 0) {
                            retval.Tree = root_0;
                            RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? retval.Tree : null);
                            // The rewrite "-> (groupingSet)+" puts every collected GROUPING_SET
                            // subtree under a nil root, giving a flat list of sibling sets with no
                            // wrapping node.
                            root_0 = (object)adaptor.Nil();
                            // 159:62: -> ( groupingSet )+
                            {
                                // The stream holds at least one subtree because the first
                                // groupingSet before the loop is mandatory.
                                while (stream_groupingSet.HasNext) {
                                    adaptor.AddChild(root_0, stream_groupingSet.NextTree());
                                }
                                // Reset rewinds the stream so it could be read again. Nothing
                                // reads it after this point.
                                stream_groupingSet.Reset();

                            }

                            retval.Tree = root_0;
                        }
                    }
                    break;
                }
                // LT(-1) is the last consumed token. Together with Start it bounds the tokens
                // covered by the returned tree.
                retval.Stop = input.LT(-1);

                if (state.backtracking == 0) {
                    // RulePostProcessing collapses a nil root that has exactly one child into that
                    // child. Alternative 1, and alternative 2 with a single set, therefore return
                    // a plain GROUPING_SET node rather than a list.
                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
                }
            } catch (RecognitionException re) {
                // A RecognitionException raised while this rule runs is rethrown as
                // SWQLSyntaxException. It carries the formatted message plus the line and column
                // of the offending token, so parsing stops here instead of continuing.
                throw new SWQLSyntaxException(this.GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
            } finally {
            }
            return retval;
        }
        // $ANTLR end "groupingSets"

        [GrammarRule("groupingSet")]
        private AstParserRuleReturnScope<object, IToken> groupingSet() {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            retval.Start = input.LT(1);
            object root_0 = null;

            IToken OPEN8 = null;
            IToken CLOSE10 = null;
            AstParserRuleReturnScope<object, IToken> groupingExpressions9 = null;

            RewriteRuleTokenStream stream_CLOSE = new RewriteRuleTokenStream(adaptor, "token CLOSE");
            RewriteRuleTokenStream stream_OPEN = new RewriteRuleTokenStream(adaptor, "token OPEN");
            RewriteRuleSubtreeStream stream_groupingExpressions = new RewriteRuleSubtreeStream(adaptor, "rule groupingExpressions");
            try {
                // SWQL.g:162:9: ( OPEN ( groupingExpressions )? CLOSE -> ^( GROUPING_SET ( groupingExpressions )? ) )
                // SWQL.g:163:17: OPEN ( groupingExpressions )? CLOSE
                {
                    OPEN8 = (IToken)Match(input, OPEN, Follow._OPEN_in_groupingSet1360);
                    if (state.failed) return retval;
                    if (state.backtracking == 0) stream_OPEN.Add(OPEN8);

                    // SWQL.g:163:22: ( groupingExpressions )?
                    int alt3 = 2;
                    int LA3_0 = input.LA(1);

                    // The optional list is entered only when the token after OPEN can begin an
                    // expression. This set includes IDENT, unlike the first check in groupingSets.
                    // For "()" the next token is CLOSE, so alt3 stays 2 and no expressions are
                    // parsed.
                    if (LA3_0 == 11 || LA3_0 == 14 || LA3_0 == 16 || LA3_0 == 21 || LA3_0 == COUNT || LA3_0 == 39 || LA3_0 == IDENT || LA3_0 == 69 || (LA3_0 >= MIN && LA3_0 <= MINUS) || LA3_0 == NOT || LA3_0 == 79 || (LA3_0 >= NUM_FLOAT && LA3_0 <= NUM_INT) || LA3_0 == OPEN || (LA3_0 >= PARAM && LA3_0 <= PLUS) || LA3_0 == 94 || LA3_0 == 106 || LA3_0 == TRUE) {
                        alt3 = 1;
                    }
                    switch (alt3) {
                        case 1: {
                            // SWQL.g:163:23: groupingExpressions
                            {
                                PushFollow(Follow._groupingExpressions_in_groupingSet1362);
                                groupingExpressions9 = this.groupingExpressions();

                                state._fsp--;
                                if (state.failed) return retval;
                                if (state.backtracking == 0) stream_groupingExpressions.Add(groupingExpressions9.Tree);

                            }
                            break;
                        }
                    }

                    // CLOSE is required in both cases. A missing parenthesis fails here, which
                    // means "(a, b" cannot silently end the set.
                    CLOSE10 = (IToken)Match(input, CLOSE, Follow._CLOSE_in_groupingSet1365);
                    if (state.failed) return retval;
                    if (state.backtracking == 0) stream_CLOSE.Add(CLOSE10);


                    // AST REWRITE
                    // elements:      groupingExpressions
                    // rule labels:   retval
                    if (state.backtracking == 0) {
                        retval.Tree = root_0;
                        RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? retval.Tree : null);
                        root_0 = (object)adaptor.Nil();
                        // 164:9: -> ^( GROUPING_SET ( groupingExpressions )? )
                        {
                            // SWQL.g:165:13: ^( GROUPING_SET ( groupingExpressions )? )
                            {
                                object root_1 = (object)adaptor.Nil();
                                root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(GROUPING_SET, "GROUPING_SET"), root_1);
                                // SWQL.g:167:17: ( groupingExpressions )?
                                if (stream_groupingExpressions.HasNext) {
                                    adaptor.AddChild(root_1, stream_groupingExpressions.NextTree());
                                }
                                stream_groupingExpressions.Reset();

                                adaptor.AddChild(root_0, root_1);
                            }

                        }

                        // The nil root holds only the GROUPING_SET node, so post-processing below
                        // returns that node itself.
                        retval.Tree = root_0;
                    }
                }
                retval.Stop = input.LT(-1);

                if (state.backtracking == 0) {
                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
                }
            } catch (RecognitionException re) {
                throw new SWQLSyntaxException(this.GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
            } finally {
            }
            return retval;
        }
        // $ANTLR end "groupingSet"

        [GrammarRule("groupingExpressions")]
        private AstParserRuleReturnScope<object, IToken> groupingExpressions() {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            retval.Start = input.LT(1);
            object root_0 = null;

            IToken COMMA12 = null;
            AstParserRuleReturnScope<object, IToken> expression11 = null;

            AstParserRuleReturnScope<object, IToken> expression13 = null;


            try {
                // SWQL.g:170:9: ( expression ( COMMA expression )* )
                // SWQL.g:171:17: expression ( COMMA expression )*
                {
                    // A nil root is needed so several expression trees can sit side by side as
                    // siblings without a parent node.
                    root_0 = (object)adaptor.Nil();

                    PushFollow(Follow._expression_in_groupingExpressions1385);
                    expression11 = this.expression();

                    state._fsp--;
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, expression11.Tree);
                    // SWQL.g:172:17: ( COMMA expression )*
                    while (true) {
                        int alt4 = 2;
                        int LA4_0 = input.LA(1);

                        if ((LA4_0 == COMMA)) {
                            alt4 = 1;
                        }

                        if (alt4 != 1) {
                            break;
                        }

                        // SWQL.g:172:18: COMMA expression
                        COMMA12 = (IToken)Match(input, COMMA, Follow._COMMA_in_groupingExpressions1389);
                        if (state.failed) return retval;
                        PushFollow(Follow._expression_in_groupingExpressions1392);
                        expression13 = this.expression();

                        state._fsp--;
                        if (state.failed) return retval;
                        // Expressions are appended in source order, so "a, b, c" gives the
                        // children a, b, c in that order.
                        if (state.backtracking == 0) adaptor.AddChild(root_0, expression13.Tree);
                    }

                }
                // Stop is the last token of the final expression, because the loop exits on
                // lookahead without consuming the non-comma token.
                retval.Stop = input.LT(-1);

                if (state.backtracking == 0) {
                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
                }
            } catch (RecognitionException re) {
                throw new SWQLSyntaxException(this.GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
            } finally {
            }
            return retval;
        }
        // $ANTLR end "groupingExpressions"

        [GrammarRule("orderByClause")]
        private AstParserRuleReturnScope<object, IToken> orderByClause() {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            retval.Start = input.LT(1);
            object root_0 = null;

            IToken T__1251 = null;
            IToken T__1222 = null;
            IToken COMMA14 = null;
            AstParserRuleReturnScope<object, IToken> orderElement16 = null;

            AstParserRuleReturnScope<object, IToken> orderElement15 = null;

            AstParserRuleReturnScope<object, IToken> rowWindowClause17 = null;


            RewriteRuleTokenStream stream_COMMA = new RewriteRuleTokenStream(adaptor, "token COMMA");
            RewriteRuleTokenStream stream_122 = new RewriteRuleTokenStream(adaptor, "token 122");
            RewriteRuleTokenStream stream_125 = new RewriteRuleTokenStream(adaptor, "token 125");
            RewriteRuleSubtreeStream stream_orderElement = new RewriteRuleSubtreeStream(adaptor, "rule orderElement");
            RewriteRuleSubtreeStream stream_rowWindowClause = new RewriteRuleSubtreeStream(adaptor, "rule rowWindowClause");

            // The paraphrase is pushed before any token is matched. It therefore stays on
            // _paraphrases while every nested rule of the clause runs, and is removed near the end
            // of the method when not backtracking.
            this._paraphrases.Push("in Order By clause");

            try {
                // The two leading tokens are collected into streams, but the rewrite uses only
                // orderElement and rowWindowClause. Neither token appears in the ORDERBY tree.
                T__1251 = (IToken)Match(input, T__125, Follow._125_in_orderByClause1418);
                if (state.failed) return retval;
                if (state.backtracking == 0) stream_125.Add(T__1251);

                T__1222 = (IToken)Match(input, T__122, Follow._122_in_orderByClause1420);
                if (state.failed) return retval;
                if (state.backtracking == 0) stream_122.Add(T__1222);

                PushFollow(Follow._orderElement_in_orderByClause1422);
                orderElement15 = this.orderElement();

                state._fsp--;
                if (state.failed) return retval;
                if (state.backtracking == 0) stream_orderElement.Add(orderElement15.Tree);
                // SWQL.g:191:36: ( COMMA orderElement )*
                while (true) {
                    int alt6 = 2;
                    int LA6_0 = input.LA(1);

                    if ((LA6_0 == COMMA)) {
                        alt6 = 1;
                    }

                    if (alt6 != 1) {
                        break;
                    }

                    // SWQL.g:191:37: COMMA orderElement
                    COMMA14 = (IToken)Match(input, COMMA, Follow._COMMA_in_orderByClause1426);
                    if (state.failed) return retval;
                    if (state.backtracking == 0) stream_COMMA.Add(COMMA14);

                    PushFollow(Follow._orderElement_in_orderByClause1428);
                    orderElement16 = this.orderElement();

                    state._fsp--;
                    if (state.failed) return retval;
                    if (state.backtracking == 0) stream_orderElement.Add(orderElement16.Tree);
                }

                // SWQL.g:192:9: ( rowWindowClause )?
                int alt7 = 2;
                int LA7_0 = input.LA(1);

                if ((LA7_0 == WITH)) {
                    int LA7_1 = input.LA(2);

                    if ((LA7_1 == ROWS)) {
                        alt7 = 1;
                    }
                }
                // Because of the two-token check, rowWindowClause is called only after both tokens
                // it needs at the start have been seen.
                switch (alt7) {
                    case 1: {
                        // SWQL.g:192:10: rowWindowClause
                        {
                            PushFollow(Follow._rowWindowClause_in_orderByClause1433);
                            rowWindowClause17 = this.rowWindowClause();

                            state._fsp--;
                            if (state.failed) return retval;
                            if (state.backtracking == 0) stream_rowWindowClause.Add(rowWindowClause17.Tree);
                        }
                        break;
                    }
                }



                // AST REWRITE
                // elements:      orderElement, rowWindowClause
                // rule labels:   retval
                if (state.backtracking == 0) {
                    retval.Tree = root_0;
                    RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval != null ? retval.Tree : null);
                    root_0 = (object)adaptor.Nil();
                    // 197:9: -> ^( ORDERBY ( orderElement )+ ( rowWindowClause )? )
                    {
                        // SWQL.g:198:13: ^( ORDERBY ( orderElement )+ ( rowWindowClause )? )
                        {
                            object root_1 = (object)adaptor.Nil();
                            root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(ORDERBY, "ORDERBY"), root_1);
                            // Each orderElement tree is nil-rooted when it holds an expression and
                            // a direction. Adding it makes the expression and the direction's tree
                            // consecutive children of ORDERBY. For "a" followed by a direction,
                            // then ", b", the children are a, the direction's tree, then b, so
                            // expressions and directions sit side by side as siblings.
                            while (stream_orderElement.HasNext) {
                                adaptor.AddChild(root_1, stream_orderElement.NextTree());
                            }
                            stream_orderElement.Reset();
                            // SWQL.g:200:17: ( rowWindowClause )?
                            if (stream_rowWindowClause.HasNext) {
                                adaptor.AddChild(root_1, stream_rowWindowClause.NextTree());
                            }
                            stream_rowWindowClause.Reset();

                            adaptor.AddChild(root_0, root_1);
                        }

                    }

                    // root_0 now holds only the ORDERBY node, which post-processing returns
                    // directly.
                    retval.Tree = root_0;
                }
                retval.Stop = input.LT(-1);

                if (state.backtracking == 0) {
                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
                }
                // The paraphrase is popped only on this path, after the tree is built.
                if (state.backtracking == 0) {
                    this._paraphrases.Pop();
                }
            } catch (RecognitionException re) {
                // Syntax errors inside the clause, including those from orderElement or
                // rowWindowClause, end here as SWQLSyntaxException with the position of the
                // failing token.
                throw new SWQLSyntaxException(this.GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
            } finally {
            }
            return retval;
        }
        // $ANTLR end "orderByClause"

        [GrammarRule("orderElement")]
        private AstParserRuleReturnScope<object, IToken> orderElement() {
            AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
            retval.Start = input.LT(1);
            object root_0 = null;

            AstParserRuleReturnScope<object, IToken> expression18 = null;

            AstParserRuleReturnScope<object, IToken> ascendingOrDescending19 = null;


            try {
                // SWQL.g:202:5: ( expression ( ascendingOrDescending )? )
                // SWQL.g:203:9: expression ( ascendingOrDescending )?
                {
                    // A nil root lets the expression and the direction be returned as a two-item
                    // list, which the caller flattens into its own node.
                    root_0 = (object)adaptor.Nil();

                    PushFollow(Follow._expression_in_orderElement1457);
                    expression18 = this.expression();

                    state._fsp--;
                    if (state.failed) return retval;
                    if (state.backtracking == 0) adaptor.AddChild(root_0, expression18.Tree);
                    // SWQL.g:204:9: ( ascendingOrDescending )?
                    int alt8 = 2;
                    int LA8_0 = input.LA(1);

                    // The direction is tried only when the next token is one of these four token
                    // types. For any other token the element ends after the expression, and the
                    // caller then looks for COMMA or WITH.
                    if ((LA8_0 == 9 || LA8_0 == 27 || LA8_0 == 121 || LA8_0 == T__123)) {
                        alt8 = 1;
                    }
                    switch (alt8) {
                        case 1: {
                            // SWQL.g:204:10: ascendingOrDescending
                            {
                                PushFollow(Follow._ascendingOrDescending_in_orderElement1459);
                                ascendingOrDescending19 = this.ascendingOrDescending();

                                state._fsp--;
                                if (state.failed) return retval;
                                // The direction tree is added after the expression, so the caller
                                // sees it directly after the expression it applies to.
                                if (state.backtracking == 0) adaptor.AddChild(root_0, ascendingOrDescending19.Tree);
                            }
                            break;
                        }
                    }

                }
                // Stop marks the end of the direction if one was parsed, or else the end of the
                // expression.
                retval.Stop = input.LT(-1);

                if (state.backtracking == 0) {
                    retval.Tree = (object)adaptor.RulePostProcessing(root_0);
                    adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
                }
            } catch (RecognitionException re) {
                // As in the other rules, a recognition failure is wrapped in SWQLSyntaxException
                // with line and column.
                throw new SWQLSyntaxException(this.GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
            } finally {
            }
            return retval;
        }
        // $ANTLR end "orderElement"
    }
}
