/*
 * Parses the innermost operands of an SWQL expression, choosing each branch from the next token
 * alone, and builds an AST for each operand through the tree adaptor. primaryExpression picks one
 * of five branches: a constant, an identPrimary (a name, a call or an aggregate), a COLON-prefixed
 * identifier, a parenthesised group, or a lone PARAM token. The parenthesised group leads into a
 * subquery or into expressionOrVector and vectorExpr for comma lists, and identPrimary leads into
 * aggregate. Every rule shares the parser's input stream, adaptor and state: while
 * state.backtracking is above zero no trees are built, and a mismatch only sets state.failed,
 * which each caller checks after every call and returns on. Outside backtracking, recognition
 * errors become SWQLSyntaxException with line and column.
 */
namespace ValteMex.Data.SWQL.Parser
{
    using Antlr.Runtime;
    using Antlr.Runtime.Tree;
    using System.CodeDom.Compiler;

    internal partial class SWQLParser : Parser
    {
        /// <summary>
        /// Parses one operand. The type of the next token alone picks the branch, with no further
        /// lookahead. For example, the input ':id' yields a COLON node with the identifier as its
        /// only child. A lone PARAM token yields just that token's node, and '(a)' yields the same
        /// tree as 'a'.
        /// </summary>
        [GrammarRule("primaryExpression")]
        private AstParserRuleReturnScope<object, IToken> primaryExpression()
        {
            // The scope carries Start, Stop and the finished Tree back to the caller. On any early
            // return it holds only Start, and callers must check state.failed before reading its
            // Tree.
            AstParserRuleReturnScope<object, IToken> scope = new AstParserRuleReturnScope<object, IToken>();
            // Start is taken before anything is consumed, so that SetTokenBoundaries can later
            // span every token this rule read, including ones left out of the tree.
            scope.Start = this.input.LT(1);
            object root = null;
            IToken param = null;
            IToken colon = null;
            AstParserRuleReturnScope<object, IToken> constantResult = null;
            AstParserRuleReturnScope<object, IToken> identifierResult = null;
            AstParserRuleReturnScope<object, IToken> expressionOrVectorResult = null;
            AstParserRuleReturnScope<object, IToken> subQueryResult = null;
            AstParserRuleReturnScope<object, IToken> identPrimaryResult = null;
            object colonTree = null;
            object paramTree = null;
            try
            {
                // The starting value is only a placeholder. The switch below either assigns a real
                // alternative or leaves the method.
                int alternative = 5;
                // Only the parenthesised branch uses this value, to choose between an expression
                // list and a subquery.
                int innerAlternative = 0;
                switch (this.input.LA(1))
                {
                    // Token types that can begin a constant select the constant branch.
                    case 0x27:
                    case 0x4f:
                    case 0x51:
                    case 0x52:
                    case 0x5e:
                    case 0x6f:
                        alternative = 1;
                        break;

                    // These six types select identPrimary. They are exactly the types identPrimary
                    // itself switches on: 0x31 for a name, plus the five that aggregate accepts.
                    // If one list gains a type, the other needs it too, or the two rules disagree
                    // on what starts an operand.
                    case 11:
                    case 0x1a:
                    case 0x31:
                    case 0x45:
                    case 0x47:
                    case 0x6a:
                        alternative = 2;
                        break;

                    // Type 0x15 is the token matched below under the COLON follow set. That branch
                    // expects an identifier to follow it.
                    case 0x15:
                        alternative = 3;
                        break;

                    // Type 0x55 is the token matched below as the opening token of a parenthesised
                    // group.
                    case 0x55:
                        alternative = 4;
                        break;

                    // Type 90 is the token matched below under the PARAM follow set.
                    case 90:
                        alternative = 5;
                        break;

                    // While backtracking, an unknown token only marks the attempt as failed, so an
                    // enclosing speculative parse can try another path. Otherwise the exception is
                    // thrown inside the try block, and the catch at the end turns it into
                    // SWQLSyntaxException.
                    default:
                        if (this.state.backtracking > 0)
                        {
                            this.state.failed = true;
                            return scope;
                        }
                        throw new NoViableAltException("", 0x42, 0, this.input);
                }
                switch (alternative)
                {
                    case 1:
                        // Nil creates an empty list root. RulePostProcessing at the end collapses
                        // a nil root with a single child to that child, so this branch returns the
                        // constant's own tree.
                        root = this.adaptor.Nil();
                        // Each follow set describes what may come after the sub-rule within this
                        // rule, and the runtime reads the stack for error recovery. Every
                        // PushFollow must therefore be matched by a PopFollow before the next
                        // token is matched.
                        this.PushFollow(Follow._constant_in_primaryExpression2575);
                        constantResult = this.constant();
                        this.PopFollow();
                        // A failed sub-rule fails this rule too. Returning at once passes the same
                        // flag up to the caller, which checks it the same way.
                        if (this.state.failed)
                        {
                            return scope;
                        }
                        // Nodes are only created and linked outside backtracking, so speculative
                        // attempts allocate no trees and leave no half-built nodes behind.
                        if (this.state.backtracking == 0)
                        {
                            this.adaptor.AddChild(root, constantResult.Tree);
                        }
                        break;

                    case 2:
                        {
                            root = this.adaptor.Nil();
                            this.PushFollow(Follow._identPrimary_in_primaryExpression2580);
                            identPrimaryResult = this.identPrimary();
                            this.PopFollow();
                            if (this.state.failed)
                            {
                                return scope;
                            }
                            if (this.state.backtracking == 0)
                            {
                                this.adaptor.AddChild(root, identPrimaryResult.Tree);
                            }
                            break;
                        }
                    case 3:
                        root = this.adaptor.Nil();
                        // The matched token is kept because it becomes the root. BecomeRoot makes
                        // it the parent of whatever the nil root held, which here is nothing, so
                        // the identifier added next is its only child: ':id' becomes (COLON id).
                        colon = (IToken) this.Match(this.input, 0x15, Follow._COLON_in_primaryExpression2585);
                        if (this.state.failed)
                        {
                            return scope;
                        }
                        if (this.state.backtracking == 0)
                        {
                            colonTree = this.adaptor.Create(colon);
                            root = this.adaptor.BecomeRoot(colonTree, root);
                        }
                        // The identifier is required. A COLON token followed by anything else
                        // fails inside identifier(), not here.
                        this.PushFollow(Follow._identifier_in_primaryExpression2588);
                        identifierResult = this.identifier();
                        this.PopFollow();
                        if (this.state.failed)
                        {
                            return scope;
                        }
                        if (this.state.backtracking == 0)
                        {
                            this.adaptor.AddChild(root, identifierResult.Tree);
                        }
                        break;

                    case 4:
                        root = this.adaptor.Nil();
                        // The opening token is matched but not kept, and the closing one below is
                        // treated the same way. Parentheses therefore never appear in the tree,
                        // though the token boundaries set at the end still cover them.
                        this.Match(this.input, 0x55, Follow._OPEN_in_primaryExpression2593);
                        if (this.state.failed)
                        {
                            return scope;
                        }
                        // The value is reset before the lookahead below overwrites it. Any token
                        // outside both lists leaves through the default case instead.
                        innerAlternative = 2;
                        try
                        {
                            // One token after the opening token decides the content. Type 0x65
                            // selects subQuery, and the listed types, which include those that
                            // start a constant, an identPrimary, a COLON, a PARAM or a nested
                            // opening token, select expressionOrVector. Anything else is a syntax
                            // error.
                            int lookahead = this.input.LA(1);
                            switch (lookahead)
                            {
                                case 11:
                                case 14:
                                case 16:
                                case 0x15:
                                case 0x1a:
                                case 0x27:
                                case 0x31:
                                case 0x45:
                                case 0x47:
                                case 0x48:
                                case 0x4b:
                                case 0x4f:
                                case 0x51:
                                case 0x52:
                                case 0x55:
                                case 90:
                                case 0x5b:
                                case 0x5e:
                                case 0x6a:
                                case 0x6f:
                                    innerAlternative = 1;
                                    break;

                                case 0x65:
                                    innerAlternative = 2;
                                    break;

                                default:
                                    if (this.state.backtracking > 0)
                                    {
                                        this.state.failed = true;
                                        return scope;
                                    }
                                    throw new NoViableAltException("", 0x41, 0, this.input);
                            }
                        }
                        finally
                        {
                        }
                        // Only one of the two results is ever set. Either way its tree goes
                        // straight under the nil root, so the rule returns the inner tree itself
                        // or, for a list, a root holding its items.
                        switch (innerAlternative)
                        {
                            case 1:
                                this.PushFollow(Follow._expressionOrVector_in_primaryExpression2597);
                                expressionOrVectorResult = this.expressionOrVector();
                                this.PopFollow();
                                if (this.state.failed)
                                {
                                    return scope;
                                }
                                if (this.state.backtracking == 0)
                                {
                                    this.adaptor.AddChild(root, expressionOrVectorResult.Tree);
                                }
                                break;

                            case 2:
                                this.PushFollow(Follow._subQuery_in_primaryExpression2601);
                                subQueryResult = this.subQuery();
                                this.PopFollow();
                                if (this.state.failed)
                                {
                                    return scope;
                                }
                                if (this.state.backtracking == 0)
                                {
                                    this.adaptor.AddChild(root, subQueryResult.Tree);
                                }
                                break;
                        }
                        // The closing token (type 0x13) must follow either content. On a mismatch
                        // while backtracking the method returns before Stop and Tree are set;
                        // outside backtracking Match throws and the catch rewraps the error.
                        this.Match(this.input, 0x13, Follow._CLOSE_in_primaryExpression2604);
                        if (!this.state.failed)
                        {
                            break;
                        }
                        return scope;

                    case 5:
                        root = this.adaptor.Nil();
                        // The PARAM token becomes a plain leaf under the nil root, so after
                        // RulePostProcessing the rule's tree is that leaf alone.
                        param = (IToken) this.Match(this.input, 90, Follow._PARAM_in_primaryExpression2610);
                        if (this.state.failed)
                        {
                            return scope;
                        }
                        if (this.state.backtracking == 0)
                        {
                            paramTree = this.adaptor.Create(param);
                            this.adaptor.AddChild(root, paramTree);
                        }
                        break;
                }
                // LT(-1) is the last token consumed by whichever branch ran. For '(a)' that is the
                // closing token, even though it has no node.
                scope.Stop = this.input.LT(-1);
                if (this.state.backtracking == 0)
                {
                    // Post-processing collapses a nil root with one child to that child.
                    // Boundaries are then stamped so the returned node spans from Start to Stop.
                    scope.Tree = this.adaptor.RulePostProcessing(root);
                    this.adaptor.SetTokenBoundaries(scope.Tree, scope.Start, scope.Stop);
                }
            }
            catch (RecognitionException exception)
            {
                // Every recognition error is rewrapped here with its message built from tokenNames
                // and the line and column of the offending token. This covers the
                // no-viable-alternative errors raised above as well as those raised by Match or by
                // sub-rules. The original error is kept as the inner exception.
                throw new SWQLSyntaxException(this.GetErrorMessage(exception, tokenNames), exception.Line, exception.CharPositionInLine, exception);
            }
            return scope;
        }

