namespace ValteMex.Data.SWQL.Parser
{
    #pragma warning disable 168, 219
    #pragma warning disable 162

    // Token constants, fields and attributes of this partial class are declared once, in SWQLParser.cs and SWQLParser.BacktrackingAndErrorReporting.cs.
    internal partial class SWQLParser : Antlr.Runtime.Parser
    {



		// $ANTLR start "fromRange"
		// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:367:1: fromRange : qualifiedName ( OPEN (a= namedParamList )? CLOSE (b= asAlias )? -> ^( FUNC qualifiedName ( $a)? ) ( $b)? | (c= asAlias )? -> ^( RANGE qualifiedName ( $c)? ) );
		[Antlr.Runtime.GrammarRule("fromRange")]
		private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> fromRange()
		{
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
			retval.Start = input.LT(1);

			object root_0 = null;

			Antlr.Runtime.IToken OPEN354 = null;
			Antlr.Runtime.IToken CLOSE356 = null;
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> a = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> b = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> c = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> qualifiedName352 = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);

			Antlr.Runtime.Tree.RewriteRuleTokenStream stream_CLOSE = new Antlr.Runtime.Tree.RewriteRuleTokenStream(adaptor,"token CLOSE");
			Antlr.Runtime.Tree.RewriteRuleTokenStream stream_OPEN = new Antlr.Runtime.Tree.RewriteRuleTokenStream(adaptor,"token OPEN");
			Antlr.Runtime.Tree.RewriteRuleSubtreeStream stream_qualifiedName = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(adaptor,"rule qualifiedName");
			Antlr.Runtime.Tree.RewriteRuleSubtreeStream stream_namedParamList = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(adaptor,"rule namedParamList");
			Antlr.Runtime.Tree.RewriteRuleSubtreeStream stream_asAlias = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(adaptor,"rule asAlias");
			try 
			{
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:368:4: ( qualifiedName ( OPEN (a= namedParamList )? CLOSE (b= asAlias )? -> ^( FUNC qualifiedName ( $a)? ) ( $b)? | (c= asAlias )? -> ^( RANGE qualifiedName ( $c)? ) ) )
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:369:4: qualifiedName ( OPEN (a= namedParamList )? CLOSE (b= asAlias )? -> ^( FUNC qualifiedName ( $a)? ) ( $b)? | (c= asAlias )? -> ^( RANGE qualifiedName ( $c)? ) )
				{
				PushFollow(Follow._qualifiedName_in_fromRange1124);
				qualifiedName352 = qualifiedName();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_qualifiedName.Add(qualifiedName352.Tree);
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:370:3: ( OPEN (a= namedParamList )? CLOSE (b= asAlias )? -> ^( FUNC qualifiedName ( $a)? ) ( $b)? | (c= asAlias )? -> ^( RANGE qualifiedName ( $c)? ) )
				int alt62 = 2;
				try 
		    	{
		    		int LA62_0 = input.LA(1);

		    		if ((LA62_0==OPEN))
		    		{
		    			alt62 = 1;
		    		}
		    		else if ((LA62_0 == -1 || LA62_0 == 8 || LA62_0 == CLOSE || LA62_0 == COMMA || LA62_0 == FULL || LA62_0 == IDENT || LA62_0 == INNER || LA62_0 == JOIN || LA62_0 == LEFT || LA62_0 == ON || (LA62_0 >= RETURN && LA62_0 <= RIGHT) || LA62_0 == UNION || (LA62_0 >= WHERE && LA62_0 <= WITH) || (LA62_0 >= T__124 && LA62_0 <= T__125)))
		    		{
		    			alt62 = 2;
		    		}
		    		else 
		    		{
		    			if (state.backtracking > 0) {state.failed = true; return retval;}
		    			Antlr.Runtime.NoViableAltException nvae_d62s0 =
		    				new Antlr.Runtime.NoViableAltException("", 21, 0, input);

		    			throw nvae_d62s0;
		    		}
		    	}
		    	finally 
		    	{
		    	}
		    	switch (alt62) 
		    	{
		    	    case 1 :
		    	        // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:370:7: OPEN (a= namedParamList )? CLOSE (b= asAlias )? -> ^( FUNC qualifiedName ( $a)? ) ( $b)?
		    	        {
		    	        OPEN354 = (Antlr.Runtime.IToken)Match(input,OPEN,Follow._OPEN_in_fromRange1127); if (state.failed) return retval; 
		    	        if (state.backtracking == 0) stream_OPEN.Add(OPEN354);

		    	        // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:370:12: (a= namedParamList )?
		    	        int alt60 = 2;
		    	        try 
		    	    	{
		    	    		int LA60_0 = input.LA(1);

		    	    		if ((LA60_0==IDENT))
		    	    		{
		    	    			alt60 = 1;
		    	    		}
		    	    	}
		    	    	finally 
		    	    	{
		    	    	}
		    	        switch (alt60) 
		    	        {
		    	            case 1 :
		    	                // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:0:0: a= namedParamList
		    	                {
		    	                PushFollow(Follow._namedParamList_in_fromRange1131);
		    	                a = namedParamList();
		    	                PopFollow();
		    	                if (state.failed) return retval;
		    	                if (state.backtracking == 0) stream_namedParamList.Add(a.Tree);

		    	                }
		    	                break;

		    	        }

		    	        CLOSE356 = (Antlr.Runtime.IToken)Match(input,CLOSE,Follow._CLOSE_in_fromRange1134); if (state.failed) return retval; 
		    	        if (state.backtracking == 0) stream_CLOSE.Add(CLOSE356);

		    	        // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:371:5: (b= asAlias )?
		    	        int alt61 = 2;
		    	        try 
		    	    	{
		    	    		int LA61_0 = input.LA(1);

		    	    		if ((LA61_0==8 || LA61_0==IDENT))
		    	    		{
		    	    			alt61 = 1;
		    	    		}
		    	    	}
		    	    	finally 
		    	    	{
		    	    	}
		    	        switch (alt61) 
		    	        {
		    	            case 1 :
		    	                // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:0:0: b= asAlias
		    	                {
		    	                PushFollow(Follow._asAlias_in_fromRange1138);
		    	                b = asAlias();
		    	                PopFollow();
		    	                if (state.failed) return retval;
		    	                if (state.backtracking == 0) stream_asAlias.Add(b.Tree);

		    	                }
		    	                break;

		    	        }


		    	        // AST REWRITE
		    	        // elements:          a, b, qualifiedName
		    	        retval.Tree = root_0;
		    	        if (state.backtracking == 0) { root_0 = (object)adaptor.Nil();
		    	        // 372:3: -> ^( FUNC qualifiedName ( $a)? ) ( $b)?
		    	        {
		    	            // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:372:6: ^( FUNC qualifiedName ( $a)? )
		    	            {
		    	            object root_1 = (object)adaptor.Nil();
		    	            root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(FUNC, "FUNC"), root_1);

		    	            adaptor.AddChild(root_1, stream_qualifiedName.NextTree());
		    	            // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:374:11: ( $a)?
		    	            if ( stream_namedParamList.HasNext )
		    	            {
		    	                adaptor.AddChild(root_1, stream_namedParamList.NextTree());

		    	            }
		    	            stream_namedParamList.Reset();

		    	            adaptor.AddChild(root_0, root_1);
		    	            }
		    	            // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:375:30: ( $b)?
		    	            if ( stream_asAlias.HasNext )
		    	            {
		    	                adaptor.AddChild(root_0, stream_asAlias.NextTree());

		    	            }
		    	            stream_asAlias.Reset();

		    	        }

		    	        retval.Tree = root_0;}
		    	        }
		    	        break;
		    	    case 2 :
		    	        // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:378:5: (c= asAlias )?
		    	        {
		    	        int alt63 = 2;
		    	        try 
		    	    	{
		    	    		int LA63_0 = input.LA(1);

		    	    		if ((LA63_0==8 || LA63_0==IDENT))
		    	    		{
		    	    			alt63 = 1;
		    	    		}
		    	    	}
		    	    	finally 
		    	    	{
		    	    	}
		    	        switch (alt63) 
		    	        {
		    	            case 1 :
		    	                // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:0:0: c= asAlias
		    	                {
		    	                PushFollow(Follow._asAlias_in_fromRange1164);
		    	                c = asAlias();
		    	                PopFollow();
		    	                if (state.failed) return retval;
		    	                if (state.backtracking == 0) stream_asAlias.Add(c.Tree);

		    	                }
		    	                break;

		    	        }

		    	        // AST REWRITE
		    	        // elements:          qualifiedName, c
		    	        retval.Tree = root_0;
		    	        if (state.backtracking == 0) { root_0 = (object)adaptor.Nil();
		    	        // 379:3: -> ^( RANGE qualifiedName ( $c)? )
		    	        {
		    	            // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:379:6: ^( RANGE qualifiedName ( $c)? )
		    	            {
		    	            object root_1 = (object)adaptor.Nil();
		    	            root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(RANGE, "RANGE"), root_1);

		    	            adaptor.AddChild(root_1, stream_qualifiedName.NextTree());
		    	            // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:380:13: ( $c)?
		    	            if ( stream_asAlias.HasNext )
		    	            {
		    	                adaptor.AddChild(root_1, stream_asAlias.NextTree());

		    	            }
		    	            stream_asAlias.Reset();

		    	            adaptor.AddChild(root_0, root_1);
		    	            }

		    	        }

		    	        retval.Tree = root_0;}
		    	        }
		    	        break;

		    	}


		    	}

