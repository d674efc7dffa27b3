/*
 * Defines the token sets that SWQLParser can hand to the Antlr.Runtime error-recovery methods.
 * Each field is a BitSet of the token types allowed right after one element of one rule, so that
 * on a missing or unexpected token the runtime knows where it may resume. The fields sit in a
 * private static nested class, so their initializers run once and every parser instance and thread
 * reads the same objects. No set is computed from another; related sets repeat or extend each
 * other's bits, so one grammar change usually means several matching sets must change together.
 */
namespace ValteMex.Data.SWQL.Parser
{
  internal partial class SWQLParser : global::Antlr.Runtime.Parser
  {
    /// <summary>
    /// A static class can hold no instance state, so Follow only groups the sets. C# runs these
    /// static initializers once, before the first field is read, and all parsers then share the
    /// same BitSet objects. Because of that sharing, code should only read them and never change
    /// their contents in place.
    /// </summary>
    private static class Follow
    {
      /// <summary>
      /// The BitSet(ulong[]) constructor puts bit j of word i at token type 64 × i + j. A lone word
      /// of 0 therefore makes an empty set. The EOF token matched next has type -1 in the runtime,
      /// a value that no bit can hold, so there is nothing to list after selectStatement here.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _selectStatement_in_statement676 = new global::Antlr.Runtime.BitSet( new ulong[]{0l});
      /// <summary>
      /// The value 2 sets only bit 1, which is token type 1, reserved by the runtime as
      /// TokenTypes.EndOfRule. A set holding that bit says the rule may end at this point, so
      /// during recovery the runtime also merges in the sets its callers pushed. A set without that
      /// bit, such as the bit-19 set further down, says another token must come first.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _EOF_in_statement678 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _queryRule_in_selectStatement692 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// This set is the set after ALL plus bit 5 of word 0 (value 32), so right after UNION the
      /// token expected after ALL may also appear directly. Word 1's 2097152 is bit 21, token type
      /// 85. That bit recurs in the sets just before the OPEN fields of union, fromRange,
      /// identPrimary and aggregate.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _UNION_in_union704 = new global::Antlr.Runtime.BitSet( new ulong[]{32l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _ALL_in_union708 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2097152l});
      /// <summary>
      /// The one member is bit 37 of word 1 (137438953472), token type 101. The same lone bit
      /// follows OPEN in fromJoin, fromSubQuery and quantifiedExpression, each of which is followed
      /// by a nested query element, so these four sets move together if what begins a query
      /// changes.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_union712 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 137438953472l});
      /// <summary>
      /// Bit 19 alone (524288) is the set placed before the CLOSE fields of this rule and of
      /// fromJoin, fromRange, fromSubQuery, groupingSet, quantifiedExpression, primaryExpression,
      /// identPrimary, aggregate and compoundExpr. Where a COMMA may also come first, it appears as
      /// 4718592, which is bits 19 and 22.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _queryRule_in_union715 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_union717 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The queryRule sets narrow step by step, and each keeps bit 1 because every later clause is
      /// optional. This set equals the whereClause set below plus bit 53 of word 1
      /// (9007199254740992), which is the same lone bit that follows qualifiedName in withClause
      /// just before its WHERE field.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _selectFrom_in_queryRule732 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 3486912020081541120l});
      public static readonly global::Antlr.Runtime.BitSet _whereClause_in_queryRule736 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 3477904820826800128l});
      /// <summary>
      /// The groupByClause and union sets are identical. Each equals the whereClause set minus bit
      /// 60 of word 1 (3477904820826800128 − 2324983316219953152 = 1152921504606846976).
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _groupByClause_in_queryRule741 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 2324983316219953152l});
      public static readonly global::Antlr.Runtime.BitSet _union_in_queryRule745 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 2324983316219953152l});
      /// <summary>
      /// The orderByClause and withClause sets are identical: bit 1, plus bits 33 and 54 of word 1
      /// (8589934592 + 18014398509481984). Compared with the union set, they drop bits 50 and 61 of
      /// word 1 (2305843009213693952 + 1125899906842624).
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _orderByClause_in_queryRule751 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 18014407099416576l});
      public static readonly global::Antlr.Runtime.BitSet _withClause_in_queryRule755 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 18014407099416576l});
      public static readonly global::Antlr.Runtime.BitSet _returnClause_in_queryRule761 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// Bit 41 of word 0 alone (2199023255552), with no bit 1, means the fromClause is required
      /// after selectClause. The same bit appears in the exprList set after its first expression,
      /// where FROM fields come next.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _selectClause_in_selectFrom811 = new global::Antlr.Runtime.BitSet( new ulong[]{2199023255552l});
      public static readonly global::Antlr.Runtime.BitSet _fromClause_in_selectFrom815 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The SELECT set differs from the DISTINCT set only by bit 29 of word 0: 563500315396096 −
      /// 563499778525184 = 536870912. Matching DISTINCT therefore removes exactly that one choice.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _SELECT_in_selectClause849 = new global::Antlr.Runtime.BitSet( new ulong[]{563500315396096l, 180321184549280l});
      public static readonly global::Antlr.Runtime.BitSet _DISTINCT_in_selectClause859 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 180321184549280l});
      /// <summary>
      /// This is the DISTINCT set without bit 45 of word 1 (180321184549280 − 145136812460448 =
      /// 35184372088832). The result is the wide expression-start set used after WHERE, HAVING, ON,
      /// OR, AND and NOT. Word 0 holds bits 11, 14, 16, 21, 26, 39 and 49. Word 1 holds thirteen
      /// bits, for twenty token types in all.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _topClause_in_selectClause864 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _selectedPropertiesList_in_selectClause870 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// Two bits of word 1, 18 and 26 (262144 + 67108864 = 67371008), are token types 82 and 90.
      /// The same pair follows ROWS and TO in rowWindowClause, each time just before a paramOrInt
      /// field.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _TOP_in_topClause884 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 67371008l});
      /// <summary>
      /// Either the rule ends, or token type 126 (bit 62 of word 1) follows; the next field is the
      /// one named _126.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _paramOrInt_in_topClause887 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 4611686018427387904l});
      public static readonly global::Antlr.Runtime.BitSet _126_in_topClause889 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// After FROM the set offers bit 49 of word 0, the lone bit found after AS, DOT, COLON and
      /// COMMA in fromClause. It also offers bit 21 of word 1, the bit found before OPEN fields,
      /// which together cover a named source or a parenthesized one.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _FROM_in_fromClause914 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l, 2097152l});
      /// <summary>
      /// Bits 1, 22, 42, 55 and 62 of word 0, plus bits 0 and 34 of word 1 (types 64 and 98). Bit
      /// 62 (4611686018427387904) is the whole set after OUTER, FULL and INNER in joinType, so
      /// another join may follow a source. Bit 1 lets fromClause end.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _fromRange_in_fromClause927 = new global::Antlr.Runtime.BitSet( new ulong[]{4647719213497057282l, 17179869185l});
      public static readonly global::Antlr.Runtime.BitSet _fromJoin_in_fromClause931 = new global::Antlr.Runtime.BitSet( new ulong[]{4647719213497057282l, 17179869185l});
      /// <summary>
      /// After a COMMA in the from list only bit 49 is listed. A parenthesized source, the other
      /// choice after FROM, has no place after a comma in these sets.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_fromClause937 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _fromRange_in_fromClause940 = new global::Antlr.Runtime.BitSet( new ulong[]{4647719213497057282l, 17179869185l});
      /// <summary>
      /// This equals the fromRange set minus bit 22 (4647719213497057282 − 4647719213492862978 =
      /// 4194304). Bit 22 is the one that follows list items where a COMMA may come next, so after
      /// a subquery source the sets offer joins or the end, but no comma.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _fromSubQuery_in_fromClause950 = new global::Antlr.Runtime.BitSet( new ulong[]{4647719213492862978l, 17179869185l});
      public static readonly global::Antlr.Runtime.BitSet _fromJoin_in_fromClause954 = new global::Antlr.Runtime.BitSet( new ulong[]{4647719213492862978l, 17179869185l});
      /// <summary>
      /// joinType's follow set repeats the set after FROM, so a joined source may be either named
      /// or parenthesized.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _joinType_in_fromJoin982 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l, 2097152l});
      /// <summary>
      /// Bit 20 of word 1 alone (1048576, type 84), without bit 1, requires the next element, which
      /// is the onFragment. The same lone bit sits after asAlias in fromJoin and after IDENT in
      /// withClause, each time just before an ON element.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _fromRange_in_fromJoin987 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 1048576l});
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_fromJoin992 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 137438953472l});
      public static readonly global::Antlr.Runtime.BitSet _selectStatement_in_fromJoin995 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      /// <summary>
      /// Bits 8 and 49 with no bit 1 mean an alias must follow a joined subquery. Contrast CLOSE in
      /// fromSubQuery, whose set 562949953421570 adds bit 1 and so makes the alias optional there.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_fromJoin997 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421568l});
      public static readonly global::Antlr.Runtime.BitSet _asAlias_in_fromJoin1000 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 1048576l});
      public static readonly global::Antlr.Runtime.BitSet _onFragment_in_fromJoin1005 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The LEFT and RIGHT sets are identical: the OUTER set {bit 62} plus bit 25 of word 1
      /// (33554432). Matching OUTER leaves only bit 62, and FULL and INNER go straight to that
      /// single bit.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _LEFT_in_joinType1017 = new global::Antlr.Runtime.BitSet( new ulong[]{4611686018427387904l, 33554432l});
      public static readonly global::Antlr.Runtime.BitSet _OUTER_in_joinType1019 = new global::Antlr.Runtime.BitSet( new ulong[]{4611686018427387904l});
      public static readonly global::Antlr.Runtime.BitSet _JOIN_in_joinType1022 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _RIGHT_in_joinType1036 = new global::Antlr.Runtime.BitSet( new ulong[]{4611686018427387904l, 33554432l});
      public static readonly global::Antlr.Runtime.BitSet _OUTER_in_joinType1038 = new global::Antlr.Runtime.BitSet( new ulong[]{4611686018427387904l});
      public static readonly global::Antlr.Runtime.BitSet _JOIN_in_joinType1041 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _FULL_in_joinType1055 = new global::Antlr.Runtime.BitSet( new ulong[]{4611686018427387904l});
      public static readonly global::Antlr.Runtime.BitSet _JOIN_in_joinType1057 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _INNER_in_joinType1071 = new global::Antlr.Runtime.BitSet( new ulong[]{4611686018427387904l});
      public static readonly global::Antlr.Runtime.BitSet _JOIN_in_joinType1073 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// A joinType consisting of the JOIN field alone ends with bit 1 only, like the last JOIN of
      /// each other branch.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _JOIN_in_joinType1087 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The wide expression-start set, with both words identical to those after WHERE and HAVING,
      /// because ON is followed by the same logicalExpression.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _ON_in_onFragment1108 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _logicalExpression_in_onFragment1111 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// Bits 1, 8 and 49 of word 0, plus bit 21 of word 1. Bit 1 lets the range end on its name.
      /// Bit 8, also in the set after an aliased expression, and bit 49 allow an alias. Bit 21
      /// allows a parenthesized parameter list.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _qualifiedName_in_fromRange1124 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421570l, 2097152l});
      /// <summary>
      /// Bits 19 and 49 (524288 + 562949953421312): besides the start of a named parameter (bit
      /// 49), this set also lists bit 19, the bit placed before CLOSE, so a CLOSE right after OPEN
      /// is treated as expected.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_fromRange1127 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953945600l});
      public static readonly global::Antlr.Runtime.BitSet _namedParamList_in_fromRange1131 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      /// <summary>
      /// After the parameter list closes, the set is the one after the qualified name minus bit 21
      /// of word 1: an alias or the end, but no second list.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_fromRange1134 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421570l});
      public static readonly global::Antlr.Runtime.BitSet _asAlias_in_fromRange1138 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _asAlias_in_fromRange1164 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_fromSubQuery1192 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 137438953472l});
      public static readonly global::Antlr.Runtime.BitSet _subQuery_in_fromSubQuery1197 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      /// <summary>
      /// Bit 1 is present, so unlike the joined subquery's CLOSE, the asAlias after a from-subquery
      /// may be left out.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_fromSubQuery1199 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421570l});
      public static readonly global::Antlr.Runtime.BitSet _asAlias_in_fromSubQuery1204 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// AS is followed only by bit 49, the same lone bit that follows DOT, COLON and other places
      /// where an identifier is required.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _AS_in_asAlias1218 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _alias_in_asAlias1223 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _identifier_in_alias1234 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// A single bit, 58 of word 1 (288230376151711744), and the next field is the one named _122.
      /// The same pair of fields and sets opens orderByClause.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _124_in_groupByClause1256 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 288230376151711744l});
      public static readonly global::Antlr.Runtime.BitSet _122_in_groupByClause1258 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      /// <summary>
      /// Bit 48 of word 0 plus bit 1 (281474976710658 = 2^48 + 2), so an optional havingClause may
      /// follow the grouping sets.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _groupingSets_in_groupByClause1260 = new global::Antlr.Runtime.BitSet( new ulong[]{281474976710658l});
      public static readonly global::Antlr.Runtime.BitSet _havingClause_in_groupByClause1262 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _groupingExpressions_in_groupingSets1285 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// In this second groupingSets branch, the first IDENT must be followed by bit 49 and the
      /// second IDENT by bit 21 of word 1. No bit 1 appears until the final CLOSE, so the whole
      /// sequence through CLOSE is required.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_groupingSets1327 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_groupingSets1329 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_groupingSets1331 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2097152l});
      /// <summary>
      /// Bits 19 and 22 (4718592): after each groupingSet the sets allow a COMMA to continue or the
      /// CLOSE to finish. Each COMMA returns to bit 21 of word 1, the start of another groupingSet.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _groupingSet_in_groupingSets1333 = new global::Antlr.Runtime.BitSet( new ulong[]{4718592l});
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_groupingSets1337 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _groupingSet_in_groupingSets1339 = new global::Antlr.Runtime.BitSet( new ulong[]{4718592l});
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_groupingSets1344 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The wide expression-start set plus bit 19 (563499779049472 − 563499778525184 = 524288), so
      /// a CLOSE may directly follow OPEN and give an empty grouping set.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_groupingSet1360 = new global::Antlr.Runtime.BitSet( new ulong[]{563499779049472l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _groupingExpressions_in_groupingSet1362 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_groupingSet1365 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The value 4194306 is bits 1 and 22. After each expression the list may end or take a
      /// COMMA, and the COMMA set is the wide start set again. The same pair of sets drives
      /// selectedPropertiesList, vectorExpr, namedParamList and identList.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _expression_in_groupingExpressions1385 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_groupingExpressions1389 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _expression_in_groupingExpressions1392 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      public static readonly global::Antlr.Runtime.BitSet _125_in_orderByClause1418 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 288230376151711744l});
      public static readonly global::Antlr.Runtime.BitSet _122_in_orderByClause1420 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      /// <summary>
      /// Besides bits 1 and 22 for ending or another COMMA, bit 54 of word 1 lets the
      /// rowWindowClause follow the last order element.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _orderElement_in_orderByClause1422 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l, 18014398509481984l});
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_orderByClause1426 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _orderElement_in_orderByClause1428 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l, 18014398509481984l});
      public static readonly global::Antlr.Runtime.BitSet _rowWindowClause_in_orderByClause1433 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// Bits 1, 9 and 27 of word 0, plus bits 57 and 59 of word 1 (576460752303423488 +
      /// 144115188075855872). That is four token types beside end-of-rule, as many as the four
      /// single-token fields of ascendingOrDescending.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _expression_in_orderElement1457 = new global::Antlr.Runtime.BitSet( new ulong[]{134218242l, 720575940379279360l});
      public static readonly global::Antlr.Runtime.BitSet _ascendingOrDescending_in_orderElement1459 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _ASCENDING_in_ascendingOrDescending1473 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _121_in_ascendingOrDescending1477 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _DESCENDING_in_ascendingOrDescending1490 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _123_in_ascendingOrDescending1494 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// rowWindowClause has two runs of fields. This first run ends with a second WITH and an
      /// IDENT. Its first paramOrInt is followed by bit 44 of word 1 (17592186044416), the lone bit
      /// before each TO field. Its second paramOrInt is followed by bit 54 of word 1, leading to
      /// the WITH field.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _WITH_in_rowWindowClause1530 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 34359738368l});
      public static readonly global::Antlr.Runtime.BitSet _ROWS_in_rowWindowClause1532 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 67371008l});
      public static readonly global::Antlr.Runtime.BitSet _paramOrInt_in_rowWindowClause1534 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 17592186044416l});
      public static readonly global::Antlr.Runtime.BitSet _TO_in_rowWindowClause1536 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 67371008l});
      public static readonly global::Antlr.Runtime.BitSet _paramOrInt_in_rowWindowClause1538 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 18014398509481984l});
      public static readonly global::Antlr.Runtime.BitSet _WITH_in_rowWindowClause1540 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_rowWindowClause1542 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The second run repeats the first up to the second paramOrInt, whose set is only
      /// end-of-rule, so the clause stops there without the trailing WITH and IDENT.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _WITH_in_rowWindowClause1566 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 34359738368l});
      public static readonly global::Antlr.Runtime.BitSet _ROWS_in_rowWindowClause1568 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 67371008l});
      public static readonly global::Antlr.Runtime.BitSet _paramOrInt_in_rowWindowClause1570 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 17592186044416l});
      public static readonly global::Antlr.Runtime.BitSet _TO_in_rowWindowClause1572 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 67371008l});
      public static readonly global::Antlr.Runtime.BitSet _paramOrInt_in_rowWindowClause1574 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// HAVING and WHERE share the wide expression-start set. Unlike the narrow set after
      /// operators, it includes bit 11 of word 1 (2048), the lone bit after the second IS in
      /// isNullOperator.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _HAVING_in_havingClause1596 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _logicalExpression_in_havingClause1599 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _WHERE_in_whereClause1621 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _logicalExpression_in_whereClause1624 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _aliasedExpression_in_selectedPropertiesList1635 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_selectedPropertiesList1639 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _aliasedExpression_in_selectedPropertiesList1642 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      /// <summary>
      /// The value 258 is bits 1 and 8: the expression may end the item, or the bit-8 token may
      /// follow, leading to the AS field.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _expression_in_aliasedExpression1657 = new global::Antlr.Runtime.BitSet( new ulong[]{258l});
      public static readonly global::Antlr.Runtime.BitSet _AS_in_aliasedExpression1661 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _identifier_in_aliasedExpression1664 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// RETURN needs bit 56 of word 1 alone (72057594037927936). XML is then followed by bit 10 of
      /// word 0 (1024) or bit 32 of word 1 (4294967296), and the _set_ field after them ends the
      /// rule.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _RETURN_in_returnClause1679 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 72057594037927936l});
      public static readonly global::Antlr.Runtime.BitSet _XML_in_returnClause1681 = new global::Antlr.Runtime.BitSet( new ulong[]{1024l, 4294967296l});
      public static readonly global::Antlr.Runtime.BitSet _set_in_returnClause1683 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// A NUM_INT granularity may be followed by bit 49, which leads to the optional IDENT, or the
      /// rule may end. IDENT and QUOTED_STRING end it outright.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _NUM_INT_in_granularityParameter1700 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421314l});
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_granularityParameter1704 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _QUOTED_STRING_in_granularityParameter1711 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The three withClause runs start alike with WITH. This first run needs bit 2 of word 1
      /// (value 4) and then bit 18 of word 1 (262144) before NUM_INT, with nothing optional between
      /// them.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _WITH_in_withClause1722 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 4l});
      public static readonly global::Antlr.Runtime.BitSet _LIMITATION_in_withClause1724 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 262144l});
      public static readonly global::Antlr.Runtime.BitSet _NUM_INT_in_withClause1726 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _WITH_in_withClause1731 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      /// <summary>
      /// Bit 1 plus bits 18 and 30 of word 1 (262144 + 1073741824), so the granularityParameter
      /// after IDENT is optional. Bit 18 is the same bit that precedes NUM_INT in the LIMITATION
      /// run.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_withClause1733 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 1074003968l});
      public static readonly global::Antlr.Runtime.BitSet _granularityParameter_in_withClause1735 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// This third run (WITH, IDENT, ON, qualified name, WHERE, condition) has every set without
      /// bit 1 until the final logicalExpression, so none of its elements may be skipped. The
      /// synpred3_SWQL fields repeat these six sets one for one.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _WITH_in_withClause1761 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_withClause1763 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 1048576l});
      public static readonly global::Antlr.Runtime.BitSet _ON_in_withClause1765 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _qualifiedName_in_withClause1767 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 9007199254740992l});
      public static readonly global::Antlr.Runtime.BitSet _WHERE_in_withClause1769 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _logicalExpression_in_withClause1771 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// logicalExpression, expression and logicalOrExpression pass through to the next rule. Their
      /// sets hold only end-of-rule, because the caller's pushed sets decide what comes after.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _expression_in_logicalExpression1826 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _logicalOrExpression_in_expression1839 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// Bit 1 plus bit 23 of word 1 (8388608): after each operand the chain may end or continue
      /// with OR. The OR set is the wide start set, which brings the parse back to another
      /// logicalAndExpression.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _logicalAndExpression_in_logicalOrExpression1852 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 8388608l});
      public static readonly global::Antlr.Runtime.BitSet _OR_in_logicalOrExpression1856 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _logicalAndExpression_in_logicalOrExpression1859 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 8388608l});
      /// <summary>
      /// Bits 1 and 6 (64 + 2). Bit 6 alone is also the whole set just before the AND field of
      /// relationalExpression's BETWEEN branch.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _negatedExpression_in_logicalAndExpression1875 = new global::Antlr.Runtime.BitSet( new ulong[]{66l});
      public static readonly global::Antlr.Runtime.BitSet _AND_in_logicalAndExpression1879 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _negatedExpression_in_logicalAndExpression1882 = new global::Antlr.Runtime.BitSet( new ulong[]{66l});
      /// <summary>
      /// NOT is followed by the wide start set and then recurses into negatedExpression. The
      /// recursive call and the equalityExpression branch both end with bit 1 only.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _NOT_in_negatedExpression1900 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _negatedExpression_in_negatedExpression1905 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _equalityExpression_in_negatedExpression1911 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// Bits 1, 34, 58 and 59 of word 0 (17179869184 + 288230376151711744 + 576460752303423488 +
      /// 2), plus bit 10 of word 1 (1024). Bit 34 alone is also the set after identifier in
      /// namedParam, just before its EQ field.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _relationalExpression_in_equalityExpression1922 = new global::Antlr.Runtime.BitSet( new ulong[]{864691145635004418l, 1024l});
      public static readonly global::Antlr.Runtime.BitSet _isNullOperator_in_equalityExpression1929 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// After an equality operator the narrow set follows. It has the same word 0 as the wide set,
      /// but word 1 is 145136812458400 and lacks bit 11, so the sets after operators differ from
      /// those after WHERE or NOT by that one bit.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _equalOperator_in_equalityExpression1936 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _relationalExpression_in_equalityExpression1939 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// isNullOperator has two runs. The first IS needs bit 15 of word 1 (32768). The second IS
      /// needs bit 11 of word 1, and its NOT then needs bit 15, so both runs reach the same NULL
      /// field.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _IS_in_isNullOperator1980 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 32768l});
      public static readonly global::Antlr.Runtime.BitSet _NULL_in_isNullOperator1982 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _IS_in_isNullOperator1992 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2048l});
      public static readonly global::Antlr.Runtime.BitSet _NOT_in_isNullOperator1994 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 32768l});
      public static readonly global::Antlr.Runtime.BitSet _NULL_in_isNullOperator1996 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The first word is bits 1, 12, 44, 47, 53 and 63, and word 1 is bits 1, 3 and 11 (2048 + 8
      /// + 2). The first word is larger than long.MaxValue, and with the l suffix C# types such a
      /// literal as ulong, so bit 63 is set without overflow. Bits 12 and 53 of word 0 and bit 1 of
      /// word 1 are the lone bits after NOT in betweenOperator, inOperator and likeOperator.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _additiveExpression_in_relationalExpression2012 = new global::Antlr.Runtime.BitSet( new ulong[]{9232537565783920642l, 2058l});
      public static readonly global::Antlr.Runtime.BitSet _inequalityOperator_in_relationalExpression2016 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      /// <summary>
      /// After the right-hand operand of an inequality, the set drops bits 12 and 53 of word 0 and
      /// bits 1 and 11 of word 1 (9232537565783920642 − 9223530366529175554 = 9007199254745088). It
      /// keeps bits 1, 44, 47 and 63 and bit 3 of word 1.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _additiveExpression_in_relationalExpression2019 = new global::Antlr.Runtime.BitSet( new ulong[]{9223530366529175554l, 8l});
      /// <summary>
      /// Three choices after the IN operator: bit 49 of word 0, plus bits 21 and 26 of word 1
      /// (2097152 + 67108864 = 69206016). The inList and PARAM fields that follow both end the
      /// rule.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _inOperator_in_relationalExpression2032 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l, 69206016l});
      public static readonly global::Antlr.Runtime.BitSet _inList_in_relationalExpression2036 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _PARAM_in_relationalExpression2040 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _betweenOperator_in_relationalExpression2052 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      /// <summary>
      /// The first BETWEEN bound must be followed by bit 6 alone, which leads to the AND field. The
      /// second bound then ends the rule.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _additiveExpression_in_relationalExpression2057 = new global::Antlr.Runtime.BitSet( new ulong[]{64l});
      public static readonly global::Antlr.Runtime.BitSet _AND_in_relationalExpression2059 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _additiveExpression_in_relationalExpression2064 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// LIKE takes an operand from the narrow set, and concatenation simply delegates to
      /// additiveExpression, which is why its own set holds only end-of-rule.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _likeOperator_in_relationalExpression2075 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _concatenation_in_relationalExpression2078 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// In inOperator, betweenOperator and likeOperator, a bare keyword ends the rule. The NOT
      /// branches instead require the single bit listed after NOT before that keyword.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _IN_in_inOperator2122 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _NOT_in_inOperator2127 = new global::Antlr.Runtime.BitSet( new ulong[]{9007199254740992l});
      public static readonly global::Antlr.Runtime.BitSet _IN_in_inOperator2129 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _BETWEEN_in_betweenOperator2145 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _NOT_in_betweenOperator2150 = new global::Antlr.Runtime.BitSet( new ulong[]{4096l});
      public static readonly global::Antlr.Runtime.BitSet _BETWEEN_in_betweenOperator2152 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _LIKE_in_likeOperator2168 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _NOT_in_likeOperator2173 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2l});
      public static readonly global::Antlr.Runtime.BitSet _LIKE_in_likeOperator2175 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _compoundExpr_in_inList2193 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _additiveExpression_in_concatenation2216 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// Bits 1, 13 and 15 of word 0 (2 + 8192 + 32768 = 40962), plus bits 8 and 27 of word 1 (256
      /// + 134217728): end-of-rule and four more types, matching the four operator fields. Each
      /// operator field is followed by the narrow set.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _multiplyExpression_in_additiveExpression2234 = new global::Antlr.Runtime.BitSet( new ulong[]{40962l, 134217984l});
      public static readonly global::Antlr.Runtime.BitSet _PLUS_in_additiveExpression2240 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _MINUS_in_additiveExpression2245 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _BITWISEAND_in_additiveExpression2250 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _BITWISEOR_in_additiveExpression2255 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _multiplyExpression_in_additiveExpression2260 = new global::Antlr.Runtime.BitSet( new ulong[]{40962l, 134217984l});
      /// <summary>
      /// Bits 1 and 30 of word 0 (1073741826), plus bits 9 and 41 of word 1 (512 + 2199023255552):
      /// end-of-rule and three more types, matching the STAR, DIV and MODULO fields. Each of those
      /// fields leads back to unaryExpression.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_multiplyExpression2275 = new global::Antlr.Runtime.BitSet( new ulong[]{1073741826l, 2199023256064l});
      public static readonly global::Antlr.Runtime.BitSet _STAR_in_multiplyExpression2281 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _DIV_in_multiplyExpression2286 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _MODULO_in_multiplyExpression2291 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_multiplyExpression2296 = new global::Antlr.Runtime.BitSet( new ulong[]{1073741826l, 2199023256064l});
      /// <summary>
      /// Each prefix operator is followed by the narrow set and then recurses into unaryExpression,
      /// so repeated prefixes such as two MINUS fields in a row stay within these sets. The
      /// caseExpression and primaryExpression branches end with bit 1.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _MINUS_in_unaryExpression2312 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_unaryExpression2316 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _PLUS_in_unaryExpression2330 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_unaryExpression2334 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _BITWISENOT_in_unaryExpression2351 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_unaryExpression2355 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _caseExpression_in_unaryExpression2369 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _primaryExpression_in_unaryExpression2375 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// In the first CASE run, CASE must be followed by bit 52 of word 1 (4503599627370496). After
      /// each whenClause, bits 32 and 33 of word 0 (12884901888) or bit 52 again may follow, so
      /// clauses can repeat. elseClause leaves only bit 33 before END.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _CASE_in_caseExpression2387 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 4503599627370496l});
      public static readonly global::Antlr.Runtime.BitSet _whenClause_in_caseExpression2391 = new global::Antlr.Runtime.BitSet( new ulong[]{12884901888l, 4503599627370496l});
      public static readonly global::Antlr.Runtime.BitSet _elseClause_in_caseExpression2396 = new global::Antlr.Runtime.BitSet( new ulong[]{8589934592l});
      public static readonly global::Antlr.Runtime.BitSet _END_in_caseExpression2400 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The second CASE run takes an operand from the narrow set first, and only then needs the
      /// bit-52 token. After that, altWhenClause and elseClause reuse the first run's sets.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _CASE_in_caseExpression2407 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_caseExpression2411 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 4503599627370496l});
      public static readonly global::Antlr.Runtime.BitSet _altWhenClause_in_caseExpression2416 = new global::Antlr.Runtime.BitSet( new ulong[]{12884901888l, 4503599627370496l});
      public static readonly global::Antlr.Runtime.BitSet _elseClause_in_caseExpression2423 = new global::Antlr.Runtime.BitSet( new ulong[]{8589934592l});
      public static readonly global::Antlr.Runtime.BitSet _END_in_caseExpression2427 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// whenClause takes its condition from the wide set, while altWhenClause takes a value from
      /// the narrow set. Both need bit 43 of word 1 (8796093022208) before THEN, and both take the
      /// narrow set after it.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _WHEN_in_whenClause2457 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _logicalExpression_in_whenClause2460 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 8796093022208l});
      public static readonly global::Antlr.Runtime.BitSet _THEN_in_whenClause2462 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_whenClause2465 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _WHEN_in_altWhenClause2479 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_altWhenClause2482 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 8796093022208l});
      public static readonly global::Antlr.Runtime.BitSet _THEN_in_altWhenClause2484 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_altWhenClause2487 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _ELSE_in_elseClause2501 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _unaryExpression_in_elseClause2504 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// All four quantifier keywords share one set, bit 49 or bit 21 of word 1, so each may be
      /// followed by an identifier or by a parenthesized subquery.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _SOME_in_quantifiedExpression2519 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _EXISTS_in_quantifiedExpression2524 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _ALL_in_quantifiedExpression2529 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _ANY_in_quantifiedExpression2534 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _identifier_in_quantifiedExpression2544 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_quantifiedExpression2549 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 137438953472l});
      public static readonly global::Antlr.Runtime.BitSet _subQuery_in_quantifiedExpression2554 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_quantifiedExpression2558 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _constant_in_primaryExpression2575 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _identPrimary_in_primaryExpression2580 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// COLON must be followed by bit 49, as in other places where an identifier is required, and
      /// the identifier ends the rule.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _COLON_in_primaryExpression2585 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _identifier_in_primaryExpression2588 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The wide start set plus bit 37 of word 1 (145274251413920 − 145136812460448 =
      /// 137438953472), the lone bit that precedes nested queries. A parenthesis here may therefore
      /// hold an expression, a vector or a subquery. compoundExpr's OPEN repeats the same set.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_primaryExpression2593 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145274251413920l});
      public static readonly global::Antlr.Runtime.BitSet _expressionOrVector_in_primaryExpression2597 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _subQuery_in_primaryExpression2601 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_primaryExpression2604 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _PARAM_in_primaryExpression2610 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The value 4194306 lets a lone expression end or go on with COMMA into vectorExpr.
      /// vectorExpr then cycles between the wide set after each COMMA and {1, 22} after each
      /// expression.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _expression_in_expressionOrVector2627 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      public static readonly global::Antlr.Runtime.BitSet _vectorExpr_in_expressionOrVector2633 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_vectorExpr2648 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _expression_in_vectorExpr2651 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_vectorExpr2654 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _expression_in_vectorExpr2657 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      public static readonly global::Antlr.Runtime.BitSet _constant_in_identList2673 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      /// <summary>
      /// After a COMMA in identList come bit 39 of word 0, plus bits 15, 17, 18, 30 and 47 of word
      /// 1. Checked bit by bit, all six are in the expression-start set, so every constant start is
      /// also an expression start.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_identList2676 = new global::Antlr.Runtime.BitSet( new ulong[]{549755813888l, 140738562523136l});
      public static readonly global::Antlr.Runtime.BitSet _constant_in_identList2679 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      /// <summary>
      /// Bit 1 plus bit 21 of word 1: a qualified name may stand alone or go on to the
      /// parenthesized argument list.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _qualifiedName_in_identPrimary2693 = new global::Antlr.Runtime.BitSet( new ulong[]{2l, 2097152l});
      /// <summary>
      /// The wide start set plus bits 19 and 41 of word 0 (565698802305024 − 563499778525184 =
      /// 2199023779840). Bit 19 allows an empty argument list. Bit 41 is the bit that leads into
      /// exprList's FROM fields.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_identPrimary2696 = new global::Antlr.Runtime.BitSet( new ulong[]{565698802305024l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _exprList_in_identPrimary2699 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_identPrimary2701 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _aggregate_in_identPrimary2710 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _SUM_in_aggregate2724 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _AVG_in_aggregate2729 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _MAX_in_aggregate2734 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2097152l});
      public static readonly global::Antlr.Runtime.BitSet _MIN_in_aggregate2739 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2097152l});
      /// <summary>
      /// The narrow set plus bit 29 of word 0, the same one-bit difference as between the SELECT
      /// and DISTINCT sets, so DISTINCT is optional inside SUM, AVG, MAX and MIN.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_aggregate2744 = new global::Antlr.Runtime.BitSet( new ulong[]{563500315396096l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _DISTINCT_in_aggregate2749 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _additiveExpression_in_aggregate2754 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_aggregate2756 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _COUNT_in_aggregate2765 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 2097152l});
      /// <summary>
      /// The narrow set plus bits 5 and 29 of word 0 (536870944) and bit 41 of word 1
      /// (2199023255552). Bit 41 of word 1 is also in the set after each unaryExpression of
      /// multiplyExpression, so COUNT's parenthesis allows STAR, DISTINCT, ALL or an operand.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_aggregate2768 = new global::Antlr.Runtime.BitSet( new ulong[]{563500315396128l, 147335835713952l});
      public static readonly global::Antlr.Runtime.BitSet _STAR_in_aggregate2773 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _DISTINCT_in_aggregate2779 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _ALL_in_aggregate2783 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812458400l});
      public static readonly global::Antlr.Runtime.BitSet _additiveExpression_in_aggregate2789 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_aggregate2793 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _qualifiedName_in_compoundExpr2839 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _OPEN_in_compoundExpr2846 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145274251413920l});
      /// <summary>
      /// Bits 19 and 22: after each expression inside compoundExpr the list continues with COMMA or
      /// closes. A subQuery instead allows only the CLOSE.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _expression_in_compoundExpr2852 = new global::Antlr.Runtime.BitSet( new ulong[]{4718592l});
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_compoundExpr2855 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _expression_in_compoundExpr2858 = new global::Antlr.Runtime.BitSet( new ulong[]{4718592l});
      public static readonly global::Antlr.Runtime.BitSet _subQuery_in_compoundExpr2865 = new global::Antlr.Runtime.BitSet( new ulong[]{524288l});
      public static readonly global::Antlr.Runtime.BitSet _CLOSE_in_compoundExpr2869 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// Bits 1, 22 and 41 (2199027450114 = 2^41 + 2^22 + 2). After the first argument the list may
      /// end, add more arguments with COMMA, or enter the FROM form.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _expression_in_exprList2886 = new global::Antlr.Runtime.BitSet( new ulong[]{2199027450114l});
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_exprList2891 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _expression_in_exprList2894 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      public static readonly global::Antlr.Runtime.BitSet _FROM_in_exprList2900 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _expression_in_exprList2903 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The AS field needs bit 49 for the identifier, and FROM fields need the wide start set. In
      /// each case the last element ends exprList with bit 1 only.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _AS_in_exprList2907 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _identifier_in_exprList2910 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _FROM_in_exprList2917 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _expression_in_exprList2919 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _selectStatement_in_subQuery2933 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _namedParam_in_namedParamList2950 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      public static readonly global::Antlr.Runtime.BitSet _COMMA_in_namedParamList2953 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _namedParam_in_namedParamList2956 = new global::Antlr.Runtime.BitSet( new ulong[]{4194306l});
      /// <summary>
      /// The identifier must be followed by bit 34 alone, leading to EQ. The expression after EQ
      /// ends the parameter, and the list's {1, 22} set allows further parameters after a COMMA.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _identifier_in_namedParam2972 = new global::Antlr.Runtime.BitSet( new ulong[]{17179869184l});
      public static readonly global::Antlr.Runtime.BitSet _EQ_in_namedParam2974 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _expression_in_namedParam2977 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// Bits 1 and 31 (2147483650): after each identifier the name may end or go on with DOT. The
      /// DOT set requires another identifier through bit 49.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _identifier_in_qualifiedName3047 = new global::Antlr.Runtime.BitSet( new ulong[]{2147483650l});
      public static readonly global::Antlr.Runtime.BitSet _DOT_in_qualifiedName3051 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _identifier_in_qualifiedName3054 = new global::Antlr.Runtime.BitSet( new ulong[]{2147483650l});
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_identifier3069 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The synpred1_SWQL fields need bit 49 after the first IDENT and end after the second. This
      /// differs from the second groupingSets run, whose second IDENT is followed by bit 21 of word
      /// 1.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_synpred1_SWQL1309 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_synpred1_SWQL1320 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      /// <summary>
      /// The synpred2_SWQL fields repeat, one for one, the sets of rowWindowClause's first run,
      /// including the trailing WITH and IDENT. A change to that run should be mirrored here.
      /// </summary>
      public static readonly global::Antlr.Runtime.BitSet _WITH_in_synpred2_SWQL1511 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 34359738368l});
      public static readonly global::Antlr.Runtime.BitSet _ROWS_in_synpred2_SWQL1513 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 67371008l});
      public static readonly global::Antlr.Runtime.BitSet _paramOrInt_in_synpred2_SWQL1515 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 17592186044416l});
      public static readonly global::Antlr.Runtime.BitSet _TO_in_synpred2_SWQL1517 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 67371008l});
      public static readonly global::Antlr.Runtime.BitSet _paramOrInt_in_synpred2_SWQL1519 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 18014398509481984l});
      public static readonly global::Antlr.Runtime.BitSet _WITH_in_synpred2_SWQL1521 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_synpred2_SWQL1525 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
      public static readonly global::Antlr.Runtime.BitSet _WITH_in_synpred3_SWQL1744 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _IDENT_in_synpred3_SWQL1748 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 1048576l});
      public static readonly global::Antlr.Runtime.BitSet _ON_in_synpred3_SWQL1750 = new global::Antlr.Runtime.BitSet( new ulong[]{562949953421312l});
      public static readonly global::Antlr.Runtime.BitSet _qualifiedName_in_synpred3_SWQL1752 = new global::Antlr.Runtime.BitSet( new ulong[]{0l, 9007199254740992l});
      public static readonly global::Antlr.Runtime.BitSet _WHERE_in_synpred3_SWQL1754 = new global::Antlr.Runtime.BitSet( new ulong[]{563499778525184l, 145136812460448l});
      public static readonly global::Antlr.Runtime.BitSet _logicalExpression_in_synpred3_SWQL1756 = new global::Antlr.Runtime.BitSet( new ulong[]{2l});
    }
  }
}