        /// <summary>
        /// Parses one expression and, if a comma follows, the rest of a comma-separated list. The
        /// commas are dropped and the expressions are added in order, so 'a, b, c' gives a root
        /// holding a, then the vector part's b and c. With no comma the result is the first
        /// expression's own tree.
        /// </summary>
        [GrammarRule("expressionOrVector")]
        private AstParserRuleReturnScope<object, IToken> expressionOrVector()
        {
            AstParserRuleReturnScope<object, IToken> scope = new AstParserRuleReturnScope<object, IToken>();
            scope.Start = this.input.LT(1);
            object root = null;
            AstParserRuleReturnScope<object, IToken> expressionResult = null;
            AstParserRuleReturnScope<object, IToken> vectorResult = null;
            try
            {
                root = this.adaptor.Nil();
                // The first expression is mandatory. An empty pair of parentheses therefore fails
                // here, in expression(), rather than in the caller.
                this.PushFollow(Follow._expression_in_expressionOrVector2627);
                expressionResult = this.expression();
                this.PopFollow();
                if (this.state.failed)
                {
                    return scope;
                }
                if (this.state.backtracking == 0)
                {
                    this.adaptor.AddChild(root, expressionResult.Tree);
                }
                // The vector part is taken only when the very next token is type 0x16, the type
                // matched as a comma in vectorExpr. Any other token is left for the caller, such
                // as the closing token matched in primaryExpression.
                int alternative = 2;
                try
                {
                    int lookahead = this.input.LA(1);
                    if (lookahead == 0x16)
                    {
                        alternative = 1;
                    }
                }
                finally
                {
                }
                if (alternative == 1)
                {
                    this.PushFollow(Follow._vectorExpr_in_expressionOrVector2633);
                    vectorResult = this.vectorExpr();
                    this.PopFollow();
                    if (this.state.failed)
                    {
                        return scope;
                    }
                    if (this.state.backtracking == 0)
                    {
                        // The vector part's tree is added under the same root as the first
                        // expression, so all the items end up at one level rather than nested.
                        this.adaptor.AddChild(root, vectorResult.Tree);
                    }
                }
                scope.Stop = this.input.LT(-1);
                if (this.state.backtracking == 0)
                {
                    scope.Tree = this.adaptor.RulePostProcessing(root);
                    this.adaptor.SetTokenBoundaries(scope.Tree, scope.Start, scope.Stop);
                }
            }
            catch (RecognitionException exception)
            {
                throw new SWQLSyntaxException(this.GetErrorMessage(exception, tokenNames), exception.Line, exception.CharPositionInLine, exception);
            }
            return scope;
        }

