/*
 * Parses CASE expressions and quantifier expressions into abstract syntax trees, using the
 * parser's shared adaptor, input token stream and parser state. caseExpression chooses between two
 * forms. The searched form takes its clauses from whenClause. The simple form takes an operand and
 * then clauses from altWhenClause. Both forms accept an optional elseClause and must close with
 * END. quantifiedExpression builds a tree rooted at its leading keyword over either an identifier
 * or a parenthesized subquery. Each rule stops as soon as state.failed is set, builds tree nodes
 * only when state.backtracking is zero, and rethrows recognition errors as SWQLSyntaxException
 * with line and column.
 */
namespace ValteMex.Data.SWQL.Parser {
    internal partial class SWQLParser : Antlr.Runtime.Parser {
        /// <summary>
        /// Picks the form from two tokens of lookahead. CASE followed directly by WHEN is the
        /// searched form; CASE followed by a token that can start an operand is the simple form.
        /// The searched form yields a CASE node with WHEN and ELSE children. The simple form is
        /// rebuilt into a CASE2 node whose first child is the operand. END is matched in both forms
        /// but never enters the tree. For example, CASE WHEN a THEN 1 END gives (CASE (WHEN a 1)).
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("caseExpression")]
        private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> caseExpression() {
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
            // Start records the rule's first token so that SetTokenBoundaries can later tie the
            // finished tree to its source span.
            retval.Start = input.LT(1);

            object root = null;
            Antlr.Runtime.IToken caseToken = null;
            Antlr.Runtime.IToken simpleCaseToken = null;
            Antlr.Runtime.IToken endToken = null;
            // Collects the altWhenClause trees of the simple form; the CASE2 rewrite below reads
            // its clauses from a stream built on this list. It stays null until the first clause
            // has been parsed.
            System.Collections.Generic.List<object> altWhenList = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> operand = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> simpleElseResult = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> whenResult = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> elseResult = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> altWhenResult = null;
            object caseRoot = null;

            Antlr.Runtime.Tree.RewriteRuleTokenStream streamEnd = new Antlr.Runtime.Tree.RewriteRuleTokenStream(this.adaptor, "token END");
            Antlr.Runtime.Tree.RewriteRuleTokenStream streamCase = new Antlr.Runtime.Tree.RewriteRuleTokenStream(this.adaptor, "token CASE");
            Antlr.Runtime.Tree.RewriteRuleSubtreeStream streamAltWhenClause = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(this.adaptor, "rule altWhenClause");
            Antlr.Runtime.Tree.RewriteRuleSubtreeStream streamElseClause = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(this.adaptor, "rule elseClause");
            Antlr.Runtime.Tree.RewriteRuleSubtreeStream streamUnaryExpression = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(this.adaptor, "rule unaryExpression");

            try {
                // alternative defaults to 2, the simple form; only a WHEN directly after CASE
                // switches it to 1, the searched form.
                int alternative = 2;
                try {
                    // Without a leading CASE neither form applies, so the else branch rejects the
                    // rule before any token is consumed.
                    if (this.input.LA(1) == CASE) {
                        int next = this.input.LA(2);
                        if (next == WHEN) {
                            alternative = 1;
                        } else {
                            // When the second token is not WHEN, it must be one the simple form
                            // accepts. The listed cases, and the ranges and single values tested
                            // in the default branch, all lead to alternative 2. Any other token
                            // rejects the rule. Only LA is used here, so nothing is consumed yet.
                            switch (next) {
                            case 11:
                            case 14:
                            case 16:
                            case 21:
                            case 26:
                            case 39:
                            case 49:
                            case 69:
                                break;
                            default:
                                if ((next < MIN || next > MINUS) && next != NULL && (next < NUM_FLOAT || next > NUM_INT) && next != OPEN && (next < PARAM || next > PLUS) && next != 94 && next != 106 && next != TRUE) {
                                    // While backtracking, a mismatch only marks state.failed and
                                    // returns, so the caller can try another path. Outside
                                    // backtracking it is a hard syntax error, which the catch at
                                    // the end rewraps.
                                    if (this.state.backtracking > 0) {
                                        this.state.failed = true;
                                        return retval;
                                    }
                                    throw new Antlr.Runtime.NoViableAltException("", JOIN, 1, this.input);
                                }
                                break;
                            }
                            alternative = 2;
                        }
                    } else {
                        if (this.state.backtracking > 0) {
                            this.state.failed = true;
                            return retval;
                        }
                        throw new Antlr.Runtime.NoViableAltException("", JOIN, 0, this.input);
                    }
                } finally {
                }
                switch (alternative) {
                case 1: {
                    // The nil root is a placeholder. BecomeRoot replaces it with the CASE node, so
                    // each WHEN and ELSE tree added afterward becomes a child of CASE.
                    root = this.adaptor.Nil();
                    caseToken = (Antlr.Runtime.IToken)this.Match(this.input, CASE, SWQLParser.Follow._CASE_in_caseExpression2387);
                    if (this.state.failed) {
                        return retval;
                    }
                    if (this.state.backtracking == 0) {
                        caseRoot = this.adaptor.Create(caseToken);
                        root = this.adaptor.BecomeRoot(caseRoot, root);
                    }

                    // whenCount enforces at least one WHEN clause. The loop leaves on the first
                    // non-WHEN token only if a clause was already read, so CASE END fails here.
                    // Example: CASE WHEN a THEN 1 WHEN b THEN 2 ELSE 3 END reads two clauses,
                    // leaves whenCount at 2, and stops at ELSE.
                    int whenCount = 0;
                    int hasElse;
                    try {
                        while (true) {
                            int loopAlternative = 2;
                            try {
                                if (this.input.LA(1) == WHEN) {
                                    loopAlternative = 1;
                                }
                            } finally {
                            }
                            if (loopAlternative != 1) {
                                if (whenCount >= 1) {
                                    break;
                                }
                                if (this.state.backtracking > 0) {
                                    this.state.failed = true;
                                    return retval;
                                }
                                throw new Antlr.Runtime.EarlyExitException(IS, this.input);
                            }

                            // PushFollow records what may follow this call, for error recovery
                            // inside the callee. Every push here is paired with a PopFollow right
                            // after the call returns.
                            this.PushFollow(SWQLParser.Follow._whenClause_in_caseExpression2391);
                            whenResult = this.whenClause();
                            this.PopFollow();
                            if (this.state.failed) {
                                return retval;
                            }
                            if (this.state.backtracking == 0) {
                                // Each WHEN subtree is attached in source order, so the CASE
                                // children keep the order the clauses were written in.
                                this.adaptor.AddChild(root, whenResult.Tree);
                            }
                            whenCount++;
                        }
                    } finally {
                    }

                    // hasElse becomes 1 only when the next token is ELSE. Otherwise the optional
                    // clause is skipped and END must come next.
                    hasElse = 2;
                    try {
                        try {
                            if (this.input.LA(1) == ELSE) {
                                hasElse = 1;
                            }
                        } finally {
                        }
                        if (hasElse == 1) {
                            this.PushFollow(SWQLParser.Follow._elseClause_in_caseExpression2396);
                            elseResult = this.elseClause();
                            this.PopFollow();
                            if (this.state.failed) {
                                return retval;
                            }
                            if (this.state.backtracking == 0) {
                                this.adaptor.AddChild(root, elseResult.Tree);
                            }
                        }
                    } finally {
                    }

                    // END is matched without keeping its token, so the CASE tree carries no END
                    // node.
                    this.Match(this.input, END, SWQLParser.Follow._END_in_caseExpression2400);
                    if (this.state.failed) {
                        return retval;
                    }
                    break;
                }
                case 2: {
                    // In the simple form, the CASE token and subtrees are held back rather than
                    // attached to root. The tree is assembled into the CASE2 shape only after END
                    // has been matched.
                    simpleCaseToken = (Antlr.Runtime.IToken)this.Match(this.input, CASE, SWQLParser.Follow._CASE_in_caseExpression2407);
                    if (this.state.failed) {
                        return retval;
                    }
                    if (this.state.backtracking == 0) {
                        streamCase.Add(simpleCaseToken);
                    }

                    this.PushFollow(SWQLParser.Follow._unaryExpression_in_caseExpression2411);
                    // The operand is parsed once as a unaryExpression; in the rewrite below it
                    // becomes the first child of CASE2.
                    operand = this.unaryExpression();
                    this.PopFollow();
                    if (this.state.failed) {
                        return retval;
                    }
                    if (this.state.backtracking == 0) {
                        streamUnaryExpression.Add(operand.Tree);
                    }

                    // The same at-least-one rule applies as in the searched loop. CASE x END
                    // fails, because altWhenCount is still zero when END arrives.
                    int altWhenCount = 0;
                    int hasSimpleElse;
                    try {
                        while (true) {
                            int loopAlternative = 2;
                            try {
                                if (this.input.LA(1) == WHEN) {
                                    loopAlternative = 1;
                                }
                            } finally {
                            }
                            if (loopAlternative == 1) {
                                this.PushFollow(SWQLParser.Follow._altWhenClause_in_caseExpression2416);
                                altWhenResult = this.altWhenClause();
                                this.PopFollow();
                                if (this.state.failed) {
                                    return retval;
                                }
                                if (this.state.backtracking == 0) {
                                    streamAltWhenClause.Add(altWhenResult.Tree);
                                }

                                // The list is created on the first clause and grows by one tree
                                // per clause. With three WHEN clauses it holds three trees and
                                // altWhenCount ends at 3.
                                if (altWhenList == null) {
                                    altWhenList = new System.Collections.Generic.List<object>();
                                }
                                altWhenList.Add(altWhenResult.Tree);
                                altWhenCount++;
                                continue;
                            }

                            if (altWhenCount >= 1) {
                                break;
                            }
                            if (this.state.backtracking > 0) {
                                this.state.failed = true;
                                return retval;
                            }
                            throw new Antlr.Runtime.EarlyExitException(IS_NOT_NULL, this.input);
                        }
                    } finally {
                    }

                    // The optional ELSE works as in the searched form. When ELSE is absent,
                    // simpleElseResult stays null and the rewrite adds no ELSE child.
                    hasSimpleElse = 2;
                    try {
                        try {
                            if (this.input.LA(1) == ELSE) {
                                hasSimpleElse = 1;
                            }
                        } finally {
                        }
                        if (hasSimpleElse == 1) {
                            this.PushFollow(SWQLParser.Follow._elseClause_in_caseExpression2423);
                            simpleElseResult = this.elseClause();
                            this.PopFollow();
                            if (this.state.failed) {
                                return retval;
                            }
                            if (this.state.backtracking == 0) {
                                streamElseClause.Add(simpleElseResult.Tree);
                            }
                        }
                    } finally {
                    }

                    // END closes the simple form; after it, the parts collected above are
                    // reassembled.
                    endToken = (Antlr.Runtime.IToken)this.Match(this.input, END, SWQLParser.Follow._END_in_caseExpression2427);
                    if (this.state.failed) {
                        return retval;
                    }
                    if (this.state.backtracking == 0) {
                        streamEnd.Add(endToken);
                    }

                    // The rewrite runs only when backtracking is zero, because the subtrees it
                    // needs are built only then.
                    if (this.state.backtracking == 0) {
                        retval.Tree = root;
                        // Each stream wraps one saved subtree, or nothing when that part is null.
                        // HasNext therefore tells whether the part was present; the else stream is
                        // empty when no ELSE was parsed.
                        Antlr.Runtime.Tree.RewriteRuleSubtreeStream streamElse = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(this.adaptor, "rule e", simpleElseResult == null ? null : simpleElseResult.Tree);
                        Antlr.Runtime.Tree.RewriteRuleSubtreeStream streamOperand = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(this.adaptor, "rule u", operand == null ? null : operand.Tree);
                        new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(this.adaptor, "rule retval", retval == null ? null : retval.Tree);
                        Antlr.Runtime.Tree.RewriteRuleSubtreeStream streamAltWhens = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(this.adaptor, "token a", altWhenList);

                        // A fresh nil root replaces the earlier one, and the CASE token itself is
                        // not reused: an imaginary CASE2 node takes its place. Example: CASE x
                        // WHEN 1 THEN 'a' ELSE 'b' END becomes (CASE2 x (WHEN 1 'a') (ELSE 'b')).
                        root = this.adaptor.Nil();
                        object case2Root = this.adaptor.Nil();
                        case2Root = this.adaptor.BecomeRoot(this.adaptor.Create(CASE2, "CASE2"), case2Root);

                        this.adaptor.AddChild(case2Root, streamOperand.NextTree());
                        // The rewrite requires at least one WHEN subtree. The parse loop above
                        // already demands one, and it fills altWhenList whenever it reads a
                        // clause, so a successful parse always reaches this point with a non-empty
                        // list.
                        if (!streamAltWhens.HasNext) {
                            throw new Antlr.Runtime.Tree.RewriteEarlyExitException();
                        }
                        // Every collected clause is added in source order after the operand, so
                        // the children of CASE2 are: operand, clauses, then the optional ELSE.
                        while (streamAltWhens.HasNext) {
                            this.adaptor.AddChild(case2Root, streamAltWhens.NextTree());
                        }
                        streamAltWhens.Reset();

                        if (streamElse.HasNext) {
                            this.adaptor.AddChild(case2Root, streamElse.NextTree());
                        }
                        streamElse.Reset();
                        // The nil root holds only CASE2, so the post-processing below reduces it,
                        // and the rule returns the CASE2 node itself.
                        this.adaptor.AddChild(root, case2Root);
                        retval.Tree = root;
                    }
                    break;
                }
                }
                // LT(-1) is the last consumed token, which is END in both forms; it closes the
                // rule's token span.
                retval.Stop = this.input.LT(-1);
                if (this.state.backtracking == 0) {
                    // RulePostProcessing turns a nil root that holds one child into that child.
                    // For the searched form the root is already the CASE node. SetTokenBoundaries
                    // then stores the start and stop tokens on the tree.
                    retval.Tree = this.adaptor.RulePostProcessing(root);
                    this.adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
                }
            } catch (Antlr.Runtime.RecognitionException ex) {
                // No recovery is attempted here. Every recognition error is rethrown as
                // SWQLSyntaxException, with a message built from the token names, the line and
                // column of the error, and the original exception passed along.
                throw new SWQLSyntaxException(GetErrorMessage(ex, tokenNames), ex.Line, ex.CharPositionInLine, ex);
            } finally {
            }
            return retval;
        }

