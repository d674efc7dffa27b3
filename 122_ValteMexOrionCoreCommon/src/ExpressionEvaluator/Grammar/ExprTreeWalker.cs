using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using ValteMex.Orion.Core.Common.ExpressionEvaluator.Functions;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator.Grammar
{
    [GeneratedCode("ANTLR", "3.5.1")]
    [CLSCompliant(false)]
    public class ExprTreeWalker : TreeParser
    {
        public const int EOF = -1;
        public const int T__9 = 9;
        public const int T__10 = 10;
        public const int T__11 = 11;
        public const int T__12 = 12;
        public const int T__13 = 13;
        public const int T__14 = 14;
        public const int T__15 = 15;
        public const int T__16 = 16;
        public const int T__17 = 17;
        public const int T__18 = 18;
        public const int DOUBLE = 4;
        public const int ID = 5;
        public const int INT = 6;
        public const int UNARY_MIN = 7;
        public const int WS = 8;

        internal static readonly string[] tokenNames = new string[] {
		"<invalid>", 
		"<EOR>", 
		"<DOWN>", 
		"<UP>", 
		"DOUBLE", 
		"ID", 
		"INT", 
		"UNARY_MIN", 
		"WS", 
		"'$'", 
		"'('", 
		"')'", 
		"'*'", 
		"'+'", 
		"','", 
		"'-'", 
		"'/'", 
		"'{'", 
		"'}'"
    };

        public ExprTreeWalker(ITreeNodeStream input)
            : this(input, new RecognizerSharedState())
        {
        }

        public ExprTreeWalker(ITreeNodeStream input, RecognizerSharedState state)
            : base(input, state)
        {
        }

        public override string[] TokenNames { get { return ExprTreeWalker.tokenNames; } }
        public override string GrammarFileName { get { return @"D:\source\zd-all\Main\Orion\Core\Src\Lib\ValteMex.Orion.Core.Common\ExpressionEvaluator\Grammar\ExprTreeWalker.g"; } }

        [GrammarRule("start")]
        public Expression start(ParameterExpression dictParameter)
        {
            Expression value = default(Expression);

            try
            {
                Expression expression1 = default(Expression);
                this.PushFollow(ExprTreeWalker.Follow._expression_in_start55);
                expression1 = this.expression(dictParameter);

                this.PopFollow();

                this.Match(this.input, global::Antlr.Runtime.TokenTypes.EndOfFile, ExprTreeWalker.Follow._EOF_in_start58);
                value = expression1;
            }
            catch (RecognitionException re)
            {
                this.ReportError(re);
                this.Recover(this.input, re);
            }
            finally
            {
            }
            return value;
        }

        [GrammarRule("expression")]
        private Expression expression(ParameterExpression dictParameter)
        {
            Expression value = default(Expression);
            CommonTree ID1 = default(CommonTree);
            CommonTree ID2 = default(CommonTree);
            CommonTree DOUBLE3 = default(CommonTree);
            CommonTree INT2 = default(CommonTree);
            Expression expression3 = default(Expression);
            Expression expression4 = default(Expression);
            Expression expression5 = default(Expression);
            Expression expression6 = default(Expression);
            Expression expression7 = default(Expression);

            try
            {
                int alt2 = 9;
                int LA2_0 = this.input.LA(1);

                if ((LA2_0 == T__13))
                {
                    alt2 = 1;
                }
                else if ((LA2_0 == T__15))
                {
                    alt2 = 2;
                }
                else if ((LA2_0 == T__12))
                {
                    alt2 = 3;
                }
                else if ((LA2_0 == T__16))
                {
                    alt2 = 4;
                }
                else if ((LA2_0 == UNARY_MIN))
                {
                    alt2 = 5;
                }
                else if ((LA2_0 == 9))
                {
                    alt2 = 6;
                }
                else if ((LA2_0 == INT))
                {
                    alt2 = 7;
                }
                else if ((LA2_0 == DOUBLE))
                {
                    alt2 = 8;
                }
                else if ((LA2_0 == ID))
                {
                    alt2 = 9;
                }
                else
                {
                    NoViableAltException nvae_d2s0 =
                        new NoViableAltException("", 2, 0, this.input);

                    throw nvae_d2s0;
                }
                CommonTree _ = default(CommonTree);
                switch (alt2)
                {
                    case 1:
                        {
                            _ = (CommonTree)this.Match(this.input, T__13, ExprTreeWalker.Follow._13_in_expression82);

                            this.Match(this.input, TokenTypes.Down, null);

                            this.PushFollow(ExprTreeWalker.Follow._expression_in_expression86);

                            expression3 = this.expression(dictParameter);

                            this.PopFollow();

                            this.PushFollow(ExprTreeWalker.Follow._expression_in_expression92);

                            expression4 = this.expression(dictParameter);

                            this.PopFollow();

                            this.Match(this.input, TokenTypes.Up, null);

                            var x = expression3;
                            value = Expression.Add(x, expression4);

                        }
                        break;
                    case 2:
                        {
                            _ = (CommonTree)this.Match(this.input, T__15, ExprTreeWalker.Follow._15_in_expression107);

                            this.Match(this.input, TokenTypes.Down, null);

                            this.PushFollow(ExprTreeWalker.Follow._expression_in_expression111);

                            expression5 = this.expression(dictParameter);

                            this.PopFollow();

                            this.PushFollow(ExprTreeWalker.Follow._expression_in_expression117);

                            expression6 = this.expression(dictParameter);

                            this.PopFollow();

                            this.Match(this.input, TokenTypes.Up, null);

                            var x = expression5;
                            value = Expression.Subtract(x, expression6);

                        }
                        break;
                    case 3:
                        {
                            _ = (CommonTree)this.Match(this.input, T__12, ExprTreeWalker.Follow._12_in_expression132);

                            this.Match(this.input, TokenTypes.Down, null);

                            this.PushFollow(ExprTreeWalker.Follow._expression_in_expression136);

                            expression7 = this.expression(dictParameter);

                            this.PopFollow();

                            this.PushFollow(ExprTreeWalker.Follow._expression_in_expression142);

                            var y = this.expression(dictParameter);

                            this.PopFollow();

                            this.Match(this.input, TokenTypes.Up, null);

                            value = Expression.Multiply(expression7, y);

                        }
                        break;
                    case 4:
                        {
                            _ = (CommonTree)this.Match(this.input, T__16, ExprTreeWalker.Follow._16_in_expression157);

                            this.Match(this.input, TokenTypes.Down, null);

                            this.PushFollow(ExprTreeWalker.Follow._expression_in_expression161);

                            var x = this.expression(dictParameter);

                            this.PopFollow();

                            this.PushFollow(ExprTreeWalker.Follow._expression_in_expression167);

                            var y = this.expression(dictParameter);

                            this.PopFollow();

                            this.Match(this.input, TokenTypes.Up, null);

                            value = Expression.Divide(x, y);

                        }
                        break;
                    case 5:
                        {
                            this.Match(this.input, UNARY_MIN, ExprTreeWalker.Follow._UNARY_MIN_in_expression180);

                            this.Match(this.input, TokenTypes.Down, null);

                            this.PushFollow(ExprTreeWalker.Follow._expression_in_expression184);

                            var x = this.expression(dictParameter);

                            this.PopFollow();

                            this.Match(this.input, TokenTypes.Up, null);

                            value = Expression.Negate(x);

                        }
                        break;
                    case 6:
                        {
                            _ = (CommonTree)this.Match(this.input, 9, ExprTreeWalker.Follow._9_in_expression199);

                            this.Match(this.input, TokenTypes.Down, null);

                            this.Match(this.input, T__17, ExprTreeWalker.Follow._17_in_expression201);

                            ID1 = (CommonTree)this.Match(this.input, ID, ExprTreeWalker.Follow._ID_in_expression205);

                            this.Match(this.input, T__18, ExprTreeWalker.Follow._18_in_expression207);

                            this.Match(this.input, TokenTypes.Up, null);

                            if (dictParameter != null)
                            {
                                value = ExpressionHelper.GetDynamicVariableExpression(ID1?.Text, dictParameter, this.VariableConvertor);
                            }
                            else
                            {
                                value = ExpressionHelper.GetVariableExpression(ID1?.Text, this.VariableConvertor);
                            }


                        }
                        break;
                    case 7:
                        {
                            INT2 = (CommonTree)this.Match(this.input, INT, ExprTreeWalker.Follow._INT_in_expression217);

                            value = Expression.Constant(double.Parse(INT2?.Text, CultureInfo.InvariantCulture));

                        }
                        break;
                    case 8:
                        {
                            DOUBLE3 = (CommonTree)this.Match(this.input, DOUBLE, ExprTreeWalker.Follow._DOUBLE_in_expression226);

                            value = Expression.Constant(double.Parse(DOUBLE3?.Text, CultureInfo.InvariantCulture));

                        }
                        break;
                    case 9:
                        {
                            ID2 = (CommonTree)this.Match(this.input, ID, ExprTreeWalker.Follow._ID_in_expression238);

                            var parameters = new List<Expression>();

                            if (this.input.LA(1) == TokenTypes.Down)
                            {
                                this.Match(this.input, TokenTypes.Down, null);
                                try
                                {
                                    while (true)
                                    {
                                        int alt1 = 2;
                                        int LA1_0 = this.input.LA(1);

                                        if (((LA1_0 >= 4) && (LA1_0 <= 7)) || (LA1_0 == 9) || ((LA1_0 >= T__12) && (LA1_0 <= T__13)) || ((LA1_0 >= T__15) && (LA1_0 <= T__16)))
                                        {
                                            alt1 = 1;
                                        }


                                        if (alt1 != 1)
                                        {
                                            break;
                                        }

                                        this.PushFollow(ExprTreeWalker.Follow._expression_in_expression254);

                                        var parameter = this.expression(dictParameter);

                                        this.PopFollow();

                                        parameters.Add(parameter);
                                    }
                                }
                                finally
                                {
                                }

                                this.Match(this.input, TokenTypes.Up, null);
                            }

                            value = ExpressionHelper.GetFunctionExpression(ID2?.Text, parameters, this.Functions);

                        }
                        break;

                }
            }
            catch (RecognitionException re)
            {
                this.ReportError(re);
                this.Recover(this.input, re);
            }
            finally
            {
            }
            return value;
        }

        public Func<string, Variable> VariableConvertor { get; set; }
        public IFunctionsDefinition Functions { get; set; }

        public override void ReportError(RecognitionException e)
        {
        }

        private static class Follow
        {
            public static readonly BitSet _expression_in_start55 = new BitSet(new ulong[] { 0x0000000000000000UL });
            public static readonly BitSet _EOF_in_start58 = new BitSet(new ulong[] { 0x0000000000000002UL });
            public static readonly BitSet _13_in_expression82 = new BitSet(new ulong[] { 0x0000000000000004UL });
            public static readonly BitSet _expression_in_expression86 = new BitSet(new ulong[] { 0x000000000001B2F0UL });
            public static readonly BitSet _expression_in_expression92 = new BitSet(new ulong[] { 0x0000000000000008UL });
            public static readonly BitSet _15_in_expression107 = new BitSet(new ulong[] { 0x0000000000000004UL });
            public static readonly BitSet _expression_in_expression111 = new BitSet(new ulong[] { 0x000000000001B2F0UL });
            public static readonly BitSet _expression_in_expression117 = new BitSet(new ulong[] { 0x0000000000000008UL });
            public static readonly BitSet _12_in_expression132 = new BitSet(new ulong[] { 0x0000000000000004UL });
            public static readonly BitSet _expression_in_expression136 = new BitSet(new ulong[] { 0x000000000001B2F0UL });
            public static readonly BitSet _expression_in_expression142 = new BitSet(new ulong[] { 0x0000000000000008UL });
            public static readonly BitSet _16_in_expression157 = new BitSet(new ulong[] { 0x0000000000000004UL });
            public static readonly BitSet _expression_in_expression161 = new BitSet(new ulong[] { 0x000000000001B2F0UL });
            public static readonly BitSet _expression_in_expression167 = new BitSet(new ulong[] { 0x0000000000000008UL });
            public static readonly BitSet _UNARY_MIN_in_expression180 = new BitSet(new ulong[] { 0x0000000000000004UL });
            public static readonly BitSet _expression_in_expression184 = new BitSet(new ulong[] { 0x0000000000000008UL });
            public static readonly BitSet _9_in_expression199 = new BitSet(new ulong[] { 0x0000000000000004UL });
            public static readonly BitSet _17_in_expression201 = new BitSet(new ulong[] { 0x0000000000000020UL });
            public static readonly BitSet _ID_in_expression205 = new BitSet(new ulong[] { 0x0000000000040000UL });
            public static readonly BitSet _18_in_expression207 = new BitSet(new ulong[] { 0x0000000000000008UL });
            public static readonly BitSet _INT_in_expression217 = new BitSet(new ulong[] { 0x0000000000000002UL });
            public static readonly BitSet _DOUBLE_in_expression226 = new BitSet(new ulong[] { 0x0000000000000002UL });
            public static readonly BitSet _ID_in_expression238 = new BitSet(new ulong[] { 0x0000000000000004UL });
            public static readonly BitSet _expression_in_expression254 = new BitSet(new ulong[] { 0x000000000001B2F8UL });
        }
    }
}