        /// <summary>
        /// Matches the tail of a comma list after its first item. It needs a leading comma, then
        /// takes one comma and one expression per pass for as long as the next token is a comma.
        /// For ', b, c' it adds b and c as sibling children of one nil root and drops both commas.
        /// </summary>
        [GrammarRule("vectorExpr")]
        private AstParserRuleReturnScope<object, IToken> vectorExpr()
        {
            AstParserRuleReturnScope<object, IToken> scope = new AstParserRuleReturnScope<object, IToken>();
            scope.Start = this.input.LT(1);
            object root = null;
            AstParserRuleReturnScope<object, IToken> firstExpression = null;
            AstParserRuleReturnScope<object, IToken> nextExpression = null;
            try
            {
                root = this.adaptor.Nil();
                // The leading comma is consumed and discarded, as is every later one. Only
                // expressions reach the tree.
                this.Match(this.input, 0x16, Follow._COMMA_in_vectorExpr2648);
                if (this.state.failed)
                {
                    return scope;
                }
                this.PushFollow(Follow._expression_in_vectorExpr2651);
                firstExpression = this.expression();
                this.PopFollow();
                if (this.state.failed)
                {
                    return scope;
                }
                if (this.state.backtracking == 0)
                {
                    this.adaptor.AddChild(root, firstExpression.Tree);
                }
                // The loop has no count limit. It ends only at the break when the lookahead is not
                // a comma, or by returning on failure. A trailing comma, as in ', b,)', is
                // consumed, and then expression() fails on the closing token.
                while (true)
                {
                    int alternative = 2;
                    try
                    {
                        int lookahead = this.input.LA(1);
                        if (lookahead == 0x16)
                        {
                            alternative = 1;
                        }
                    }
                    finally
                    {
                    }
                    // Because the break is the only normal way out of the loop, Stop and Tree are
                    // set here rather than after it. The final return then simply hands back the
                    // scope.
                    if (alternative != 1)
                    {
                        scope.Stop = this.input.LT(-1);
                        if (this.state.backtracking == 0)
                        {
                            scope.Tree = this.adaptor.RulePostProcessing(root);
                            this.adaptor.SetTokenBoundaries(scope.Tree, scope.Start, scope.Stop);
                        }
                        break;
                    }
                    // The comma was already seen by the lookahead, so this match only fails if the
                    // input changes between peeking and matching.
                    this.Match(this.input, 0x16, Follow._COMMA_in_vectorExpr2654);
                    if (this.state.failed)
                    {
                        return scope;
                    }
                    this.PushFollow(Follow._expression_in_vectorExpr2657);
                    nextExpression = this.expression();
                    this.PopFollow();
                    if (this.state.failed)
                    {
                        return scope;
                    }
                    if (this.state.backtracking == 0)
                    {
                        this.adaptor.AddChild(root, nextExpression.Tree);
                    }
                }
            }
            catch (RecognitionException exception)
            {
                throw new SWQLSyntaxException(this.GetErrorMessage(exception, tokenNames), exception.Line, exception.CharPositionInLine, exception);
            }
            return scope;
        }