        /// <summary>
        /// Reads WHEN condition THEN result for the searched form. The condition is a
        /// logicalExpression and the result is a unaryExpression. The tree is (WHEN condition
        /// result) with THEN dropped, so the children are ordered condition first, result second.
        /// Example: WHEN a THEN 1 gives (WHEN a 1).
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("whenClause")]
        private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> whenClause() {
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
            retval.Start = input.LT(1);

            object root = null;
            Antlr.Runtime.IToken whenToken = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> condition = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> result = null;
            object whenRoot = null;

            try {
                root = this.adaptor.Nil();
                whenToken = (Antlr.Runtime.IToken)this.Match(this.input, WHEN, SWQLParser.Follow._WHEN_in_whenClause2457);
                if (this.state.failed) {
                    return retval;
                }
                if (this.state.backtracking == 0) {
                    // The WHEN token becomes the root, so the condition and the result attach as
                    // its first and second children.
                    whenRoot = this.adaptor.Create(whenToken);
                    root = this.adaptor.BecomeRoot(whenRoot, root);
                }

                this.PushFollow(SWQLParser.Follow._logicalExpression_in_whenClause2460);
                condition = this.logicalExpression();
                this.PopFollow();
                if (this.state.failed) {
                    return retval;
                }
                if (this.state.backtracking == 0) {
                    this.adaptor.AddChild(root, condition.Tree);
                }

                // THEN must appear between the two parts, but its token is not kept, so it leaves
                // no node in the tree.
                this.Match(this.input, THEN, SWQLParser.Follow._THEN_in_whenClause2462);
                if (this.state.failed) {
                    return retval;
                }

                this.PushFollow(SWQLParser.Follow._unaryExpression_in_whenClause2465);
                result = this.unaryExpression();
                this.PopFollow();
                if (this.state.failed) {
                    return retval;
                }
                if (this.state.backtracking == 0) {
                    this.adaptor.AddChild(root, result.Tree);
                }

                // The stop token is the last token of the result expression, so the tree's span
                // runs from WHEN through the end of the result.
                retval.Stop = this.input.LT(-1);
                if (this.state.backtracking == 0) {
                    retval.Tree = this.adaptor.RulePostProcessing(root);
                    this.adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
                }
            } catch (Antlr.Runtime.RecognitionException ex) {
                throw new SWQLSyntaxException(GetErrorMessage(ex, tokenNames), ex.Line, ex.CharPositionInLine, ex);
            } finally {
            }
            return retval;
        }

        /// <summary>
        /// Reads WHEN value THEN result for the simple form. Unlike whenClause, the value is a
        /// unaryExpression, like the operand of the simple CASE, rather than a logicalExpression.
        /// The tree has the same shape, (WHEN value result); only the parent, CASE or CASE2, tells
        /// the two kinds apart.
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("altWhenClause")]
        private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> altWhenClause() {
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
            retval.Start = input.LT(1);

            object root = null;
            Antlr.Runtime.IToken whenToken = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> value = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> result = null;
            object whenRoot = null;

            try {
                root = this.adaptor.Nil();
                whenToken = (Antlr.Runtime.IToken)this.Match(this.input, WHEN, SWQLParser.Follow._WHEN_in_altWhenClause2479);
                if (this.state.failed) {
                    return retval;
                }
                if (this.state.backtracking == 0) {
                    // The WHEN token becomes the root, so the value and the result become its
                    // first and second children.
                    whenRoot = this.adaptor.Create(whenToken);
                    root = this.adaptor.BecomeRoot(whenRoot, root);
                }

                this.PushFollow(SWQLParser.Follow._unaryExpression_in_altWhenClause2482);
                value = this.unaryExpression();
                this.PopFollow();
                if (this.state.failed) {
                    return retval;
                }
                if (this.state.backtracking == 0) {
                    this.adaptor.AddChild(root, value.Tree);
                }

                // THEN is required between value and result but is not added to the tree.
                this.Match(this.input, THEN, SWQLParser.Follow._THEN_in_altWhenClause2484);
                if (this.state.failed) {
                    return retval;
                }

                this.PushFollow(SWQLParser.Follow._unaryExpression_in_altWhenClause2487);
                result = this.unaryExpression();
                this.PopFollow();
                if (this.state.failed) {
                    return retval;
                }
                if (this.state.backtracking == 0) {
                    this.adaptor.AddChild(root, result.Tree);
                }

                retval.Stop = this.input.LT(-1);
                if (this.state.backtracking == 0) {
                    retval.Tree = this.adaptor.RulePostProcessing(root);
                    this.adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
                }
            } catch (Antlr.Runtime.RecognitionException ex) {
                throw new SWQLSyntaxException(GetErrorMessage(ex, tokenNames), ex.Line, ex.CharPositionInLine, ex);
            } finally {
            }
            return retval;
        }

        /// <summary>
        /// Reads ELSE followed by one unaryExpression and returns (ELSE result). Both CASE forms
        /// use it and attach it as their last child.
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("elseClause")]
        private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> elseClause() {
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
            retval.Start = input.LT(1);

            object root = null;
            Antlr.Runtime.IToken elseToken = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> result = null;
            object elseRoot = null;

            try {
                root = this.adaptor.Nil();
                elseToken = (Antlr.Runtime.IToken)this.Match(this.input, ELSE, SWQLParser.Follow._ELSE_in_elseClause2501);
                if (this.state.failed) {
                    return retval;
                }
                if (this.state.backtracking == 0) {
                    // The ELSE token becomes the root, so the result expression is its only child.
                    elseRoot = this.adaptor.Create(elseToken);
                    root = this.adaptor.BecomeRoot(elseRoot, root);
                }

                this.PushFollow(SWQLParser.Follow._unaryExpression_in_elseClause2504);
                result = this.unaryExpression();
                this.PopFollow();
                if (this.state.failed) {
                    return retval;
                }
                if (this.state.backtracking == 0) {
                    this.adaptor.AddChild(root, result.Tree);
                }

                retval.Stop = this.input.LT(-1);
                if (this.state.backtracking == 0) {
                    retval.Tree = this.adaptor.RulePostProcessing(root);
                    this.adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
                }
            } catch (Antlr.Runtime.RecognitionException ex) {
                throw new SWQLSyntaxException(GetErrorMessage(ex, tokenNames), ex.Line, ex.CharPositionInLine, ex);
            } finally {
            }
            return retval;
        }

        /// <summary>
        /// Reads a quantifier keyword followed by either an identifier or a parenthesized subquery.
        /// It returns a tree rooted at the keyword, with that single operand as its only child; the
        /// parentheses are not kept. One token of lookahead decides each of the two choices.
        /// Example: EXISTS followed by a parenthesized subquery gives (EXISTS subquery-tree).
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("quantifiedExpression")]
        private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> quantifiedExpression() {
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
            retval.Start = input.LT(1);

            object root = null;
            Antlr.Runtime.IToken someToken = null;
            Antlr.Runtime.IToken existsToken = null;
            Antlr.Runtime.IToken allToken = null;
            Antlr.Runtime.IToken anyToken = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> identifierResult = null;
            Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> subQueryResult = null;
            object someRoot = null;
            object existsRoot = null;
            object allRoot = null;
            object anyRoot = null;

            try {
                // The nil root is replaced by the keyword node in whichever branch matches, so the
                // operand added later becomes a child of that keyword.
                root = this.adaptor.Nil();
                int quantifier = 4;
                try {
                    // The single lookahead token chooses which of the four keyword branches runs.
                    // Each listed value leads to exactly one branch. Any other token rejects the
                    // rule without consuming input.
                    switch (this.input.LA(1)) {
                    case 104:
                        quantifier = 1;
                        break;
                    case 36:
                        quantifier = 2;
                        break;
                    case 5:
                        quantifier = 3;
                        break;
                    case 7:
                        quantifier = 4;
                        break;
                    default:
                        if (this.state.backtracking > 0) {
                            this.state.failed = true;
                            return retval;
                        }
                        throw new Antlr.Runtime.NoViableAltException("", LE, 0, this.input);
                    }
                } finally {
                }
                // Each branch matches its own keyword and makes that token the root. The branches
                // differ only in the token matched, so the root always carries the keyword
                // actually written.
                switch (quantifier) {
                case 1:
                    someToken = (Antlr.Runtime.IToken)this.Match(this.input, SOME, SWQLParser.Follow._SOME_in_quantifiedExpression2519);
                    if (this.state.failed) {
                        return retval;
                    }
                    if (this.state.backtracking == 0) {
                        someRoot = this.adaptor.Create(someToken);
                        root = this.adaptor.BecomeRoot(someRoot, root);
                    }
                    break;
                case 2:
                    existsToken = (Antlr.Runtime.IToken)this.Match(this.input, EXISTS, SWQLParser.Follow._EXISTS_in_quantifiedExpression2524);
                    if (this.state.failed) {
                        return retval;
                    }
                    if (this.state.backtracking == 0) {
                        existsRoot = this.adaptor.Create(existsToken);
                        root = this.adaptor.BecomeRoot(existsRoot, root);
                    }
                    break;
                case 3:
                    allToken = (Antlr.Runtime.IToken)this.Match(this.input, 5, SWQLParser.Follow._ALL_in_quantifiedExpression2529);
                    if (this.state.failed) {
                        return retval;
                    }
                    if (this.state.backtracking == 0) {
                        allRoot = this.adaptor.Create(allToken);
                        root = this.adaptor.BecomeRoot(allRoot, root);
                    }
                    break;
                case 4:
                    anyToken = (Antlr.Runtime.IToken)this.Match(this.input, 7, SWQLParser.Follow._ANY_in_quantifiedExpression2534);
                    if (this.state.failed) {
                        return retval;
                    }
                    if (this.state.backtracking == 0) {
                        anyRoot = this.adaptor.Create(anyToken);
                        root = this.adaptor.BecomeRoot(anyRoot, root);
                    }
                    break;
                }

                // The second decision also looks at one token: IDENT selects the identifier form
                // and OPEN selects the subquery form. Anything else fails, or marks state.failed
                // while backtracking.
                int operandAlternative = 2;
                try {
                    try {
                        int next = this.input.LA(1);
                        if (next == IDENT) {
                            operandAlternative = 1;
                        } else if (next == OPEN) {
                            operandAlternative = 2;
                        } else {
                            if (this.state.backtracking > 0) {
                                this.state.failed = true;
                                return retval;
                            }
                            throw new Antlr.Runtime.NoViableAltException("", LEFT, 0, this.input);
                        }
                    } finally {
                    }
                    switch (operandAlternative) {
                    case 1:
                        this.PushFollow(SWQLParser.Follow._identifier_in_quantifiedExpression2544);
                        identifierResult = this.identifier();
                        this.PopFollow();
                        if (this.state.failed) {
                            return retval;
                        }
                        if (this.state.backtracking == 0) {
                            this.adaptor.AddChild(root, identifierResult.Tree);
                        }
                        break;
                    case 2:
                        // OPEN and CLOSE are matched but not added to the tree, so the subquery
                        // tree is the keyword's only child in this branch.
                        this.Match(this.input, OPEN, SWQLParser.Follow._OPEN_in_quantifiedExpression2549);
                        if (this.state.failed) {
                            return retval;
                        }
                        this.PushFollow(SWQLParser.Follow._subQuery_in_quantifiedExpression2554);
                        subQueryResult = this.subQuery();
                        this.PopFollow();
                        if (this.state.failed) {
                            return retval;
                        }
                        if (this.state.backtracking == 0) {
                            this.adaptor.AddChild(root, subQueryResult.Tree);
                        }

                        // The closing CLOSE is required, so a subquery without its closing token
                        // fails here rather than running into whatever follows.
                        this.Match(this.input, CLOSE, SWQLParser.Follow._CLOSE_in_quantifiedExpression2558);
                        if (this.state.failed) {
                            return retval;
                        }
                        break;
                    }
                } finally {
                }

                // The stop token is either the last token of the identifier or the CLOSE token, so
                // the span covers the keyword through the end of its operand.
                retval.Stop = this.input.LT(-1);
                if (this.state.backtracking == 0) {
                    retval.Tree = this.adaptor.RulePostProcessing(root);
                    this.adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
                }
            } catch (Antlr.Runtime.RecognitionException ex) {
                throw new SWQLSyntaxException(GetErrorMessage(ex, tokenNames), ex.Line, ex.CharPositionInLine, ex);
            } finally {
            }
            return retval;
        }
    }
}