		    	retval.Stop = input.LT(-1);

		    	if ( (state.backtracking == 0) )
		    	{	retval.Tree = (object)adaptor.RulePostProcessing(root_0);
		    		adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
		    	}
			}
			catch (Antlr.Runtime.RecognitionException re) 
			{
				throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
			}

			finally 
			{
        	}
			return retval;
		}
		// $ANTLR end "fromRange"

		// $ANTLR start "fromSubQuery"
		// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:383:1: fromSubQuery : OPEN ! subQuery CLOSE ! ( asAlias )? ;
		[Antlr.Runtime.GrammarRule("fromSubQuery")]
		private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> fromSubQuery()
		{
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
			retval.Start = input.LT(1);

			object root_0 = null;

			Antlr.Runtime.IToken OPEN357 = null;
			Antlr.Runtime.IToken CLOSE359 = null;
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> subQuery358 = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> asAlias360 = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);

			try 
			{
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:384:4: ( OPEN ! subQuery CLOSE ! ( asAlias )? )
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:384:6: OPEN ! subQuery CLOSE ! ( asAlias )?
				{
				root_0 = (object)adaptor.Nil();

				OPEN357 = (Antlr.Runtime.IToken)Match(input,OPEN,Follow._OPEN_in_fromSubQuery1192); if (state.failed) return retval;
				PushFollow(Follow._subQuery_in_fromSubQuery1197);
				subQuery358 = subQuery();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) adaptor.AddChild(root_0, subQuery358.Tree);
				CLOSE359 = (Antlr.Runtime.IToken)Match(input,CLOSE,Follow._CLOSE_in_fromSubQuery1199); if (state.failed) return retval;
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:384:28: ( asAlias )?
				int alt63 = 2;
				try 
		    	{
		    		int LA63_0 = input.LA(1);

		    		if ((LA63_0==8 || LA63_0==IDENT))
		    		{
		    			alt63 = 1;
		    		}
		    	}
		    	finally 
		    	{
		    	}
		        switch (alt63) 
		    	{
		    	    case 1 :
		    	        // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:0:0: asAlias
		    	        {
		    	        PushFollow(Follow._asAlias_in_fromSubQuery1204);
		    	        asAlias360 = asAlias();
		    	        PopFollow();
		    	        if (state.failed) return retval;
		    	        if (state.backtracking == 0) adaptor.AddChild(root_0, asAlias360.Tree);

		    	        }
		    	        break;

		    	}


		    	}

		    	retval.Stop = input.LT(-1);

		    	if ( (state.backtracking == 0) )
		    	{	retval.Tree = (object)adaptor.RulePostProcessing(root_0);
		    		adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
		    	}
			}
			catch (Antlr.Runtime.RecognitionException re) 
			{
				throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
			}

			finally 
			{
        	}
			return retval;
		}
		// $ANTLR end "fromSubQuery"

		// $ANTLR start "asAlias"
		// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:412:1: asAlias : ( AS )? alias ;
		[Antlr.Runtime.GrammarRule("asAlias")]
		private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> asAlias()
		{
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
			retval.Start = input.LT(1);

			object root_0 = null;

			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> alias362 = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);

			try 
			{
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:413:4: ( ( AS )? alias )
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:414:3: ( AS )? alias
				{
				root_0 = (object)adaptor.Nil();

				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:414:3: ( AS )?
				int alt64 = 2;
				try 
		    	{
		    		int LA64_0 = input.LA(1);

		    		if ((LA64_0==8))
		    		{
		    			alt64 = 1;
		    		}
		    	}
		    	finally 
		    	{
		    	}
		        switch (alt64) 
		    	{
		    	    case 1 :
		    	        // /work/Main/Data-Entity/Src/Grammar/SWQL.g3:0:0: AS
		    	        {
		    	        Match(input,8,Follow._AS_in_asAlias1218); if (state.failed) return retval;

		    	        }
		    	        break;

		    	}

		    	PushFollow(Follow._alias_in_asAlias1223);
		    	alias362 = alias();
		    	PopFollow();
		    	if (state.failed) return retval;
		    	if (state.backtracking == 0) adaptor.AddChild(root_0, alias362.Tree);

		    	}

		    	retval.Stop = input.LT(-1);

		    	if ( (state.backtracking == 0) )
		    	{	retval.Tree = (object)adaptor.RulePostProcessing(root_0);
		    		adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
		    	}
			}
			catch (Antlr.Runtime.RecognitionException re) 
			{
				throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
			}

			finally 
			{
        	}
			return retval;
		}
		// $ANTLR end "asAlias"

		// $ANTLR start "alias"
		// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:417:1: alias : identifier ;
		[Antlr.Runtime.GrammarRule("alias")]
		private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> alias()
		{
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
			retval.Start = input.LT(1);

			object root_0 = null;

			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> identifier363 = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);

			try 
			{
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:418:4: ( identifier )
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:418:6: identifier
				{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._identifier_in_alias1234);
				identifier363 = identifier();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) adaptor.AddChild(root_0, identifier363.Tree);

				}

				retval.Stop = input.LT(-1);

				if ( (state.backtracking == 0) )
		    	{	retval.Tree = (object)adaptor.RulePostProcessing(root_0);
		    		adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
		    	}
			}
			catch (Antlr.Runtime.RecognitionException re) 
			{
				throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
			}

			finally 
			{
        	}
			return retval;
		}
		// $ANTLR end "alias"

		// $ANTLR start "groupByClause"
		// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:706:1: groupByClause : 'GROUP' 'BY' groupingSets ( havingClause )? -> ^( GROUPBY groupingSets ( havingClause )? ) ;
		[Antlr.Runtime.GrammarRule("groupByClause")]
		private Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> groupByClause()
		{
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> retval = new Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>();
			retval.Start = input.LT(1);

			object root_0 = null;

			Antlr.Runtime.IToken string_literal583 = null;
			Antlr.Runtime.IToken string_literal584 = null;
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> groupingSets585 = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);
			Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken> havingClause586 = default(Antlr.Runtime.AstParserRuleReturnScope<object, Antlr.Runtime.IToken>);

			Antlr.Runtime.Tree.RewriteRuleTokenStream stream_124 = new Antlr.Runtime.Tree.RewriteRuleTokenStream(adaptor,"token 124");
			Antlr.Runtime.Tree.RewriteRuleTokenStream stream_122 = new Antlr.Runtime.Tree.RewriteRuleTokenStream(adaptor,"token 122");
			Antlr.Runtime.Tree.RewriteRuleSubtreeStream stream_havingClause = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(adaptor,"rule havingClause");
			Antlr.Runtime.Tree.RewriteRuleSubtreeStream stream_groupingSets = new Antlr.Runtime.Tree.RewriteRuleSubtreeStream(adaptor,"rule groupingSets");
			_paraphrases.Push("in Group By clause");
			try 
			{
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:717:4: ( 'GROUP' 'BY' groupingSets ( havingClause )? -> ^( GROUPBY groupingSets ( havingClause )? ) )
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:718:4: 'GROUP' 'BY' groupingSets ( havingClause )?
				{
				string_literal583 = (Antlr.Runtime.IToken)Match(input,124,Follow._124_in_groupByClause1256); if (state.failed) return retval; 
				if (state.backtracking == 0) stream_124.Add(string_literal583);

				string_literal584 = (Antlr.Runtime.IToken)Match(input,122,Follow._122_in_groupByClause1258); if (state.failed) return retval; 
				if (state.backtracking == 0) stream_122.Add(string_literal584);

				PushFollow(Follow._groupingSets_in_groupByClause1260);
				groupingSets585 = groupingSets();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_groupingSets.Add(groupingSets585.Tree);
				// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:720:3: ( havingClause )?
				int alt69 = 2;
				try 
				{
					int LA69_0 = input.LA(1);
					if ((LA69_0==HAVING))
					{
						alt69 = 1;
					}
				}
				finally 
				{
				}

				switch (alt69) 
				{
				case 1:
					// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:0:0: havingClause
					{
					PushFollow(Follow._havingClause_in_groupByClause1262);
					havingClause586 = havingClause();
					PopFollow();
					if (state.failed) return retval;
					if (state.backtracking == 0) stream_havingClause.Add(havingClause586.Tree);

					}
					break;

				}

				// AST REWRITE
				// elements:          havingClause, groupingSets
				retval.Tree = root_0;
				if (state.backtracking == 0) { root_0 = (object)adaptor.Nil();
				// 721:29: -> ^( GROUPBY groupingSets ( havingClause )? )
				{
					// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:721:32: ^( GROUPBY groupingSets ( havingClause )? )
					{
					object root_1 = (object)adaptor.Nil();
					root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(GROUPBY, "GROUPBY"), root_1);

					adaptor.AddChild(root_1, stream_groupingSets.NextTree());
					// /work/Main/Data-Entity/Src/Grammar/SWQL.g3:724:8: ( havingClause )?
					if ( stream_havingClause.HasNext )
					{
						adaptor.AddChild(root_1, stream_havingClause.NextTree());

					}
					stream_havingClause.Reset();

					adaptor.AddChild(root_0, root_1);
					}

				}

				retval.Tree = root_0;}
				}

				retval.Stop = input.LT(-1);

				if ( (state.backtracking == 0) )
				{
				retval.Tree = (object)adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, (Antlr.Runtime.IToken) retval.Start, (Antlr.Runtime.IToken) retval.Stop);
				}
				if ( (state.backtracking == 0) )
				{
					_paraphrases.Pop();
				}
			}
			catch (Antlr.Runtime.RecognitionException re) 
			{
				throw new SWQLSyntaxException(GetErrorMessage(re, tokenNames), re.Line, re.CharPositionInLine, re);
			}

			finally 
			{
        	}
			return retval;
		}
		// $ANTLR end "groupByClause"
    }
}
#pragma warning restore 168, 219
#pragma warning restore 162