        /// <summary>
        /// Parses one or more constants separated by commas and keeps only the constants, in order.
        /// The loop works like the one in vectorExpr, but with no leading comma, so the first
        /// constant is mandatory. A single constant collapses to its own tree after
        /// post-processing, while two or more stay under the nil root.
        /// </summary>
        [GrammarRule("identList")]
        private AstParserRuleReturnScope<object, IToken> identList()
        {
            AstParserRuleReturnScope<object, IToken> scope = new AstParserRuleReturnScope<object, IToken>();
            scope.Start = this.input.LT(1);
            object root = null;
            AstParserRuleReturnScope<object, IToken> firstConstant = null;
            AstParserRuleReturnScope<object, IToken> nextConstant = null;
            try
            {
                root = this.adaptor.Nil();
                this.PushFollow(Follow._constant_in_identList2673);
                firstConstant = this.constant();
                this.PopFollow();
                if (this.state.failed)
                {
                    return scope;
                }
                if (this.state.backtracking == 0)
                {
                    this.adaptor.AddChild(root, firstConstant.Tree);
                }
                // Each pass consumes a comma and a constant while the next token is type 0x16. The
                // first other token ends the list and is left for the caller.
                while (true)
                {
                    int alternative = 2;
                    try
                    {
                        int lookahead = this.input.LA(1);
                        if (lookahead == 0x16)
                        {
                            alternative = 1;
                        }
                    }
                    finally
                    {
                    }
                    if (alternative != 1)
                    {
                        scope.Stop = this.input.LT(-1);
                        if (this.state.backtracking == 0)
                        {
                            scope.Tree = this.adaptor.RulePostProcessing(root);
                            this.adaptor.SetTokenBoundaries(scope.Tree, scope.Start, scope.Stop);
                        }
                        break;
                    }
                    this.Match(this.input, 0x16, Follow._COMMA_in_identList2676);
                    if (this.state.failed)
                    {
                        return scope;
                    }
                    this.PushFollow(Follow._constant_in_identList2679);
                    nextConstant = this.constant();
                    this.PopFollow();
                    if (this.state.failed)
                    {
                        return scope;
                    }
                    if (this.state.backtracking == 0)
                    {
                        this.adaptor.AddChild(root, nextConstant.Tree);
                    }
                }
            }
            catch (RecognitionException exception)
            {
                throw new SWQLSyntaxException(this.GetErrorMessage(exception, tokenNames), exception.Line, exception.CharPositionInLine, exception);
            }
            return scope;
        }

        /// <summary>
        /// Separates a name, optionally called with an argument list, from an aggregate call. For
        /// 'f(x)' the opening token becomes the root, with the qualified name as its first child
        /// and the exprList tree as its second. 'f' alone returns just the name's tree.
        /// </summary>
        [GrammarRule("identPrimary")]
        private AstParserRuleReturnScope<object, IToken> identPrimary()
        {
            AstParserRuleReturnScope<object, IToken> scope = new AstParserRuleReturnScope<object, IToken>();
            scope.Start = this.input.LT(1);
            object root = null;
            IToken open = null;
            AstParserRuleReturnScope<object, IToken> qualifiedNameResult = null;
            AstParserRuleReturnScope<object, IToken> exprListResult = null;
            AstParserRuleReturnScope<object, IToken> aggregateResult = null;
            object openTree = null;
            try
            {
                int alternative = 2;
                try
                {
                    // Only type 0x31 starts the name branch. The other five types are exactly
                    // those aggregate switches on, so this choice never hands aggregate a token it
                    // rejects.
                    switch (this.input.LA(1))
                    {
                        case 11:
                        case 0x1a:
                        case 0x45:
                        case 0x47:
                        case 0x6a:
                            alternative = 2;
                            break;

                        case 0x31:
                            alternative = 1;
                            break;

                        default:
                            if (this.state.backtracking > 0)
                            {
                                this.state.failed = true;
                                return scope;
                            }
                            throw new NoViableAltException("", 0x47, 0, this.input);
                    }
                }
                finally
                {
                }
                switch (alternative)
                {
                    case 1:
                        {
                            root = this.adaptor.Nil();
                            this.PushFollow(Follow._qualifiedName_in_identPrimary2693);
                            qualifiedNameResult = this.qualifiedName();
                            this.PopFollow();
                            if (this.state.failed)
                            {
                                return scope;
                            }
                            if (this.state.backtracking == 0)
                            {
                                this.adaptor.AddChild(root, qualifiedNameResult.Tree);
                            }
                            // A call is recognised only if the opening token comes immediately
                            // after the name. Otherwise the break leaves the switch with the name
                            // alone, and the closing token is required only once an opening one
                            // has been taken.
                            int callAlternative = 2;
                            try
                            {
                                int lookahead = this.input.LA(1);
                                if (lookahead == 0x55)
                                {
                                    callAlternative = 1;
                                }
                            }
                            finally
                            {
                            }
                            if (callAlternative != 1)
                            {
                                break;
                            }
                            // Making the opening token the root moves the name, already added
                            // under the nil root, beneath it as its first child. The argument list
                            // added next becomes the second child.
                            open = (IToken) this.Match(this.input, 0x55, Follow._OPEN_in_identPrimary2696);
                            if (this.state.failed)
                            {
                                return scope;
                            }
                            if (this.state.backtracking == 0)
                            {
                                openTree = this.adaptor.Create(open);
                                root = this.adaptor.BecomeRoot(openTree, root);
                            }
                            this.PushFollow(Follow._exprList_in_identPrimary2699);
                            exprListResult = this.exprList();
                            this.PopFollow();
                            if (this.state.failed)
                            {
                                return scope;
                            }
                            if (this.state.backtracking == 0)
                            {
                                this.adaptor.AddChild(root, exprListResult.Tree);
                            }
                            // The closing token is matched but not kept. A mismatch while
                            // backtracking returns before Stop and Tree are set.
                            this.Match(this.input, 0x13, Follow._CLOSE_in_identPrimary2701);
                            if (!this.state.failed)
                            {
                                break;
                            }
                            return scope;
                        }
                    // This branch passes the aggregate's tree through unchanged under the nil
                    // root, so post-processing returns that tree itself.
                    case 2:
                        root = this.adaptor.Nil();
                        this.PushFollow(Follow._aggregate_in_identPrimary2710);
                        aggregateResult = this.aggregate();
                        this.PopFollow();
                        if (this.state.failed)
                        {
                            return scope;
                        }
                        if (this.state.backtracking == 0)
                        {
                            this.adaptor.AddChild(root, aggregateResult.Tree);
                        }
                        break;
                }
                scope.Stop = this.input.LT(-1);
                if (this.state.backtracking == 0)
                {
                    scope.Tree = this.adaptor.RulePostProcessing(root);
                    this.adaptor.SetTokenBoundaries(scope.Tree, scope.Start, scope.Stop);
                }
            }
            catch (RecognitionException exception)
            {
                throw new SWQLSyntaxException(this.GetErrorMessage(exception, tokenNames), exception.Line, exception.CharPositionInLine, exception);
            }
            return scope;
        }

        /// <summary>
        /// Parses SUM, AVG, MAX or MIN over one additiveExpression, or COUNT over either a star or
        /// an additiveExpression. The function token is always the root: 'SUM(DISTINCT x)' gives
        /// (SUM DISTINCT x) and 'COUNT(*)' gives (COUNT STAR). 'COUNT(ALL x)' gives (COUNT x), the
        /// same tree as 'COUNT(x)'.
        /// </summary>
        [GrammarRule("aggregate")]
        private AstParserRuleReturnScope<object, IToken> aggregate()
        {
            AstParserRuleReturnScope<object, IToken> scope = new AstParserRuleReturnScope<object, IToken>();
            scope.Start = this.input.LT(1);
            object root = null;
            IToken sumToken = null;
            IToken avgToken = null;
            IToken maxToken = null;
            IToken minToken = null;
            IToken distinctToken = null;
            IToken countToken = null;
            IToken starToken = null;
            IToken countDistinctToken = null;
            AstParserRuleReturnScope<object, IToken> aggregatedExpression = null;
            AstParserRuleReturnScope<object, IToken> countedExpression = null;
            object sumTree = null;
            object avgTree = null;
            object maxTree = null;
            object minTree = null;
            object distinctTree = null;
            object countTree = null;
            object starTree = null;
            object countDistinctTree = null;
            try
            {
                // The first switch only separates COUNT (type 0x1a) from the other four functions.
                // The second switch repeats the lookahead to tell those four apart.
                int alternative = 2;
                try
                {
                    switch (this.input.LA(1))
                    {
                        case 11:
                        case 0x45:
                        case 0x47:
                        case 0x6a:
                            alternative = 1;
                            break;

                        case 0x1a:
                            alternative = 2;
                            break;

                        default:
                            if (this.state.backtracking > 0)
                            {
                                this.state.failed = true;
                                return scope;
                            }
                            throw new NoViableAltException("", 0x4c, 0, this.input);
                    }
                }
                finally
                {
                }
                switch (alternative)
                {
                    case 1:
                        root = this.adaptor.Nil();
                        // The starting value is overwritten on every path that neither returns nor
                        // throws.
                        int functionAlternative = 4;
                        try
                        {
                            switch (this.input.LA(1))
                            {
                                case 11:
                                    functionAlternative = 2;
                                    break;

                                case 0x45:
                                    functionAlternative = 3;
                                    break;

                                case 0x47:
                                    functionAlternative = 4;
                                    break;

                                case 0x6a:
                                    functionAlternative = 1;
                                    break;

                                default:
                                    if (this.state.backtracking > 0)
                                    {
                                        this.state.failed = true;
                                        return scope;
                                    }
                                    throw new NoViableAltException("", 0x48, 0, this.input);
                            }
                        }
                        finally
                        {
                        }
                        // Each function token is matched and made root over the still-empty nil
                        // list. Whatever is added afterwards, an optional DISTINCT and then the
                        // argument, becomes its children in that order.
                        switch (functionAlternative)
                        {
                            case 1:
                                sumToken = (IToken) this.Match(this.input, 0x6a, Follow._SUM_in_aggregate2724);
                                if (this.state.failed)
                                {
                                    return scope;
                                }
                                if (this.state.backtracking == 0)
                                {
                                    sumTree = this.adaptor.Create(sumToken);
                                    root = this.adaptor.BecomeRoot(sumTree, root);
                                }
                                break;

                            case 2:
                                avgToken = (IToken) this.Match(this.input, 11, Follow._AVG_in_aggregate2729);
                                if (this.state.failed)
                                {
                                    return scope;
                                }
                                if (this.state.backtracking == 0)
                                {
                                    avgTree = this.adaptor.Create(avgToken);
                                    root = this.adaptor.BecomeRoot(avgTree, root);
                                }
                                break;

                            case 3:
                                maxToken = (IToken) this.Match(this.input, 0x45, Follow._MAX_in_aggregate2734);
                                if (this.state.failed)
                                {
                                    return scope;
                                }
                                if (this.state.backtracking == 0)
                                {
                                    maxTree = this.adaptor.Create(maxToken);
                                    root = this.adaptor.BecomeRoot(maxTree, root);
                                }
                                break;

                            case 4:
                                minToken = (IToken) this.Match(this.input, 0x47, Follow._MIN_in_aggregate2739);
                                if (this.state.failed)
                                {
                                    return scope;
                                }
                                if (this.state.backtracking == 0)
                                {
                                    minTree = this.adaptor.Create(minToken);
                                    root = this.adaptor.BecomeRoot(minTree, root);
                                }
                                break;
                        }
                        // The opening token after the function name is required but left out of
                        // the tree, like the closing token below.
                        this.Match(this.input, 0x55, Follow._OPEN_in_aggregate2744);
                        if (this.state.failed)
                        {
                            return scope;
                        }
                        // When type 0x1d, matched as DISTINCT, comes first inside the parentheses,
                        // it is added as a child ahead of the argument. Consumers can then tell
                        // 'MAX(DISTINCT x)' (two children) from 'MAX(x)' (one child) by the child
                        // count or the first child.
                        int distinctAlternative = 2;
                        try
                        {
                            int distinctLookahead = this.input.LA(1);
                            if (distinctLookahead == 0x1d)
                            {
                                distinctAlternative = 1;
                            }
                        }
                        finally
                        {
                        }
                        if (distinctAlternative == 1)
                        {
                            distinctToken = (IToken) this.Match(this.input, 0x1d, Follow._DISTINCT_in_aggregate2749);
                            if (this.state.failed)
                            {
                                return scope;
                            }
                            if (this.state.backtracking == 0)
                            {
                                distinctTree = this.adaptor.Create(distinctToken);
                                this.adaptor.AddChild(root, distinctTree);
                            }
                        }
                        // The argument is parsed by additiveExpression, so exactly one argument is
                        // accepted. A comma after it makes the closing-token match fail.
                        this.PushFollow(Follow._additiveExpression_in_aggregate2754);
                        aggregatedExpression = this.additiveExpression();
                        this.PopFollow();
                        if (this.state.failed)
                        {
                            return scope;
                        }
                        if (this.state.backtracking == 0)
                        {
                            this.adaptor.AddChild(root, aggregatedExpression.Tree);
                        }
                        this.Match(this.input, 0x13, Follow._CLOSE_in_aggregate2756);
                        if (!this.state.failed)
                        {
                            break;
                        }
                        return scope;

                    case 2:
                        {
                            root = this.adaptor.Nil();
                            // The COUNT token becomes root before the opening token is matched, so
                            // the star or the argument added later sits directly under it.
                            countToken = (IToken) this.Match(this.input, 0x1a, Follow._COUNT_in_aggregate2765);
                            if (this.state.failed)
                            {
                                return scope;
                            }
                            if (this.state.backtracking == 0)
                            {
                                countTree = this.adaptor.Create(countToken);
                                root = this.adaptor.BecomeRoot(countTree, root);
                            }
                            this.Match(this.input, 0x55, Follow._OPEN_in_aggregate2768);
                            if (this.state.failed)
                            {
                                return scope;
                            }
                            // Type 0x69, matched as STAR, picks the star form. Every type in the
                            // list below, which includes the DISTINCT (0x1d) and ALL (5) types and
                            // the types that start an operand, picks the expression form. Any
                            // other token is a syntax error.
                            int argumentAlternative = 2;
                            try
                            {
                                int argumentLookahead = this.input.LA(1);
                                if (argumentLookahead == 0x69)
                                {
                                    argumentAlternative = 1;
                                }
                                else
                                {
                                    switch (argumentLookahead)
                                    {
                                        case 5:
                                        case 11:
                                        case 14:
                                        case 16:
                                        case 0x15:
                                        case 0x1a:
                                        case 0x1d:
                                        case 0x27:
                                        case 0x31:
                                        case 0x45:
                                        case 0x47:
                                        case 0x48:
                                        case 0x4f:
                                        case 0x51:
                                        case 0x52:
                                        case 0x55:
                                        case 90:
                                        case 0x5b:
                                        case 0x5e:
                                        case 0x6a:
                                        case 0x6f:
                                            argumentAlternative = 2;
                                            break;

                                        default:
                                            if (this.state.backtracking > 0)
                                            {
                                                this.state.failed = true;
                                                return scope;
                                            }
                                            throw new NoViableAltException("", 0x4b, 0, this.input);
                                    }
                                }
                            }
                            finally
                            {
                            }
                            switch (argumentAlternative)
                            {
                                case 1:
                                    // The star token is kept as a leaf child, and no argument
                                    // expression follows it: 'COUNT(*)' becomes (COUNT STAR).
                                    starToken = (IToken) this.Match(this.input, 0x69, Follow._STAR_in_aggregate2773);
                                    if (this.state.failed)
                                    {
                                        return scope;
                                    }
                                    if (this.state.backtracking == 0)
                                    {
                                        starTree = this.adaptor.Create(starToken);
                                        this.adaptor.AddChild(root, starTree);
                                    }
                                    break;

                                case 2:
                                {
                                    // A value of 3 means neither DISTINCT nor ALL comes next. The
                                    // switch below then does nothing, and the argument follows
                                    // directly.
                                    int quantifierAlternative = 3;
                                    try
                                    {
                                        int quantifierLookahead = this.input.LA(1);
                                        if (quantifierLookahead == 0x1d)
                                        {
                                            quantifierAlternative = 1;
                                        }
                                        else if (quantifierLookahead == 5)
                                        {
                                            quantifierAlternative = 2;
                                        }
                                    }
                                    finally
                                    {
                                    }
                                    switch (quantifierAlternative)
                                    {
                                        case 1:
                                            // DISTINCT becomes a child placed before the argument,
                                            // just as it does for the other four functions, giving
                                            // (COUNT DISTINCT x).
                                            countDistinctToken = (IToken) this.Match(this.input, 0x1d, Follow._DISTINCT_in_aggregate2779);
                                            if (this.state.failed)
                                            {
                                                return scope;
                                            }
                                            if (this.state.backtracking == 0)
                                            {
                                                countDistinctTree = this.adaptor.Create(countDistinctToken);
                                                this.adaptor.AddChild(root, countDistinctTree);
                                            }
                                            break;

                                        case 2:
                                            // ALL is consumed but never turned into a node, so it
                                            // leaves no trace in the tree.
                                            this.Match(this.input, 5, Follow._ALL_in_aggregate2783);
                                            if (this.state.failed)
                                            {
                                                return scope;
                                            }
                                            break;
                                    }
                                    this.PushFollow(Follow._additiveExpression_in_aggregate2789);
                                    countedExpression = this.additiveExpression();
                                    this.PopFollow();
                                    if (this.state.failed)
                                    {
                                        return scope;
                                    }
                                    if (this.state.backtracking == 0)
                                    {
                                        this.adaptor.AddChild(root, countedExpression.Tree);
                                    }
                                    break;
                                }
                            }
                            // Both COUNT forms share this closing-token match. A mismatch while
                            // backtracking returns without Stop or Tree being set.
                            this.Match(this.input, 0x13, Follow._CLOSE_in_aggregate2793);
                            if (!this.state.failed)
                            {
                                break;
                            }
                            return scope;
                        }
                }
                // This is reached by every branch that completed. Post-processing returns the
                // function-rooted tree, since BecomeRoot has already replaced the nil root.
                scope.Stop = this.input.LT(-1);
                if (this.state.backtracking == 0)
                {
                    scope.Tree = this.adaptor.RulePostProcessing(root);
                    this.adaptor.SetTokenBoundaries(scope.Tree, scope.Start, scope.Stop);
                }
            }
            catch (RecognitionException exception)
            {
                throw new SWQLSyntaxException(this.GetErrorMessage(exception, tokenNames), exception.Line, exception.CharPositionInLine, exception);
            }
            return scope;
        }
    }
}
