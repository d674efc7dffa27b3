namespace ValteMex.Data.SWQL.Lexer {

using System;

using Antlr.Runtime;
using IList 		= System.Collections.IList;
using ArrayList 	= System.Collections.ArrayList;

using IDictionary	= System.Collections.IDictionary;
using Hashtable 	= System.Collections.Hashtable;

using ValteMex.Data.SWQL.AntlrSupport;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.4")]
[System.CLSCompliant(false)]
internal class SWQLLexer : Lexer {
    public const int EOF=-1;
    public const int T__121=121;
    public const int T__122=122;
    public const int T__123=123;
    public const int T__124=124;
    public const int T__125=125;
    public const int T__126=126;
    public const int ALIAS=4;
    public const int ALL=5;
    public const int AND=6;
    public const int ANY=7;
    public const int AS=8;
    public const int ASCENDING=9;
    public const int AUTO=10;
    public const int AVG=11;
    public const int BETWEEN=12;
    public const int BITWISEAND=13;
    public const int BITWISENOT=14;
    public const int BITWISEOR=15;
    public const int CASE=16;
    public const int CASE2=17;
    public const int CLASS=18;
    public const int CLOSE=19;
    public const int CLOSE_BRACKET=20;
    public const int COLON=21;
    public const int COMMA=22;
    public const int COMMENT=23;
    public const int CONCAT=24;
    public const int CONSTANT=25;
    public const int COUNT=26;
    public const int DESCENDING=27;
    public const int DIGIT=28;
    public const int DISTINCT=29;
    public const int DIV=30;
    public const int DOT=31;
    public const int ELSE=32;
    public const int END=33;
    public const int EQ=34;
    public const int ESCqs=35;
    public const int EXISTS=36;
    public const int EXPR_LIST=37;
    public const int Exponent=38;
    public const int FALSE=39;
    public const int FILTER=40;
    public const int FROM=41;
    public const int FULL=42;
    public const int FUNC=43;
    public const int GE=44;
    public const int GROUPBY=45;
    public const int GROUPING_SET=46;
    public const int GT=47;
    public const int HAVING=48;
    public const int IDENT=49;
    public const int ID_ANY_LETTER=50;
    public const int ID_LETTER=51;
    public const int ID_START_LETTER=52;
    public const int IN=53;
    public const int INDEX_OP=54;
    public const int INNER=55;
    public const int INTO=56;
    public const int IN_LIST=57;
    public const int IS=58;
    public const int ISA=59;
    public const int IS_NOT_NULL=60;
    public const int IS_NULL=61;
    public const int JOIN=62;
    public const int LE=63;
    public const int LEFT=64;
    public const int LIKE=65;
    public const int LIMITATION=66;
    public const int LT=67;
    public const int LiteralText=68;
    public const int MAX=69;
    public const int METHOD_CALL=70;
    public const int MIN=71;
    public const int MINUS=72;
    public const int MODULO=73;
    public const int NE=74;
    public const int NOT=75;
    public const int NOT_BETWEEN=76;
    public const int NOT_IN=77;
    public const int NOT_LIKE=78;
    public const int NULL=79;
    public const int NUM_DOUBLE=80;
    public const int NUM_FLOAT=81;
    public const int NUM_INT=82;
    public const int NUM_LONG=83;
    public const int ON=84;
    public const int OPEN=85;
    public const int OPEN_BRACKET=86;
    public const int OR=87;
    public const int ORDERBY=88;
    public const int OUTER=89;
    public const int PARAM=90;
    public const int PLUS=91;
    public const int QUERY=92;
    public const int QUOTED_IDENT=93;
    public const int QUOTED_STRING=94;
    public const int RANGE=95;
    public const int RAW=96;
    public const int RETURN=97;
    public const int RIGHT=98;
    public const int ROWS=99;
    public const int ROW_STAR=100;
    public const int SELECT=101;
    public const int SELECT_FROM=102;
    public const int SET=103;
    public const int SOME=104;
    public const int STAR=105;
    public const int SUM=106;
    public const int THEN=107;
    public const int TO=108;
    public const int TOP=109;
    public const int TOTALROWS=110;
    public const int TRUE=111;
    public const int UNARY_MINUS=112;
    public const int UNARY_PLUS=113;
    public const int UNION=114;
    public const int VECTOR_EXPR=115;
    public const int WHEN=116;
    public const int WHERE=117;
    public const int WITH=118;
    public const int WS=119;
    public const int XML=120;

    private SWQLLexer.DFA16 dfa16;
    private SWQLLexer.DFA19 dfa19;

    public SWQLLexer() 
    {
    }
    public SWQLLexer(ICharStream input)
		: this(input, new RecognizerSharedState()) {
    }
    public SWQLLexer(ICharStream input, RecognizerSharedState state)
		: base(input, state) {

    }
    
    override public string GrammarFileName {
    	get { return "SWQL.g";} 
    }

    // $ANTLR start "ALL"
    [GrammarRule("ALL")]
    private void mALL() {
    	try {
            int _type = ALL;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:18:13: ( 'all' )
            // SWQL.g:18:15: 'all'
            {
            	Match("all"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "ALL"

    // $ANTLR start "AND"
    [GrammarRule("AND")]
    private void mAND() {
    	try {
            int _type = AND;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:19:13: ( 'and' )
            // SWQL.g:19:15: 'and'
            {
            	Match("and"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "AND"

    // $ANTLR start "ANY"
    [GrammarRule("ANY")]
    private void mANY() {
    	try {
            int _type = ANY;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:20:13: ( 'any' )
            // SWQL.g:20:15: 'any'
            {
            	Match("any"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "ANY"

    // $ANTLR start "AS"
    [GrammarRule("AS")]
    private void mAS() {
    	try {
            int _type = AS;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:21:13: ( 'as' )
            // SWQL.g:21:15: 'as'
            {
            	Match("as"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "AS"

    // $ANTLR start "ASCENDING"
    [GrammarRule("ASCENDING")]
    private void mASCENDING() {
    	try {
            int _type = ASCENDING;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:22:13: ( 'asc' )
            // SWQL.g:22:15: 'asc'
            {
            	Match("asc"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "ASCENDING"

    // $ANTLR start "AUTO"
    [GrammarRule("AUTO")]
    private void mAUTO() {
    	try {
            int _type = AUTO;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:23:13: ( 'auto' )
            // SWQL.g:23:15: 'auto'
            {
            	Match("auto"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "AUTO"

    // $ANTLR start "AVG"
    [GrammarRule("AVG")]
    private void mAVG() {
    	try {
            int _type = AVG;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:24:13: ( 'avg' )
            // SWQL.g:24:15: 'avg'
            {
            	Match("avg"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "AVG"

    // $ANTLR start "BETWEEN"
    [GrammarRule("BETWEEN")]
    private void mBETWEEN() {
    	try {
            int _type = BETWEEN;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:25:13: ( 'between' )
            // SWQL.g:25:15: 'between'
            {
            	Match("between"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "BETWEEN"

    // $ANTLR start "CASE"
    [GrammarRule("CASE")]
    private void mCASE() {
    	try {
            int _type = CASE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:26:13: ( 'case' )
            // SWQL.g:26:15: 'case'
            {
            	Match("case"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "CASE"

    // $ANTLR start "CLASS"
    [GrammarRule("CLASS")]
    private void mCLASS() {
    	try {
            int _type = CLASS;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:27:13: ( 'class' )
            // SWQL.g:27:15: 'class'
            {
            	Match("class"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "CLASS"

    // $ANTLR start "COUNT"
    [GrammarRule("COUNT")]
    private void mCOUNT() {
    	try {
            int _type = COUNT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:28:13: ( 'count' )
            // SWQL.g:28:15: 'count'
            {
            	Match("count"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "COUNT"

    // $ANTLR start "DESCENDING"
    [GrammarRule("DESCENDING")]
    private void mDESCENDING() {
    	try {
            int _type = DESCENDING;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:29:13: ( 'desc' )
            // SWQL.g:29:15: 'desc'
            {
            	Match("desc"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "DESCENDING"

    // $ANTLR start "DISTINCT"
    [GrammarRule("DISTINCT")]
    private void mDISTINCT() {
    	try {
            int _type = DISTINCT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:30:13: ( 'distinct' )
            // SWQL.g:30:15: 'distinct'
            {
            	Match("distinct"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "DISTINCT"

    // $ANTLR start "DOT"
    [GrammarRule("DOT")]
    private void mDOT() {
    	try {
            int _type = DOT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:31:13: ( '.' )
            // SWQL.g:31:15: '.'
            {
            	Match('.'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "DOT"

    // $ANTLR start "ELSE"
    [GrammarRule("ELSE")]
    private void mELSE() {
    	try {
            int _type = ELSE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:32:13: ( 'else' )
            // SWQL.g:32:15: 'else'
            {
            	Match("else"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "ELSE"

    // $ANTLR start "END"
    [GrammarRule("END")]
    private void mEND() {
    	try {
            int _type = END;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:33:13: ( 'end' )
            // SWQL.g:33:15: 'end'
            {
            	Match("end"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "END"

    // $ANTLR start "EXISTS"
    [GrammarRule("EXISTS")]
    private void mEXISTS() {
    	try {
            int _type = EXISTS;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:34:13: ( 'exists' )
            // SWQL.g:34:15: 'exists'
            {
            	Match("exists"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "EXISTS"

    // $ANTLR start "FALSE"
    [GrammarRule("FALSE")]
    private void mFALSE() {
    	try {
            int _type = FALSE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:35:13: ( 'false' )
            // SWQL.g:35:15: 'false'
            {
            	Match("false"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "FALSE"

    // $ANTLR start "FROM"
    [GrammarRule("FROM")]
    private void mFROM() {
    	try {
            int _type = FROM;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:36:13: ( 'from' )
            // SWQL.g:36:15: 'from'
            {
            	Match("from"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "FROM"

    // $ANTLR start "FULL"
    [GrammarRule("FULL")]
    private void mFULL() {
    	try {
            int _type = FULL;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:37:13: ( 'full' )
            // SWQL.g:37:15: 'full'
            {
            	Match("full"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "FULL"

    // $ANTLR start "HAVING"
    [GrammarRule("HAVING")]
    private void mHAVING() {
    	try {
            int _type = HAVING;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:38:13: ( 'having' )
            // SWQL.g:38:15: 'having'
            {
            	Match("having"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "HAVING"

    // $ANTLR start "IN"
    [GrammarRule("IN")]
    private void mIN() {
    	try {
            int _type = IN;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:39:13: ( 'in' )
            // SWQL.g:39:15: 'in'
            {
            	Match("in"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "IN"

    // $ANTLR start "INNER"
    [GrammarRule("INNER")]
    private void mINNER() {
    	try {
            int _type = INNER;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:40:13: ( 'inner' )
            // SWQL.g:40:15: 'inner'
            {
            	Match("inner"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "INNER"

    // $ANTLR start "INTO"
    [GrammarRule("INTO")]
    private void mINTO() {
    	try {
            int _type = INTO;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:41:13: ( 'into' )
            // SWQL.g:41:15: 'into'
            {
            	Match("into"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "INTO"

    // $ANTLR start "IS"
    [GrammarRule("IS")]
    private void mIS() {
    	try {
            int _type = IS;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:42:13: ( 'is' )
            // SWQL.g:42:15: 'is'
            {
            	Match("is"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "IS"

    // $ANTLR start "ISA"
    [GrammarRule("ISA")]
    private void mISA() {
    	try {
            int _type = ISA;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:43:13: ( 'isa' )
            // SWQL.g:43:15: 'isa'
            {
            	Match("isa"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "ISA"

    // $ANTLR start "JOIN"
    [GrammarRule("JOIN")]
    private void mJOIN() {
    	try {
            int _type = JOIN;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:44:13: ( 'join' )
            // SWQL.g:44:15: 'join'
            {
            	Match("join"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "JOIN"

    // $ANTLR start "LEFT"
    [GrammarRule("LEFT")]
    private void mLEFT() {
    	try {
            int _type = LEFT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:45:13: ( 'left' )
            // SWQL.g:45:15: 'left'
            {
            	Match("left"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "LEFT"

    // $ANTLR start "LIKE"
    [GrammarRule("LIKE")]
    private void mLIKE() {
    	try {
            int _type = LIKE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:46:13: ( 'like' )
            // SWQL.g:46:15: 'like'
            {
            	Match("like"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "LIKE"

    // $ANTLR start "LIMITATION"
    [GrammarRule("LIMITATION")]
    private void mLIMITATION() {
    	try {
            int _type = LIMITATION;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:47:13: ( 'limitation' )
            // SWQL.g:47:15: 'limitation'
            {
            	Match("limitation"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "LIMITATION"

    // $ANTLR start "MAX"
    [GrammarRule("MAX")]
    private void mMAX() {
    	try {
            int _type = MAX;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:48:13: ( 'max' )
            // SWQL.g:48:15: 'max'
            {
            	Match("max"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "MAX"

    // $ANTLR start "MIN"
    [GrammarRule("MIN")]
    private void mMIN() {
    	try {
            int _type = MIN;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:49:13: ( 'min' )
            // SWQL.g:49:15: 'min'
            {
            	Match("min"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "MIN"

    // $ANTLR start "NOT"
    [GrammarRule("NOT")]
    private void mNOT() {
    	try {
            int _type = NOT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:50:13: ( 'not' )
            // SWQL.g:50:15: 'not'
            {
            	Match("not"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "NOT"

    // $ANTLR start "NULL"
    [GrammarRule("NULL")]
    private void mNULL() {
    	try {
            int _type = NULL;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:51:13: ( 'null' )
            // SWQL.g:51:15: 'null'
            {
            	Match("null"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "NULL"

    // $ANTLR start "ON"
    [GrammarRule("ON")]
    private void mON() {
    	try {
            int _type = ON;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:52:13: ( 'on' )
            // SWQL.g:52:15: 'on'
            {
            	Match("on"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "ON"

    // $ANTLR start "OR"
    [GrammarRule("OR")]
    private void mOR() {
    	try {
            int _type = OR;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:53:13: ( 'or' )
            // SWQL.g:53:15: 'or'
            {
            	Match("or"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "OR"

    // $ANTLR start "OUTER"
    [GrammarRule("OUTER")]
    private void mOUTER() {
    	try {
            int _type = OUTER;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:54:13: ( 'outer' )
            // SWQL.g:54:15: 'outer'
            {
            	Match("outer"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "OUTER"

    // $ANTLR start "RAW"
    [GrammarRule("RAW")]
    private void mRAW() {
    	try {
            int _type = RAW;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:55:13: ( 'raw' )
            // SWQL.g:55:15: 'raw'
            {
            	Match("raw"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "RAW"

    // $ANTLR start "RETURN"
    [GrammarRule("RETURN")]
    private void mRETURN() {
    	try {
            int _type = RETURN;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:56:13: ( 'return' )
            // SWQL.g:56:15: 'return'
            {
            	Match("return"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "RETURN"

    // $ANTLR start "RIGHT"
    [GrammarRule("RIGHT")]
    private void mRIGHT() {
    	try {
            int _type = RIGHT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:57:13: ( 'right' )
            // SWQL.g:57:15: 'right'
            {
            	Match("right"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "RIGHT"

    // $ANTLR start "ROWS"
    [GrammarRule("ROWS")]
    private void mROWS() {
    	try {
            int _type = ROWS;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:58:13: ( 'rows' )
            // SWQL.g:58:15: 'rows'
            {
            	Match("rows"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "ROWS"

    // $ANTLR start "SELECT"
    [GrammarRule("SELECT")]
    private void mSELECT() {
    	try {
            int _type = SELECT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:59:13: ( 'select' )
            // SWQL.g:59:15: 'select'
            {
            	Match("select"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "SELECT"

    // $ANTLR start "SET"
    [GrammarRule("SET")]
    private void mSET() {
    	try {
            int _type = SET;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:60:13: ( 'set' )
            // SWQL.g:60:15: 'set'
            {
            	Match("set"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "SET"

    // $ANTLR start "SOME"
    [GrammarRule("SOME")]
    private void mSOME() {
    	try {
            int _type = SOME;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:61:13: ( 'some' )
            // SWQL.g:61:15: 'some'
            {
            	Match("some"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "SOME"

    // $ANTLR start "SUM"
    [GrammarRule("SUM")]
    private void mSUM() {
    	try {
            int _type = SUM;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:62:13: ( 'sum' )
            // SWQL.g:62:15: 'sum'
            {
            	Match("sum"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "SUM"

    // $ANTLR start "THEN"
    [GrammarRule("THEN")]
    private void mTHEN() {
    	try {
            int _type = THEN;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:63:13: ( 'then' )
            // SWQL.g:63:15: 'then'
            {
            	Match("then"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "THEN"

    // $ANTLR start "TO"
    [GrammarRule("TO")]
    private void mTO() {
    	try {
            int _type = TO;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:64:13: ( 'to' )
            // SWQL.g:64:15: 'to'
            {
            	Match("to"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "TO"

    // $ANTLR start "TOP"
    [GrammarRule("TOP")]
    private void mTOP() {
    	try {
            int _type = TOP;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:65:13: ( 'top' )
            // SWQL.g:65:15: 'top'
            {
            	Match("top"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "TOP"

    // $ANTLR start "TRUE"
    [GrammarRule("TRUE")]
    private void mTRUE() {
    	try {
            int _type = TRUE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:66:13: ( 'true' )
            // SWQL.g:66:15: 'true'
            {
            	Match("true"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "TRUE"

    // $ANTLR start "UNION"
    [GrammarRule("UNION")]
    private void mUNION() {
    	try {
            int _type = UNION;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:67:13: ( 'union' )
            // SWQL.g:67:15: 'union'
            {
            	Match("union"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "UNION"

    // $ANTLR start "WHEN"
    [GrammarRule("WHEN")]
    private void mWHEN() {
    	try {
            int _type = WHEN;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:68:13: ( 'when' )
            // SWQL.g:68:15: 'when'
            {
            	Match("when"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "WHEN"

    // $ANTLR start "WHERE"
    [GrammarRule("WHERE")]
    private void mWHERE() {
    	try {
            int _type = WHERE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:69:13: ( 'where' )
            // SWQL.g:69:15: 'where'
            {
            	Match("where"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "WHERE"

    // $ANTLR start "WITH"
    [GrammarRule("WITH")]
    private void mWITH() {
    	try {
            int _type = WITH;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:70:13: ( 'with' )
            // SWQL.g:70:15: 'with'
            {
            	Match("with"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "WITH"

    // $ANTLR start "XML"
    [GrammarRule("XML")]
    private void mXML() {
    	try {
            int _type = XML;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:71:13: ( 'xml' )
            // SWQL.g:71:15: 'xml'
            {
            	Match("xml"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "XML"

    // $ANTLR start "T__121"
    [GrammarRule("T__121")]
    private void mT__121() {
    	try {
            int _type = T__121;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:72:13: ( 'ascending' )
            // SWQL.g:72:15: 'ascending'
            {
            	Match("ascending"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "T__121"

    // $ANTLR start "T__122"
    [GrammarRule("T__122")]
    private void mT__122() {
    	try {
            int _type = T__122;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:73:13: ( 'by' )
            // SWQL.g:73:15: 'by'
            {
            	Match("by"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "T__122"

    // $ANTLR start "T__123"
    [GrammarRule("T__123")]
    private void mT__123() {
    	try {
            int _type = T__123;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:74:13: ( 'descending' )
            // SWQL.g:74:15: 'descending'
            {
            	Match("descending"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "T__123"

    // $ANTLR start "T__124"
    [GrammarRule("T__124")]
    private void mT__124() {
    	try {
            int _type = T__124;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:75:13: ( 'group' )
            // SWQL.g:75:15: 'group'
            {
            	Match("group"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "T__124"

    // $ANTLR start "T__125"
    [GrammarRule("T__125")]
    private void mT__125() {
    	try {
            int _type = T__125;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:76:13: ( 'order' )
            // SWQL.g:76:15: 'order'
            {
            	Match("order"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "T__125"

    // $ANTLR start "T__126"
    [GrammarRule("T__126")]
    private void mT__126() {
    	try {
            int _type = T__126;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:77:13: ( 'percent' )
            // SWQL.g:77:15: 'percent'
            {
            	Match("percent"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "T__126"

    // $ANTLR start "EQ"
    [GrammarRule("EQ")]
    private void mEQ() {
    	try {
            int _type = EQ;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:80:13: ( '=' )
            // SWQL.g:80:15: '='
            {
            	Match('='); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "EQ"

    // $ANTLR start "LT"
    [GrammarRule("LT")]
    private void mLT() {
    	try {
            int _type = LT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:81:13: ( '<' )
            // SWQL.g:81:15: '<'
            {
            	Match('<'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "LT"

    // $ANTLR start "GT"
    [GrammarRule("GT")]
    private void mGT() {
    	try {
            int _type = GT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:82:13: ( '>' )
            // SWQL.g:82:15: '>'
            {
            	Match('>'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "GT"

    // $ANTLR start "NE"
    [GrammarRule("NE")]
    private void mNE() {
    	try {
            int _type = NE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:83:13: ( '!=' | '^=' | '<>' )
            int alt16 = 3;
            switch ( ((IIntStream)input).LA(1) ) {
            case '!':
            	{
                alt16 = 1;
                }
                break;
            case '^':
            	{
                alt16 = 2;
                }
                break;
            case '<':
            	{
                alt16 = 3;
                }
                break;
            	default:
            	    throw new NoViableAltException("", 1, 0, input);
            }

            switch (alt16) 
            {
                case 1 :
                    // SWQL.g:83:15: '!='
                    {
                    	Match("!="); 


                    }
                    break;
                case 2 :
                    // SWQL.g:83:23: '^='
                    {
                    	Match("^="); 


                    }
                    break;
                case 3 :
                    // SWQL.g:83:31: '<>'
                    {
                    	Match("<>"); 


                    }
                    break;

            }
            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "NE"

    // $ANTLR start "LE"
    [GrammarRule("LE")]
    private void mLE() {
    	try {
            int _type = LE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:84:13: ( '<=' )
            // SWQL.g:84:15: '<='
            {
            	Match("<="); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "LE"

    // $ANTLR start "GE"
    [GrammarRule("GE")]
    private void mGE() {
    	try {
            int _type = GE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:85:13: ( '>=' )
            // SWQL.g:85:15: '>='
            {
            	Match(">="); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "GE"

    // $ANTLR start "COMMA"
    [GrammarRule("COMMA")]
    private void mCOMMA() {
    	try {
            int _type = COMMA;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:86:13: ( ',' )
            // SWQL.g:86:15: ','
            {
            	Match(','); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "COMMA"

    // $ANTLR start "OPEN"
    [GrammarRule("OPEN")]
    private void mOPEN() {
    	try {
            int _type = OPEN;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:87:13: ( '(' )
            // SWQL.g:87:15: '('
            {
            	Match('('); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "OPEN"

    // $ANTLR start "CLOSE"
    [GrammarRule("CLOSE")]
    private void mCLOSE() {
    	try {
            int _type = CLOSE;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:88:13: ( ')' )
            // SWQL.g:88:15: ')'
            {
            	Match(')'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "CLOSE"

    // $ANTLR start "OPEN_BRACKET"
    [GrammarRule("OPEN_BRACKET")]
    private void mOPEN_BRACKET() {
    	try {
            int _type = OPEN_BRACKET;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:89:13: ( '[' )
            // SWQL.g:89:15: '['
            {
            	Match('['); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "OPEN_BRACKET"

    // $ANTLR start "CLOSE_BRACKET"
    [GrammarRule("CLOSE_BRACKET")]
    private void mCLOSE_BRACKET() {
    	try {
            int _type = CLOSE_BRACKET;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:90:13: ( ']' )
            // SWQL.g:90:15: ']'
            {
            	Match(']'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "CLOSE_BRACKET"

    // $ANTLR start "CONCAT"
    [GrammarRule("CONCAT")]
    private void mCONCAT() {
    	try {
            int _type = CONCAT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:91:13: ( '||' )
            // SWQL.g:91:15: '||'
            {
            	Match("||"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "CONCAT"

    // $ANTLR start "PLUS"
    [GrammarRule("PLUS")]
    private void mPLUS() {
    	try {
            int _type = PLUS;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:92:13: ( '+' )
            // SWQL.g:92:15: '+'
            {
            	Match('+'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "PLUS"

    // $ANTLR start "MINUS"
    [GrammarRule("MINUS")]
    private void mMINUS() {
    	try {
            int _type = MINUS;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:93:13: ( '-' )
            // SWQL.g:93:15: '-'
            {
            	Match('-'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "MINUS"

    // $ANTLR start "STAR"
    [GrammarRule("STAR")]
    private void mSTAR() {
    	try {
            int _type = STAR;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:94:13: ( '*' )
            // SWQL.g:94:15: '*'
            {
            	Match('*'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "STAR"

    // $ANTLR start "DIV"
    [GrammarRule("DIV")]
    private void mDIV() {
    	try {
            int _type = DIV;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:95:13: ( '/' )
            // SWQL.g:95:15: '/'
            {
            	Match('/'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "DIV"

    // $ANTLR start "MODULO"
    [GrammarRule("MODULO")]
    private void mMODULO() {
    	try {
            int _type = MODULO;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:96:13: ( '%' )
            // SWQL.g:96:15: '%'
            {
            	Match('%'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "MODULO"

    // $ANTLR start "COLON"
    [GrammarRule("COLON")]
    private void mCOLON() {
    	try {
            int _type = COLON;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:97:13: ( ':' )
            // SWQL.g:97:15: ':'
            {
            	Match(':'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "COLON"

    // $ANTLR start "PARAM"
    [GrammarRule("PARAM")]
    private void mPARAM() {
    	try {
            int _type = PARAM;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:98:13: ( '@' ID_LETTER ( '0' .. '9' | ID_LETTER )* )
            // SWQL.g:98:15: '@' ID_LETTER ( '0' .. '9' | ID_LETTER )*
            {
            	Match('@'); 
            	mID_LETTER(); 
            	// SWQL.g:98:29: ( '0' .. '9' | ID_LETTER )*
            	do 
            	{
            	    int alt17 = 2;
            	    try 
            	    {
            	    	int LA17_0 = input.LA(1);

            	    	if ( ((LA17_0 >= '0' && LA17_0 <= '9') || (LA17_0 >= 'A' && LA17_0 <= 'Z') || LA17_0 == '_' || (LA17_0 >= 'a' && LA17_0 <= 'z') || (LA17_0 >= '\u0080' && LA17_0 <= '\uFFFE')) )
            	    	{
            	    	    alt17 = 1;
            	    	}


            	    }
            	    finally 
            	    {
            	    }
            		switch (alt17) 
            		{
            			case 1 :
            			    // SWQL.g:
            			    {
            			    	input.Consume();


            			    }
            			    break;

            			default:
            			    goto loop17;
            	    }
            	} while (true);

            	loop17:
            		;	// Stops C# compiler whining that label 'loop17' has no statements


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "PARAM"

    // $ANTLR start "BITWISENOT"
    [GrammarRule("BITWISENOT")]
    private void mBITWISENOT() {
    	try {
            int _type = BITWISENOT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:101:13: ( '~' )
            // SWQL.g:101:15: '~'
            {
            	Match('~'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "BITWISENOT"

    // $ANTLR start "BITWISEAND"
    [GrammarRule("BITWISEAND")]
    private void mBITWISEAND() {
    	try {
            int _type = BITWISEAND;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:102:13: ( '&' )
            // SWQL.g:102:15: '&'
            {
            	Match('&'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "BITWISEAND"

    // $ANTLR start "BITWISEOR"
    [GrammarRule("BITWISEOR")]
    private void mBITWISEOR() {
    	try {
            int _type = BITWISEOR;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:103:13: ( '|' )
            // SWQL.g:103:15: '|'
            {
            	Match('|'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "BITWISEOR"

    // $ANTLR start "IDENT"
    [GrammarRule("IDENT")]
    private void mIDENT() {
    	try {
            int _type = IDENT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:104:13: ( ID_START_LETTER ( '0' .. '9' | ID_LETTER )* | QUOTED_IDENT )
            int alt19 = 2;
            try 
            {
            	int LA19_0 = input.LA(1);

            	if ( ((LA19_0 >= 'A' && LA19_0 <= 'Z') || LA19_0 == '_' || (LA19_0 >= 'a' && LA19_0 <= 'z') || (LA19_0 >= '\u0080' && LA19_0 <= '\uFFFE')) )
            	{
            	    alt19 = 1;
            	}
            	else if ( (LA19_0 == '[') )
            	{
            	    alt19 = 2;
            	}
            	else 
            	{
            	    throw new NoViableAltException("", 4, 0, input);
            	}
            }
            finally 
            {
            }

            switch (alt19) 
            {
                case 1 :
                    // SWQL.g:104:15: ID_START_LETTER ( '0' .. '9' | ID_LETTER )*
                    {
                    	mID_START_LETTER(); 
                    	// SWQL.g:104:31: ( '0' .. '9' | ID_LETTER )*
                    	do 
                    	{
                    	    int alt18 = 2;
                    	    try 
                    	    {
                    	    	int LA18_0 = input.LA(1);

                    	    	if ( ((LA18_0 >= '0' && LA18_0 <= '9') || (LA18_0 >= 'A' && LA18_0 <= 'Z') || LA18_0 == '_' || (LA18_0 >= 'a' && LA18_0 <= 'z') || (LA18_0 >= '\u0080' && LA18_0 <= '\uFFFE')) )
                    	    	{
                    	    	    alt18 = 1;
                    	    	}


                    	    }
                    	    finally 
                    	    {
                    	    }
                    		switch (alt18) 
                    		{
                    			case 1 :
                    			    // SWQL.g:
                    			    {
                    			    	input.Consume();


                    			    }
                    			    break;

                    			default:
                    			    goto loop18;
                    	    }
                    	} while (true);

                    	loop18:
                    		;	// Stops C# compiler whining that label 'loop18' has no statements


                    }
                    break;
                case 2 :
                    // SWQL.g:105:15: QUOTED_IDENT
                    {
                    	mQUOTED_IDENT(); 

                    }
                    break;

            }
            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "IDENT"

    // $ANTLR start "QUOTED_IDENT"
    [GrammarRule("QUOTED_IDENT")]
    private void mQUOTED_IDENT() {
    	try {
            IToken idAny = null;

            // SWQL.g:108:15: ( '[' (idAny= ID_ANY_LETTER )* ']' ( ']' (idAny= ID_ANY_LETTER )* ']' )* )
            // SWQL.g:109:15: '[' (idAny= ID_ANY_LETTER )* ']' ( ']' (idAny= ID_ANY_LETTER )* ']' )*
            {
            	Match('['); 
            	 Text = ""; 
            	// SWQL.g:111:17: (idAny= ID_ANY_LETTER )*
            	do 
            	{
            	    int alt20 = 2;
            	    try 
            	    {
            	    	int LA20_0 = input.LA(1);

            	    	if ( ((LA20_0 >= '\u0000' && LA20_0 <= '\\') || (LA20_0 >= '^' && LA20_0 <= '\uFFFF')) )
            	    	{
            	    	    alt20 = 1;
            	    	}


            	    }
            	    finally 
            	    {
            	    }
            		switch (alt20) 
            		{
            			case 1 :
            			    // SWQL.g:
            			    {
            			    	int idAnyStart40 = CharIndex;
            			    	int idAnyStartLine40 = Line;
            			    	int idAnyStartCharPositionInLine40 = CharPositionInLine;
            			    	mID_ANY_LETTER(); 
            			    	idAny = new CommonToken(input, TokenTypes.Invalid, TokenChannels.Default, idAnyStart40, CharIndex - 1);
            			    	((CommonToken)idAny).Line = idAnyStartLine40;
            			    	((CommonToken)idAny).CharPositionInLine = idAnyStartCharPositionInLine40;
            			    	 Text = Text + (idAny != null ? idAny.Text : null); 


            			    }
            			    break;

            			default:
            			    goto loop20;
            	    }
            	} while (true);

            	loop20:
            		;	// Stops C# compiler whining that label 'loop20' has no statements

            	Match(']'); 
            	// SWQL.g:117:17: ( ']' (idAny= ID_ANY_LETTER )* ']' )*
            	do 
            	{
            	    int alt22 = 2;
            	    try 
            	    {
            	    	int LA22_0 = input.LA(1);

            	    	if ( (LA22_0 == ']') )
            	    	{
            	    	    alt22 = 1;
            	    	}


            	    }
            	    finally 
            	    {
            	    }
            		switch (alt22) 
            		{
            			case 1 :
            			    // SWQL.g:118:19: ']' (idAny= ID_ANY_LETTER )* ']'
            			    {
            			    	Match(']'); 
            			    	 Text = Text + "]"; 
            			    	// SWQL.g:120:21: (idAny= ID_ANY_LETTER )*
            			    	do 
            			    	{
            			    	    int alt21 = 2;
            			    	    try 
            			    	    {
            			    	    	int LA21_0 = input.LA(1);

            			    	    	if ( ((LA21_0 >= '\u0000' && LA21_0 <= '\\') || (LA21_0 >= '^' && LA21_0 <= '\uFFFF')) )
            			    	    	{
            			    	    	    alt21 = 1;
            			    	    	}


            			    	    }
            			    	    finally 
            			    	    {
            			    	    }
            			    		switch (alt21) 
            			    		{
            			    			case 1 :
            			    			    // SWQL.g:
            			    			    {
            			    			    	int idAnyStart55 = CharIndex;
            			    			    	int idAnyStartLine55 = Line;
            			    			    	int idAnyStartCharPositionInLine55 = CharPositionInLine;
            			    			    	mID_ANY_LETTER(); 
            			    			    	idAny = new CommonToken(input, TokenTypes.Invalid, TokenChannels.Default, idAnyStart55, CharIndex - 1);
            			    			    	((CommonToken)idAny).Line = idAnyStartLine55;
            			    			    	((CommonToken)idAny).CharPositionInLine = idAnyStartCharPositionInLine55;
            			    			    	 Text = Text + (idAny != null ? idAny.Text : null); 


            			    			    }
            			    			    break;

            			    			default:
            			    			    goto loop21;
            			    	    }
            			    	} while (true);

            			    	loop21:
            			    		;	// Stops C# compiler whining that label 'loop21' has no statements

            			    	Match(']'); 

            			    }
            			    break;

            			default:
            			    goto loop22;
            	    }
            	} while (true);

            	loop22:
            		;	// Stops C# compiler whining that label 'loop22' has no statements


            }
        }
        finally {
        }
    }
    // $ANTLR end "QUOTED_IDENT"

    // $ANTLR start "QUOTED_STRING"
    [GrammarRule("QUOTED_STRING")]
    private void mQUOTED_STRING() {
    	try {
            int _type = QUOTED_STRING;
    	    int _channel = DefaultTokenChannel;
            IToken literalT = null;

            // SWQL.g:124:13: ( '\\'' (literalT= LiteralText )? '\\'' ( '\\'' (literalT= LiteralText )? '\\'' )* )
            // SWQL.g:125:15: '\\'' (literalT= LiteralText )? '\\'' ( '\\'' (literalT= LiteralText )? '\\'' )*
            {
            	Match('\''); 
            	 Text = ""; 
            	// SWQL.g:127:17: (literalT= LiteralText )?
            	int alt23 = 2;
            	try 
            	{
            		int LA23_0 = input.LA(1);

            		if ( ((LA23_0 >= '\u0000' && LA23_0 <= '&') || (LA23_0 >= '(' && LA23_0 <= '\uFFFF')) )
            		{
            		    alt23 = 1;
            		}
            	}
            	finally 
            	{
            	}
            	switch (alt23) 
            	{
            	    case 1 :
            	        // SWQL.g:127:17: literalT= LiteralText
            	        {
            	        	int literalTStart71 = CharIndex;
            	        	int literalTStartLine71 = Line;
            	        	int literalTStartCharPositionInLine71 = CharPositionInLine;
            	        	mLiteralText(); 
            	        	literalT = new CommonToken(input, TokenTypes.Invalid, TokenChannels.Default, literalTStart71, CharIndex - 1);
            	        	((CommonToken)literalT).Line = literalTStartLine71;
            	        	((CommonToken)literalT).CharPositionInLine = literalTStartCharPositionInLine71;
            	        	 Text = (literalT != null ? literalT.Text : null); 


            	        }
            	        break;

            	}

            	Match('\''); 
            	// SWQL.g:130:17: ( '\\'' (literalT= LiteralText )? '\\'' )*
            	do 
            	{
            	    int alt25 = 2;
            	    try 
            	    {
            	    	int LA25_0 = input.LA(1);

            	    	if ( (LA25_0 == '\'') )
            	    	{
            	    	    alt25 = 1;
            	    	}


            	    }
            	    finally 
            	    {
            	    }
            		switch (alt25) 
            		{
            			case 1 :
            			    // SWQL.g:131:19: '\\'' (literalT= LiteralText )? '\\''
            			    {
            			    	Match('\''); 
            			    	 Text = Text + "'"; 
            			    	// SWQL.g:133:21: (literalT= LiteralText )?
            			    	int alt24 = 2;
            			    	try 
            			    	{
            			    		int LA24_0 = input.LA(1);

            			    		if ( ((LA24_0 >= '\u0000' && LA24_0 <= '&') || (LA24_0 >= '(' && LA24_0 <= '\uFFFF')) )
            			    		{
            			    		    alt24 = 1;
            			    		}
            			    	}
            			    	finally 
            			    	{
            			    	}
            			    	switch (alt24) 
            			    	{
            			    	    case 1 :
            			    	        // SWQL.g:133:21: literalT= LiteralText
            			    	        {
            			    	        	int literalTStart80 = CharIndex;
            			    	        	int literalTStartLine80 = Line;
            			    	        	int literalTStartCharPositionInLine80 = CharPositionInLine;
            			    	        	mLiteralText(); 
            			    	        	literalT = new CommonToken(input, TokenTypes.Invalid, TokenChannels.Default, literalTStart80, CharIndex - 1);
            			    	        	((CommonToken)literalT).Line = literalTStartLine80;
            			    	        	((CommonToken)literalT).CharPositionInLine = literalTStartCharPositionInLine80;
            			    	        	 Text = Text + (literalT != null ? literalT.Text : null); 


            			    	        }
            			    	        break;

            			    	}

            			    	Match('\''); 

            			    }
            			    break;

            			default:
            			    goto loop25;
            	    }
            	} while (true);

            	loop25:
            		;	// Stops C# compiler whining that label 'loop25' has no statements


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "QUOTED_STRING"

    // $ANTLR start "LiteralText"
    [GrammarRule("LiteralText")]
    private void mLiteralText() {
    	try {
            // SWQL.g:135:13: ( (~ ( '\\'' ) )+ )
            // SWQL.g:136:15: (~ ( '\\'' ) )+
            {
            	// SWQL.g:136:15: (~ ( '\\'' ) )+
            	int cnt26 = 0;
            	do 
            	{
            	    int alt26 = 2;
            	    try 
            	    {
            	    	int LA26_0 = input.LA(1);

            	    	if ( ((LA26_0 >= '\u0000' && LA26_0 <= '&') || (LA26_0 >= '(' && LA26_0 <= '\uFFFF')) )
            	    	{
            	    	    alt26 = 1;
            	    	}


            	    }
            	    finally 
            	    {
            	    }
            		switch (alt26) 
            		{
            			case 1 :
            			    // SWQL.g:
            			    {
            			    	input.Consume();


            			    }
            			    break;

            			default:
            			    if (cnt26 >= 1) goto loop26;
            		            EarlyExitException eee26 =
            		                new EarlyExitException(11, input);
            		            throw eee26;
            	    }
            	    cnt26++;
            	} while (true);

            	loop26:
            		;	// Stops C# compiler whining that label 'loop26' has no statements


            }
        }
        finally {
        }
    }
    // $ANTLR end "LiteralText"

    // $ANTLR start "ESCqs"
    [GrammarRule("ESCqs")]
    private void mESCqs() {
    	try {
            // SWQL.g:139:13: ( '\\'' '\\'' )
            // SWQL.g:139:15: '\\'' '\\''
            {
            	Match('\''); 
            	Match('\''); 

            }
        }
        finally {
        }
    }
    // $ANTLR end "ESCqs"

    // $ANTLR start "WS"
    [GrammarRule("WS")]
    private void mWS() {
    	try {
            int _type = WS;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:143:13: ( ( ' ' | '\\t' | '\\r' | '\\n' )+ )
            // SWQL.g:144:15: ( ' ' | '\\t' | '\\r' | '\\n' )+
            {
            	// SWQL.g:144:15: ( ' ' | '\\t' | '\\r' | '\\n' )+
            	int cnt27 = 0;
            	do 
            	{
            	    int alt27 = 2;
            	    try 
            	    {
            	    	int LA27_0 = input.LA(1);

            	    	if ( ((LA27_0 >= '\t' && LA27_0 <= '\n') || LA27_0 == '\r' || LA27_0 == ' ') )
            	    	{
            	    	    alt27 = 1;
            	    	}


            	    }
            	    finally 
            	    {
            	    }
            		switch (alt27) 
            		{
            			case 1 :
            			    // SWQL.g:
            			    {
            			    	input.Consume();


            			    }
            			    break;

            			default:
            			    if (cnt27 >= 1) goto loop27;
            		            EarlyExitException eee27 =
            		                new EarlyExitException(12, input);
            		            throw eee27;
            	    }
            	    cnt27++;
            	} while (true);

            	loop27:
            		;	// Stops C# compiler whining that label 'loop27' has no statements

            	 Skip(); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "WS"

    // $ANTLR start "COMMENT"
    [GrammarRule("COMMENT")]
    private void mCOMMENT() {
    	try {
            int _type = COMMENT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:146:13: ( '--' ~ ( '\\r' | '\\n' )* )
            // SWQL.g:147:15: '--' ~ ( '\\r' | '\\n' )*
            {
            	Match("--"); 

            	// SWQL.g:148:15: ( ~ ( '\\r' | '\\n' ) )*
            	do 
            	{
            	    int alt28 = 2;
            	    try 
            	    {
            	    	int LA28_0 = input.LA(1);

            	    	if ( ((LA28_0 >= '\u0000' && LA28_0 <= '\t') || (LA28_0 >= '\u000B' && LA28_0 <= '\f') || (LA28_0 >= '\u000E' && LA28_0 <= '\uFFFF')) )
            	    	{
            	    	    alt28 = 1;
            	    	}


            	    }
            	    finally 
            	    {
            	    }
            		switch (alt28) 
            		{
            			case 1 :
            			    // SWQL.g:
            			    {
            			    	input.Consume();


            			    }
            			    break;

            			default:
            			    goto loop28;
            	    }
            	} while (true);

            	loop28:
            		;	// Stops C# compiler whining that label 'loop28' has no statements

            	 Skip(); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "COMMENT"

    // $ANTLR start "ID_LETTER"
    [GrammarRule("ID_LETTER")]
    private void mID_LETTER() {
    	try {
            // SWQL.g:151:13: ( '0' .. '9' | 'A' .. 'Z' | '_' | 'a' .. 'z' | '\\u0080' .. '\\ufffe' )
            // SWQL.g:
            {
            	if ( (input.LA(1) >= '0' && input.LA(1) <= '9') || (input.LA(1) >= 'A' && input.LA(1) <= 'Z') || input.LA(1) == '_' || (input.LA(1) >= 'a' && input.LA(1) <= 'z') || (input.LA(1) >= '\u0080' && input.LA(1) <= '\uFFFE') ) 
            	{
            	    input.Consume();

            	}
            	else 
            	{
            	    MismatchedSetException mse = new MismatchedSetException(null,input);
            	    Recover(mse);
            	    throw mse;
            	}


            }
        }
        finally {
        }
    }
    // $ANTLR end "ID_LETTER"

    // $ANTLR start "NUM_INT"
    [GrammarRule("NUM_INT")]
    private void mNUM_INT() {
    	try {
            int _type = NUM_INT;
    	    int _channel = DefaultTokenChannel;
            // SWQL.g:154:13: ( ( DIGIT )+ )
            // SWQL.g:155:15: ( DIGIT )+
            {
            	// SWQL.g:155:15: ( DIGIT )+
            	int cnt29 = 0;
            	do 
            	{
            	    int alt29 = 2;
            	    try 
            	    {
            	    	int LA29_0 = input.LA(1);

            	    	if ( ((LA29_0 >= '0' && LA29_0 <= '9')) )
            	    	{
            	    	    alt29 = 1;
            	    	}


            	    }
            	    finally 
            	    {
            	    }
            		switch (alt29) 
            		{
            			case 1 :
            			    // SWQL.g:
            			    {
            			    	input.Consume();


            			    }
            			    break;

            			default:
            			    if (cnt29 >= 1) goto loop29;
            		            EarlyExitException eee29 =
            		                new EarlyExitException(14, input);
            		            throw eee29;
            	    }
            	    cnt29++;
            	} while (true);

            	loop29:
            		;	// Stops C# compiler whining that label 'loop29' has no statements


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "NUM_INT"

    // $ANTLR start "NUM_FLOAT"
    [GrammarRule("NUM_FLOAT")]
    private void mNUM_FLOAT() {
    	try {
            int _type = NUM_FLOAT;
    	    int _channel = DefaultTokenChannel;
            int alt33 = 2;
            try 
            {
            alt33 = PredictNumFloat();
            }
            catch (NoViableAltException nvae) 
            {
            	throw;
            }
            switch (alt33) 
            {
                case 1 :
                    // SWQL.g:159:15: NUM_INT '.' NUM_INT ( Exponent )?
                    {
                    	mNUM_INT(); 
                    	Match('.'); 
                    	mNUM_INT(); 
                    	// SWQL.g:159:35: ( Exponent )?
                    	int alt30 = 2;
                    	try 
                    	{
                    		int LA30_0 = input.LA(1);

                    		if ( (LA30_0 == 'e' || LA30_0 == 'E') )
                    		{
                    		    alt30 = 1;
                    		}
                    	}
                    	finally 
                    	{
                    	}
                    	switch (alt30) 
                    	{
                    	    case 1 :
                    	        // SWQL.g:159:35: Exponent
                    	        {
                    	        	mExponent(); 

                    	        }
                    	        break;

                    	}


                    }
                    break;
                case 2 :
                    // SWQL.g:160:15: NUM_INT Exponent
                    {
                    	mNUM_INT(); 
                    	mExponent(); 

                    }
                    break;

            }
            state.type = _type;
            state.channel = _channel;
        }
        finally {
        }
    }
    // $ANTLR end "NUM_FLOAT"

    // $ANTLR start "Exponent"
    [GrammarRule("Exponent")]
    private void mExponent() {
    	try {
            // SWQL.g:164:13: ( ( 'e' | 'E' ) ( '+' | '-' )? ( DIGIT )+ )
            // SWQL.g:165:15: ( 'e' | 'E' ) ( '+' | '-' )? ( DIGIT )+
            {
            	if ( input.LA(1) == 'e' || input.LA(1) == 'E' ) 
            	{
            	    input.Consume();

            	}
            	else 
            	{
            	    MismatchedSetException mse = new MismatchedSetException(null,input);
            	    Recover(mse);
            	    throw mse;
            	}

            	// SWQL.g:165:29: ( '+' | '-' )?
            	int alt31 = 2;
            	try 
            	{
            		int LA31_0 = input.LA(1);

            		if ( (LA31_0 == '+' || LA31_0 == '-') )
            		{
            		    alt31 = 1;
            		}
            	}
            	finally 
            	{
            	}
            	switch (alt31) 
            	{
            	    case 1 :
            	        // SWQL.g:
            	        {
            	        	input.Consume();


            	        }
            	        break;

            	}

            	// SWQL.g:165:41: ( DIGIT )+
            	int cnt32 = 0;
            	do 
            	{
            	    int alt32 = 2;
            	    try 
            	    {
            	    	int LA32_0 = input.LA(1);

            	    	if ( ((LA32_0 >= '0' && LA32_0 <= '9')) )
            	    	{
            	    	    alt32 = 1;
            	    	}


            	    }
            	    finally 
            	    {
            	    }
            		switch (alt32) 
            		{
            			case 1 :
            			    // SWQL.g:
            			    {
            			    	input.Consume();


            			    }
            			    break;

            			default:
            			    if (cnt32 >= 1) goto loop32;
            		            EarlyExitException eee32 =
            		                new EarlyExitException(18, input);
            		            throw eee32;
            	    }
            	    cnt32++;
            	} while (true);

            	loop32:
            		;	// Stops C# compiler whining that label 'loop32' has no statements


            }
        }
        finally {
        }
    }
    // $ANTLR end "Exponent"

    // $ANTLR start "DIGIT"
    [GrammarRule("DIGIT")]
    private void mDIGIT() {
    	try {
            // SWQL.g:168:13: ( '0' .. '9' )
            // SWQL.g:
            {
            	if ( (input.LA(1) >= '0' && input.LA(1) <= '9') ) 
            	{
            	    input.Consume();

            	}
            	else 
            	{
            	    MismatchedSetException mse = new MismatchedSetException(null,input);
            	    Recover(mse);
            	    throw mse;
            	}


            }
        }
        finally {
        }
    }
    // $ANTLR end "DIGIT"

    // $ANTLR start "ID_START_LETTER"
    [GrammarRule("ID_START_LETTER")]
    private void mID_START_LETTER() {
    	try {
            // SWQL.g:171:13: ( 'A' .. 'Z' | '_' | 'a' .. 'z' | '\\u0080' .. '\\ufffe' )
            // SWQL.g:
            {
            	if ( (input.LA(1) >= 'A' && input.LA(1) <= 'Z') || input.LA(1) == '_' || (input.LA(1) >= 'a' && input.LA(1) <= 'z') || (input.LA(1) >= '\u0080' && input.LA(1) <= '\uFFFE') ) 
            	{
            	    input.Consume();

            	}
            	else 
            	{
            	    MismatchedSetException mse = new MismatchedSetException(null,input);
            	    Recover(mse);
            	    throw mse;
            	}


            }
        }
        finally {
        }
    }
    // $ANTLR end "ID_START_LETTER"

    // $ANTLR start "ID_ANY_LETTER"
    [GrammarRule("ID_ANY_LETTER")]
    private void mID_ANY_LETTER() {
    	try {
            // SWQL.g:174:13: ( '\\u0000' .. '\\\\' | '^' .. '\\uffff' )
            // SWQL.g:
            {
            	if ( (input.LA(1) >= '\u0000' && input.LA(1) <= '\\') || (input.LA(1) >= '^' && input.LA(1) <= '\uFFFF') ) 
            	{
            	    input.Consume();

            	}
            	else 
            	{
            	    MismatchedSetException mse = new MismatchedSetException(null,input);
            	    Recover(mse);
            	    throw mse;
            	}


            }
        }
        finally {
        }
    }
    // $ANTLR end "ID_ANY_LETTER"

    override public void mTokens() // throws RecognitionException 
    {
        // SWQL.g:1:8: ( ALL | AND | ANY | AS | ASCENDING | AUTO | AVG | BETWEEN | CASE | CLASS | COUNT | DESCENDING | DISTINCT | DOT | ELSE | END | EXISTS | FALSE | FROM | FULL | HAVING | IN | INNER | INTO | IS | ISA | JOIN | LEFT | LIKE | LIMITATION | MAX | MIN | NOT | NULL | ON | OR | OUTER | RAW | RETURN | RIGHT | ROWS | SELECT | SET | SOME | SUM | THEN | TO | TOP | TRUE | UNION | WHEN | WHERE | WITH | XML | T__121 | T__122 | T__123 | T__124 | T__125 | T__126 | EQ | LT | GT | NE | LE | GE | COMMA | OPEN | CLOSE | OPEN_BRACKET | CLOSE_BRACKET | CONCAT | PLUS | MINUS | STAR | DIV | MODULO | COLON | PARAM | BITWISENOT | BITWISEAND | BITWISEOR | IDENT | QUOTED_STRING | WS | COMMENT | NUM_INT | NUM_FLOAT )
        int alt34 = 88;
        try 
    	{
    	alt34 = PredictTokens();
    	}
    	catch (NoViableAltException nvae) 
    	{
    		throw;
    	}
        switch (alt34) 
        {
            case 1 :
                // SWQL.g:1:10: ALL
                {
                	mALL(); 

                }
                break;
            case 2 :
                // SWQL.g:1:14: AND
                {
                	mAND(); 

                }
                break;
            case 3 :
                // SWQL.g:1:18: ANY
                {
                	mANY(); 

                }
                break;
            case 4 :
                // SWQL.g:1:22: AS
                {
                	mAS(); 

                }
                break;
            case 5 :
                // SWQL.g:1:25: ASCENDING
                {
                	mASCENDING(); 

                }
                break;
            case 6 :
                // SWQL.g:1:35: AUTO
                {
                	mAUTO(); 

                }
                break;
            case 7 :
                // SWQL.g:1:40: AVG
                {
                	mAVG(); 

                }
                break;
            case 8 :
                // SWQL.g:1:44: BETWEEN
                {
                	mBETWEEN(); 

                }
                break;
            case 9 :
                // SWQL.g:1:52: CASE
                {
                	mCASE(); 

                }
                break;
            case 10 :
                // SWQL.g:1:57: CLASS
                {
                	mCLASS(); 

                }
                break;
            case 11 :
                // SWQL.g:1:63: COUNT
                {
                	mCOUNT(); 

                }
                break;
            case 12 :
                // SWQL.g:1:69: DESCENDING
                {
                	mDESCENDING(); 

                }
                break;
            case 13 :
                // SWQL.g:1:80: DISTINCT
                {
                	mDISTINCT(); 

                }
                break;
            case 14 :
                // SWQL.g:1:89: DOT
                {
                	mDOT(); 

                }
                break;
            case 15 :
                // SWQL.g:1:93: ELSE
                {
                	mELSE(); 

                }
                break;
            case 16 :
                // SWQL.g:1:98: END
                {
                	mEND(); 

                }
                break;
            case 17 :
                // SWQL.g:1:102: EXISTS
                {
                	mEXISTS(); 

                }
                break;
            case 18 :
                // SWQL.g:1:109: FALSE
                {
                	mFALSE(); 

                }
                break;
            case 19 :
                // SWQL.g:1:115: FROM
                {
                	mFROM(); 

                }
                break;
            case 20 :
                // SWQL.g:1:120: FULL
                {
                	mFULL(); 

                }
                break;
            case 21 :
                // SWQL.g:1:125: HAVING
                {
                	mHAVING(); 

                }
                break;
            case 22 :
                // SWQL.g:1:132: IN
                {
                	mIN(); 

                }
                break;
            case 23 :
                // SWQL.g:1:135: INNER
                {
                	mINNER(); 

                }
                break;
            case 24 :
                // SWQL.g:1:141: INTO
                {
                	mINTO(); 

                }
                break;
            case 25 :
                // SWQL.g:1:146: IS
                {
                	mIS(); 

                }
                break;
            case 26 :
                // SWQL.g:1:149: ISA
                {
                	mISA(); 

                }
                break;
            case 27 :
                // SWQL.g:1:153: JOIN
                {
                	mJOIN(); 

                }
                break;
            case 28 :
                // SWQL.g:1:158: LEFT
                {
                	mLEFT(); 

                }
                break;
            case 29 :
                // SWQL.g:1:163: LIKE
                {
                	mLIKE(); 

                }
                break;
            case 30 :
                // SWQL.g:1:168: LIMITATION
                {
                	mLIMITATION(); 

                }
                break;
            case 31 :
                // SWQL.g:1:179: MAX
                {
                	mMAX(); 

                }
                break;
            case 32 :
                // SWQL.g:1:183: MIN
                {
                	mMIN(); 

                }
                break;
            case 33 :
                // SWQL.g:1:187: NOT
                {
                	mNOT(); 

                }
                break;
            case 34 :
                // SWQL.g:1:191: NULL
                {
                	mNULL(); 

                }
                break;
            case 35 :
                // SWQL.g:1:196: ON
                {
                	mON(); 

                }
                break;
            case 36 :
                // SWQL.g:1:199: OR
                {
                	mOR(); 

                }
                break;
            case 37 :
                // SWQL.g:1:202: OUTER
                {
                	mOUTER(); 

                }
                break;
            case 38 :
                // SWQL.g:1:208: RAW
                {
                	mRAW(); 

                }
                break;
            case 39 :
                // SWQL.g:1:212: RETURN
                {
                	mRETURN(); 

                }
                break;
            case 40 :
                // SWQL.g:1:219: RIGHT
                {
                	mRIGHT(); 

                }
                break;
            case 41 :
                // SWQL.g:1:225: ROWS
                {
                	mROWS(); 

                }
                break;
            case 42 :
                // SWQL.g:1:230: SELECT
                {
                	mSELECT(); 

                }
                break;
            case 43 :
                // SWQL.g:1:237: SET
                {
                	mSET(); 

                }
                break;
            case 44 :
                // SWQL.g:1:241: SOME
                {
                	mSOME(); 

                }
                break;
            case 45 :
                // SWQL.g:1:246: SUM
                {
                	mSUM(); 

                }
                break;
            case 46 :
                // SWQL.g:1:250: THEN
                {
                	mTHEN(); 

                }
                break;
            case 47 :
                // SWQL.g:1:255: TO
                {
                	mTO(); 

                }
                break;
            case 48 :
                // SWQL.g:1:258: TOP
                {
                	mTOP(); 

                }
                break;
            case 49 :
                // SWQL.g:1:262: TRUE
                {
                	mTRUE(); 

                }
                break;
            case 50 :
                // SWQL.g:1:267: UNION
                {
                	mUNION(); 

                }
                break;
            case 51 :
                // SWQL.g:1:273: WHEN
                {
                	mWHEN(); 

                }
                break;
            case 52 :
                // SWQL.g:1:278: WHERE
                {
                	mWHERE(); 

                }
                break;
            case 53 :
                // SWQL.g:1:284: WITH
                {
                	mWITH(); 

                }
                break;
            case 54 :
                // SWQL.g:1:289: XML
                {
                	mXML(); 

                }
                break;
            case 55 :
                // SWQL.g:1:293: T__121
                {
                	mT__121(); 

                }
                break;
            case 56 :
                // SWQL.g:1:300: T__122
                {
                	mT__122(); 

                }
                break;
            case 57 :
                // SWQL.g:1:307: T__123
                {
                	mT__123(); 

                }
                break;
            case 58 :
                // SWQL.g:1:314: T__124
                {
                	mT__124(); 

                }
                break;
            case 59 :
                // SWQL.g:1:321: T__125
                {
                	mT__125(); 

                }
                break;
            case 60 :
                // SWQL.g:1:328: T__126
                {
                	mT__126(); 

                }
                break;
            case 61 :
                // SWQL.g:1:335: EQ
                {
                	mEQ(); 

                }
                break;
            case 62 :
                // SWQL.g:1:338: LT
                {
                	mLT(); 

                }
                break;
            case 63 :
                // SWQL.g:1:341: GT
                {
                	mGT(); 

                }
                break;
            case 64 :
                // SWQL.g:1:344: NE
                {
                	mNE(); 

                }
                break;
            case 65 :
                // SWQL.g:1:347: LE
                {
                	mLE(); 

                }
                break;
            case 66 :
                // SWQL.g:1:350: GE
                {
                	mGE(); 

                }
                break;
            case 67 :
                // SWQL.g:1:353: COMMA
                {
                	mCOMMA(); 

                }
                break;
            case 68 :
                // SWQL.g:1:359: OPEN
                {
                	mOPEN(); 

                }
                break;
            case 69 :
                // SWQL.g:1:364: CLOSE
                {
                	mCLOSE(); 

                }
                break;
            case 70 :
                // SWQL.g:1:370: OPEN_BRACKET
                {
                	mOPEN_BRACKET(); 

                }
                break;
            case 71 :
                // SWQL.g:1:383: CLOSE_BRACKET
                {
                	mCLOSE_BRACKET(); 

                }
                break;
            case 72 :
                // SWQL.g:1:397: CONCAT
                {
                	mCONCAT(); 

                }
                break;
            case 73 :
                // SWQL.g:1:404: PLUS
                {
                	mPLUS(); 

                }
                break;
            case 74 :
                // SWQL.g:1:409: MINUS
                {
                	mMINUS(); 

                }
                break;
            case 75 :
                // SWQL.g:1:415: STAR
                {
                	mSTAR(); 

                }
                break;
            case 76 :
                // SWQL.g:1:420: DIV
                {
                	mDIV(); 

                }
                break;
            case 77 :
                // SWQL.g:1:424: MODULO
                {
                	mMODULO(); 

                }
                break;
            case 78 :
                // SWQL.g:1:431: COLON
                {
                	mCOLON(); 

                }
                break;
            case 79 :
                // SWQL.g:1:437: PARAM
                {
                	mPARAM(); 

                }
                break;
            case 80 :
                // SWQL.g:1:443: BITWISENOT
                {
                	mBITWISENOT(); 

                }
                break;
            case 81 :
                // SWQL.g:1:454: BITWISEAND
                {
                	mBITWISEAND(); 

                }
                break;
            case 82 :
                // SWQL.g:1:465: BITWISEOR
                {
                	mBITWISEOR(); 

                }
                break;
            case 83 :
                // SWQL.g:1:475: IDENT
                {
                	mIDENT(); 

                }
                break;
            case 84 :
                // SWQL.g:1:481: QUOTED_STRING
                {
                	mQUOTED_STRING(); 

                }
                break;
            case 85 :
                // SWQL.g:1:495: WS
                {
                	mWS(); 

                }
                break;
            case 86 :
                // SWQL.g:1:498: COMMENT
                {
                	mCOMMENT(); 

                }
                break;
            case 87 :
                // SWQL.g:1:506: NUM_INT
                {
                	mNUM_INT(); 

                }
                break;
            case 88 :
                // SWQL.g:1:514: NUM_FLOAT
                {
                	mNUM_FLOAT(); 

                }
                break;

        }

    }


    override protected void InitDFAs()
    {
        base.InitDFAs();
    }

    // The encoded tables of DFA16 and DFA19 do not unpack (their type initializers throw), so the
    // two decisions are predicted from the input here instead: the longest token wins, and a word
    // that is exactly a keyword literal is that keyword, as ANTLR resolves literals against IDENT.
    private static readonly int[] TokensAlts = {
        ALL, AND, ANY, AS, ASCENDING, AUTO, AVG, BETWEEN, CASE, CLASS, COUNT, DESCENDING, DISTINCT, DOT, ELSE,
        END, EXISTS, FALSE, FROM, FULL, HAVING, IN, INNER, INTO, IS, ISA, JOIN, LEFT, LIKE, LIMITATION, MAX, MIN,
        NOT, NULL, ON, OR, OUTER, RAW, RETURN, RIGHT, ROWS, SELECT, SET, SOME, SUM, THEN, TO, TOP, TRUE, UNION,
        WHEN, WHERE, WITH, XML, T__121, T__122, T__123, T__124, T__125, T__126, EQ, LT, GT, NE, LE, GE, COMMA,
        OPEN, CLOSE, OPEN_BRACKET, CLOSE_BRACKET, CONCAT, PLUS, MINUS, STAR, DIV, MODULO, COLON, PARAM,
        BITWISENOT, BITWISEAND, BITWISEOR, IDENT, QUOTED_STRING, WS, COMMENT, NUM_INT, NUM_FLOAT };

    private static readonly System.Collections.Generic.Dictionary<string, int> Keywords =
        new System.Collections.Generic.Dictionary<string, int> {
        { "all", ALL }, { "and", AND }, { "any", ANY }, { "as", AS }, { "asc", ASCENDING }, { "auto", AUTO },
        { "avg", AVG }, { "between", BETWEEN }, { "case", CASE }, { "class", CLASS }, { "count", COUNT },
        { "desc", DESCENDING }, { "distinct", DISTINCT }, { "else", ELSE }, { "end", END }, { "exists", EXISTS },
        { "false", FALSE }, { "from", FROM }, { "full", FULL }, { "having", HAVING }, { "in", IN },
        { "inner", INNER }, { "into", INTO }, { "is", IS }, { "isa", ISA }, { "join", JOIN }, { "left", LEFT },
        { "like", LIKE }, { "limitation", LIMITATION }, { "max", MAX }, { "min", MIN }, { "not", NOT },
        { "null", NULL }, { "on", ON }, { "or", OR }, { "outer", OUTER }, { "raw", RAW }, { "return", RETURN },
        { "right", RIGHT }, { "rows", ROWS }, { "select", SELECT }, { "set", SET }, { "some", SOME },
        { "sum", SUM }, { "then", THEN }, { "to", TO }, { "top", TOP }, { "true", TRUE }, { "union", UNION },
        { "when", WHEN }, { "where", WHERE }, { "with", WITH }, { "xml", XML }, { "ascending", T__121 },
        { "by", T__122 }, { "descending", T__123 }, { "group", T__124 }, { "order", T__125 }, { "percent", T__126 } };

    private static bool IsIdLetter(int c)
    {
        return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || c == '_' || (c >= 'a' && c <= 'z') || (c >= '\u0080' && c <= '\uFFFE');
    }

    private int PredictTokens()
    {
        int c = input.LA(1);
        int c2 = input.LA(2);
        int type;
        if (IsIdLetter(c) && !(c >= '0' && c <= '9'))
        {
            var word = new System.Text.StringBuilder();
            for (int i = 1; IsIdLetter(input.LA(i)); i++)
                word.Append((char)input.LA(i));
            if (!Keywords.TryGetValue(word.ToString(), out type))
                type = IDENT;
        }
        else if (c >= '0' && c <= '9')
        {
            int i = 1;
            while (input.LA(i) >= '0' && input.LA(i) <= '9') i++;
            bool fraction = input.LA(i) == '.' && input.LA(i + 1) >= '0' && input.LA(i + 1) <= '9';
            bool exponent = (input.LA(i) == 'e' || input.LA(i) == 'E') && ((input.LA(i + 1) >= '0' && input.LA(i + 1) <= '9')
                || ((input.LA(i + 1) == '+' || input.LA(i + 1) == '-') && input.LA(i + 2) >= '0' && input.LA(i + 2) <= '9'));
            type = fraction || exponent ? NUM_FLOAT : NUM_INT;
        }
        else
        {
            switch (c)
            {
            case '.': type = DOT; break;
            case '=': type = EQ; break;
            case '<': type = c2 == '=' ? LE : c2 == '>' ? NE : LT; break;
            case '>': type = c2 == '=' ? GE : GT; break;
            case '!': case '^': type = NE; break;
            case ',': type = COMMA; break;
            case '(': type = OPEN; break;
            case ')': type = CLOSE; break;
            case '[':
                type = OPEN_BRACKET;
                for (int i = 2; input.LA(i) != EOF; i++)
                    if (input.LA(i) == ']') { type = IDENT; break; }
                break;
            case ']': type = CLOSE_BRACKET; break;
            case '|': type = c2 == '|' ? CONCAT : BITWISEOR; break;
            case '+': type = PLUS; break;
            case '-': type = c2 == '-' ? COMMENT : MINUS; break;
            case '*': type = STAR; break;
            case '/': type = DIV; break;
            case '%': type = MODULO; break;
            case ':': type = COLON; break;
            case '@': type = PARAM; break;
            case '~': type = BITWISENOT; break;
            case '&': type = BITWISEAND; break;
            case '\'': type = QUOTED_STRING; break;
            case ' ': case '\t': case '\r': case '\n': type = WS; break;
            default:
                throw new NoViableAltException("", 19, 0, input);
            }
        }
        return System.Array.IndexOf(TokensAlts, type) + 1;
    }

    // NUM_FLOAT : NUM_INT '.' NUM_INT ( Exponent )? | NUM_INT Exponent ;
    private int PredictNumFloat()
    {
        int i = 1;
        while (input.LA(i) >= '0' && input.LA(i) <= '9') i++;
        return input.LA(i) == '.' ? 1 : 2;
    }

    private int SpecialStateTransition19(DFA dfa, int s, IIntStream _input)
    {
    	IIntStream input = _input;
    	int _s = s;
        switch (s)
        {
               	case 0 : 
               		int LA19_0 = input.LA(1);

               		s = -1;
               		if ( (LA19_0 >= '\u0000' && LA19_0 <= '\uFFFF') )
               		{
               		    s = 42;
               		}
               		else 
               		{
               		    s = 97;
               		}

               		if ( s >= 0 ) return s;
               		break;
        }
        NoViableAltException nvae = new NoViableAltException(dfa.Description, 19, _s, input);
        dfa.Error(nvae);
        throw nvae;
    }
    
    private class DFA16 : DFA
    {
        private const string DFA16_eotS =
            "\u0004\uFFFF";
        private const string DFA16_eofS =
            "\u0004\uFFFF";
        private const string DFA16_minS =
            "\u0002\x00\u0002\uFFFF";
        private const string DFA16_maxS =
            "\u0002\ufffe\u0002\uFFFF";
        private const string DFA16_acceptS =
            "\u0002\uFFFF\u0001\u0002\u0001\u0001";
        private const string DFA16_specialS =
            "\u0004\uFFFF}>";
        private static readonly string[] DFA16_transitionS =
            {
                "\n\u0001",
                "\u0001\u0002\u000c\uFFFF\u0001\u0002\u0002\uFFFF\u0001\u0002\u0012\uFFFF"+
                "\u0001\u0002",
                "",
                ""
            };

        private static readonly short[] DFA16_eot = DFA.UnpackEncodedString(DFA16_eotS);
        private static readonly short[] DFA16_eof = DFA.UnpackEncodedString(DFA16_eofS);
        private static readonly char[] DFA16_min = DFA.UnpackEncodedStringToUnsignedChars(DFA16_minS);
        private static readonly char[] DFA16_max = DFA.UnpackEncodedStringToUnsignedChars(DFA16_maxS);
        private static readonly short[] DFA16_accept = DFA.UnpackEncodedString(DFA16_acceptS);
        private static readonly short[] DFA16_special = DFA.UnpackEncodedString(DFA16_specialS);
        private static readonly short[][] DFA16_transition;

        static DFA16()
        {
            int numStates = DFA16_transitionS.Length;
            DFA16_transition = new short[numStates][];
            for ( int i=0; i < numStates; i++ )
            {
            	DFA16_transition[i] = DFA.UnpackEncodedString(DFA16_transitionS[i]);
            }
        }

        public DFA16( BaseRecognizer recognizer )
        {
            this.recognizer = recognizer;
            this.decisionNumber = 16;
            this.eot = DFA16_eot;
            this.eof = DFA16_eof;
            this.min = DFA16_min;
            this.max = DFA16_max;
            this.accept = DFA16_accept;
            this.special = DFA16_special;
            this.transition = DFA16_transition;
        }

        override public string Description { get { return "611:1: NUM_FLOAT : ( NUM_INT '.' NUM_INT ( Exponent )? | NUM_INT Exponent );"; } }

        public override void Error(NoViableAltException nvae)
        {

        }
    }
    private class DFA19 : DFA
    {
        private const string DFA19_eotS =
            "\uFFFF";
        private const string DFA19_eofS =
            "\u0125\uFFFF";
        private const string DFA19_minS =
            "\u0001\u0009\u0001\u006c\u0002\uFFFF\u0001\u006c\u0002\uFFFF\u0001\u006c\u0001"+
            "\u0065\u0001\uFFFF\u0001\u0009\u0001\x00\u0001\uFFFF\u0002\x00\u0001\uFFFF\u0001\u0073\u0001"+
            "\u006e\u0001\uFFFF\u0001\u006e\u0003\uFFFF\u0001\u0073\u0001\uFFFF\u0001\u006f\u0001"+
            "\u0074\u0004\uFFFF\u0001\u006d\u0001\uFFFF\u0002\u0069\u0001\uFFFF\u0001\u0066\u0001"+
            "\u0065\u0001\u0074\u0001\x00\u0001\uFFFF\u0001\x00\u0002\uFFFF\u0001\x00\u0001\uFFFF"+
            "\u0001\u0075\u0001\u006e\u0001\u0069\u0001\x00\u0001\u006e\u0001\u0074\u0001\u0073"+
            "\u0001\x00\u0001\u006e\u0001\u006f\u0001\u0069\u0001\x00\u0001\u0066\u0001\u0065"+
            "\u0001\x00\u0001\u006c\u0003\uFFFF\u0001\x00\u0001\uFFFF\u0001\u0063\u0001\uFFFF"+
            "\u0001\u0074\u0001\uFFFF\u0001\x00\u0001\u0061\u0001\x00\u0001\uFFFF\u0001\x00\u0002"+
            "\u0074\u0001\u006e\u0001\x00\u0001\uFFFF\u0001\x00\u0001\u006b\u0001\x00\u0001\uFFFF"+
            "\u0001\x00\u0001\u006f\u0001\uFFFF\u0001\u006f\u0001\uFFFF\u0001\u0075\u0001\uFFFF"+
            "\u0001\x00\u0001\u006e\u0001\u0063\u0002\x00\u0001\u006e\u0001\x00\u0002\u0065\u0001"+
            "\uFFFF\u0001\u0073\u0001\uFFFF\u0001\x00\u0001\u0073\u0001\uFFFF\u0001\u0069\u0001"+
            "\uFFFF\u0001\x00\u0001\u0074\u0001\u0074\u0001\uFFFF\u0001\x00\u0001\u006e\u0001"+
            "\u006b\u0001\x00\u0001\uFFFF\u0001\u0074\u0001\uFFFF\u0001\x00\u0001\u006e\u0001"+
            "\u0074\u0001\uFFFF\u0001\x00\u0001\u0065\u0002\uFFFF\u0001\x00\u0001\uFFFF\u0001"+
            "\u0074\u0001\u0075\u0001\uFFFF\u0001\u0072\u0001\u0069\u0001\x00\u0001\u0063\u0001"+
            "\u006e\u0001\u0063\u0001\u0065\u0001\uFFFF\u0001\x00\u0001\u0072\u0001\uFFFF\u0001"+
            "\x00\u0001\u006e\u0001\u006f\u0001\u0072\u0001\u006e\u0001\u0074\u0001\u0073\u0001"+
            "\x00\u0001\u006f\u0001\uFFFF\u0001\x00\u0001\u0072\u0001\uFFFF\u0001\x00\u0001\uFFFF"+
            "\u0001\u0064\u0001\uFFFF\u0001\u0074\u0001\u0073\u0001\x00\u0001\u0074\u0001\u0072"+
            "\u0001\u006e\u0001\uFFFF\u0001\u0074\u0001\uFFFF\u0001\x00\u0001\u0076\u0001\u006c"+
            "\u0001\u0074\u0001\u0061\u0002\x00\u0001\uFFFF\u0001\x00\u0002\u0065\u0001\x00\u0001"+
            "\u0069\u0001\x00\u0001\u0074\u0001\uFFFF\u0001\x00\u0001\u0079\u0001\u0065\u0001\x00"+
            "\u0001\u0065\u0001\x00\u0002\uFFFF\u0001\x00\u0001\u0065\u0001\x00\u0001\uFFFF\u0001"+
            "\u0040\u0001\x00\u0001\u0065\u0001\u0073\u0001\u0079\u0001\x00\u0001\uFFFF\u0001\x00"+
            "\u0001\u0065\u0001\x00\u0001\uFFFF\u000d\x00\u0001\u0073\u0001\uFFFF\u0003\x00\u0001"+
            "\uFFFF\u0011\x00\u0001\uFFFF\u0006\x00\u0001\uFFFF\u0001\u002e\u0001\u0065\u0001\uFFFF"+
            "\u0008\x00\u0001\uFFFF\u0009\x00\u0001\uFFFF\u0002\x00\u0006\uFFFF\u0006\x00\u0001"+
            "\uFFFF\u0004\x00\u0001\uFFFF\u0002\x00\u0001\uFFFF\u0007\x00\u0001\uFFFF";
        private const string DFA19_maxS =
            "\u0001\ufffe\u0001\u0074\u0002\uFFFF\u0001\u0079\u0002\uFFFF\u0001\u006c\u0001\u0076"+
            "\u0001\uFFFF\u0001\ufffe\u0001\x00\u0001\uFFFF\u0002\x00\u0001\uFFFF\u0002\u0073\u0001"+
            "\uFFFF\u0001\u006e\u0003\uFFFF\u0001\u0073\u0001\uFFFF\u0001\u006f\u0001\u0074\u0004"+
            "\uFFFF\u0001\u006d\u0001\uFFFF\u0002\u0069\u0001\uFFFF\u0001\u0066\u0001\u0075\u0001"+
            "\u0074\u0001\x00\u0001\uFFFF\u0001\x00\u0002\uFFFF\u0001\x00\u0001\uFFFF\u0001\u0075"+
            "\u0001\u006e\u0001\u0069\u0001\x00\u0001\u006e\u0001\u0074\u0001\u0073\u0001\x00\u0001"+
            "\u006e\u0001\u006f\u0001\u0073\u0001\x00\u0001\u0066\u0001\u0065\u0001\x00\u0001\u006c"+
            "\u0003\uFFFF\u0001\x00\u0001\uFFFF\u0001\u0074\u0001\uFFFF\u0001\u0074\u0001\uFFFF"+
            "\u0001\x00\u0001\u0061\u0001\x00\u0001\uFFFF\u0001\x00\u0002\u0074\u0001\u006e\u0001"+
            "\x00\u0001\uFFFF\u0001\x00\u0001\u006b\u0001\x00\u0001\uFFFF\u0001\x00\u0001\u006f"+
            "\u0001\uFFFF\u0001\u006f\u0001\uFFFF\u0001\u0075\u0001\uFFFF\u0001\x00\u0001\u006e"+
            "\u0001\u0070\u0002\x00\u0001\u006e\u0001\x00\u0001\u0074\u0001\u0065\u0001\uFFFF\u0001"+
            "\u0073\u0001\uFFFF\u0001\x00\u0001\u0073\u0001\uFFFF\u0001\u0069\u0001\uFFFF\u0001"+
            "\x00\u0001\u0074\u0001\u0074\u0001\uFFFF\u0001\x00\u0001\u006e\u0001\u006b\u0001\x00"+
            "\u0001\uFFFF\u0001\u0074\u0001\uFFFF\u0001\x00\u0001\u006e\u0001\u0074\u0001\uFFFF"+
            "\u0002\x00\u0002\uFFFF\u0001\x00\u0001\uFFFF\u0001\u0074\u0001\u0075\u0001\uFFFF\u0001"+
            "\u0072\u0001\u0069\u0001\x00\u0001\u0075\u0001\u006e\u0001\u0063\u0001\u0065\u0001"+
            "\uFFFF\u0001\x00\u0001\u0072\u0001\uFFFF\u0001\x00\u0001\u006e\u0001\u006f\u0001\u0072"+
            "\u0001\u0062\u0001\u0074\u0001\u0073\u0001\x00\u0001\u006f\u0001\uFFFF\u0001\x00\u0001"+
            "\u0072\u0001\uFFFF\u0001\x00\u0001\uFFFF\u0001\u0064\u0001\uFFFF\u0001\u0074\u0001"+
            "\u0073\u0001\x00\u0001\u0074\u0002\u006e\u0001\uFFFF\u0001\u0074\u0001\uFFFF\u0001"+
            "\x00\u0001\u0076\u0001\u006c\u0001\u0074\u0001\u0061\u0002\x00\u0001\uFFFF\u0001\x00"+
            "\u0001\u0065\u0001\u0073\u0001\x00\u0001\u0069\u0001\x00\u0001\u0074\u0001\uFFFF\u0001"+
            "\x00\u0001\u0079\u0001\u0065\u0001\x00\u0001\u0065\u0001\x00\u0002\uFFFF\u0001\x00"+
            "\u0001\u0065\u0001\x00\u0001\uFFFF\u0001\u0040\u0001\x00\u0001\u0065\u0001\u0073\u0001"+
            "\u0079\u0001\x00\u0001\uFFFF\u0001\x00\u0001\u0065\u0001\x00\u0001\uFFFF\u000d\x00"+
            "\u0001\u0073\u0001\uFFFF\u0003\x00\u0001\uFFFF\u0011\x00\u0001\uFFFF\u0006\x00\u0001"+
            "\uFFFF\u0001\u002e\u0001\u0065\u0001\uFFFF\u0008\x00\u0001\uFFFF\u0009\x00\u0001\uFFFF"+
            "\u0002\x00\u0006\uFFFF\u0006\x00\u0001\uFFFF\u0004\x00\u0001\uFFFF\u0002\x00\u0001"+
            "\uFFFF\u0007\x00\u0001\uFFFF";
        private const string DFA19_acceptS =
            "\u0002\uFFFF\u0001\u0002\u0001\u0003\u0001\uFFFF\u0001\u0004\u0001\u0005\u0002\uFFFF"+
            "\u0001\u0007\u0002\uFFFF\u0001\u0002\u0002\uFFFF\u0001\u0003\u0002\uFFFF\u0001\u0004"+
            "\u0001\uFFFF\u0001\u0007\u0001\u0010\u0001\u0011\u0001\uFFFF\u0001\u0013\u0002\uFFFF"+
            "\u0001\u0019\u0001\u001a\u0001\u001c\u0001\u001e\u0001\uFFFF\u0001\u001f\u0002\uFFFF"+
            "\u0001\"\u0004\uFFFF\u0001u\u0001\uFFFF\u0001v\u0001w\u0001\uFFFF\u0001x\u000f\uFFFF"+
            "\u0001t\u0001y\u0001u\u0001\uFFFF\u0001{\u0001\uFFFF\u0001}\u0001\uFFFF\u0001~\u0005"+
            "\uFFFF\u0001\'\u0006\uFFFF\u0001K\u0002\uFFFF\u0001(\u0002\uFFFF\u0001-\u0001\uFFFF"+
            "\u0001/\u0001\u0086\u0001\uFFFF\u00010\u0004\uFFFF\u0001\u0085\u0007\uFFFF\u0001."+
            "\u0001\uFFFF\u00011\u0001\uFFFF\u00012\u0001\uFFFF\u00013\u0001\uFFFF\u00014\u0003"+
            "\uFFFF\u00016\u0005\uFFFF\u0001\u0081\u0002\uFFFF\u00017\u0003\uFFFF\u0001:\u0002"+
            "\uFFFF\u0001;\u0001<\u0001\uFFFF\u0001=\u0006\uFFFF\u0001>\u0002\uFFFF\u0001@\u0002"+
            "\uFFFF\u0001A\u0001B\u0002\uFFFF\u0001D\u0001E\u0007\uFFFF\u0001K\u000e\uFFFF\u0001"+
            "O\u0003\uFFFF\u0001\u0085\u0002\uFFFF\u0001P\u0001\uFFFF\u0001U\u0001V\u0001\u008e"+
            "\u0006\uFFFF\u0001\u0082\u0001\u0087\u0001\u0085\u0002\uFFFF\u0001Q\u0001R\u0001S"+
            "\u0005\uFFFF\u0001T\u0001W\u0002\uFFFF\u0001X\u000f\uFFFF\u0001Z\u0007\uFFFF\u0001"+
            "[\u0002\uFFFF\u0001\\\u0001]\u000a\uFFFF\u0001a\u0004\uFFFF\u0001e\u0002\uFFFF\u0001"+
            "f\u0001g\u000c\uFFFF\u0001j\u0001\uFFFF\u0001l\u0011\uFFFF\u0001c\u0006\uFFFF\u0001"+
            "h\u0002\uFFFF\u0001k\u0008\uFFFF\u0001m\u0001b\u0001n\u0001`\u0001_\u0001^\u0006\uFFFF"+
            "\u0001r\u0004\uFFFF\u0001d\u0002\uFFFF\u0001i\u0007\uFFFF\u0001p";
        private const string DFA19_specialS =
            "\u0001\x03\u0001\u0018\u0002\uFFFF\u0001\x05\u0002\uFFFF\u0001\x01\u0001\x0F\u0001"+
            "\uFFFF\u0001\x1E\u0001\x06\u0001\uFFFF\u0001\x04\u0001\x02\u0001\uFFFF\u0001\x21\u0001\x07"+
            "\u0001\uFFFF\u0001\x00\u0003\uFFFF\u0001\x09\u0001\uFFFF\u0001\x0E\u0001\x12\u0004"+
            "\uFFFF\u0001\x0C\u0001\uFFFF\u0001\x0B\u0001\x17\u0001\uFFFF\u0001\x24\u0001\x19\u0001"+
            "\x0D\u0001\x22\u0001\uFFFF\u0001\x16\u0002\uFFFF\u0001\x30\u0001\uFFFF\u0001\x40\u0001"+
            "\x15\u0001\x43\u0001\x1B\u0001\x08\u0001\x2C\u0001\x13\u0001\x10\u0001\x37\u0003\uFFFF"+
            "\u0001\x25\u0001\uFFFF\u0001\x14\u0001\uFFFF\u0001\x03\u0001\uFFFF\u0001\x51\u0001"+
            "\x11\u0001\x50\u0001\uFFFF\u0001\x52\u0001\x20\u0001\x32\u0001\x42\u0001\uFFFF\u0001"+
            "\x0A\u0001\uFFFF\u0001\x4C\u0001\x44\u0001\x41\u0001\x06\u0002\uFFFF\u0001\x1F\u0001"+
            "\uFFFF\u0001\x4D\u0001\x3E\u0001\uFFFF\u0001\x30\u0001\x04\u0001\uFFFF\u0001\x1A\u0001"+
            "\uFFFF\u0001\x01\u0001\x36\u0001\x33\u0001\uFFFF\u0001\x57\u0001\x3D\u0001\x27\u0001"+
            "\uFFFF\u0001\x23\u0001\uFFFF\u0001\x0B\u0001\x37\u0001\x54\u0002\uFFFF\u0001\x2F\u0001"+
            "\uFFFF\u0001\x2C\u0001\x45\u0001\uFFFF\u0001F\u0001\x1C\u0002\uFFFF\u0001\x38\u0001"+
            "\uFFFF\u0001\x48\u0001\x3B\u0001\x2B\u0001\x1E\u0001\x12\u0001\uFFFF\u0001\x5D\u0001"+
            "\x28\u0001[\u0001\x10\u0001\x3A\u0001\u008D\u0001\x3F\u0001\uFFFF\u0001\x5C\u0001"+
            "\u0083\u0001\x4B\u0001\uFFFF\u0001\x5A\u0001\x5E\u0001O\u0001\x5B\u0001\x0D\u0001"+
            "\uFFFF\u0001\x39\u0001\x4E\u0001\x16\u0001\x5F\u0001\x59\u0001\u0080\u0001\x09\u0001"+
            "V\u0001\x4F\u0001\x62\u0001\x63\u0001\x1B\u0001\x1A\u0001\uFFFF\u0001B\u0001j\u0001"+
            "\x35\u0001\uFFFF\u0001X\u0001\x5D\u0001\x0E\u0001\uFFFF\u0001d\u0001c\u0002\uFFFF"+
            "\u0001g\u0001C\u0001f\u0001\x47\u0001\x34\u0001U\u0001u\u0001\x0F\u0001\x11\u0001"+
            "\x18\u0001-\u0001\x36\u0002\uFFFF\u0001\x41\u0001\u008E\u0001\x5D\u0002\uFFFF\u0001"+
            ".\u0001d\u0001\x7F\u0001\x15\u0001\x0B\u0001J\u0002\uFFFF\u0001H\u0001\u008A\u0001"+
            "\x17\u0001\uFFFF\u0001s\u0001a\u0001t\u0001\\\u0001n\u0001r\u0001\x63\u0001v\u0001"+
            "\x46\u0001\x18\u0001O\u0001\x09\u0001\u0090\u0002\uFFFF\u0001I\u0001\x24\u0002\uFFFF"+
            "\u0001M\u0001\x3C\u0001\x36\u0001r\u0001q\u0001\x6F\u0001\x14\u0001\x32\u0001x\u0001"+
            "\x28\u0001\x22\u0001p\u0001{\u0002\uFFFF\u0001\x1C\u0001\uFFFF\u0001\x25\u0001\x1B"+
            "\u0001y\u0001|\u0001w\u0001h\u0001\\\u0001\u0084\u0001N\u0001\x54\u0001\x0E\u0001"+
            "\u008F\u0001\x13\u0001\x2E\u0001\x13\u0001P\u0001\x2E\u0001\uFFFF\u0001W\u0001k\u0002"+
            "\u0088\u0001L\u0001l\u0001X\u0001]\u0001\x21\u0001\x1D\u0001\x1F\u0001\uFFFF\u0001"+
            "\x32\u0001\x46\u0001Z\u0001i\u0001\x0F\u0001Q\u0001\x5C\u0001^\u0001}\u0001\x40\u0001"+
            "o\u0001-\u0001I\u0001u\u0001\x43\u0001V\u0001\x25\u0001`\u0001\x0D\u0001&\u0001\x27"+
            "\u0001\x10\u0001S\u0001\x37\u0002\uFFFF\u0001>\u0001J\u0001\x37\u0002\uFFFF\u0001;"+
            "\u0001R\u0001\x30\u0001\\\u0001\x31\u0001\x16\u0002\uFFFF\u0001\x18\u0001l\u0001\x12"+
            "\u0001\uFFFF\u0001Y\u0001\x17\u0001\x0B\u0001\x2C\u0001\x3A\u0001\x46\u0001\x2C\u0001"+
            "\x30\u0001j\u0001\x26\u0001\x45\u0001`\u0001\x1D\u0002\uFFFF\u0001f\u0001\x36\u0001"+
            "\x35\u0002\uFFFF\u0001\x18\u0001Y\u0001\x1A\u0001\x27\u0001\x1D\u0001\x45\u0002\uFFFF"+
            "\u0001\x16\u0001\x30\u0001\x13\u0001\uFFFF\u007f\uFFFF}>";
        private static readonly string[] DFA19_transitionS =
            {
                "", "", "", "", "", "", "", "",
                "\u0001@", "", "\u0001C", "", "", "", "", "",
                "", "", "\u0001W", "\u0001X\u0001Y", "\u0001Z", "\u0001[", "\u0001\\", "",
                "", "\u0001_", "", "", "", "", "\0*", "",
                "\u0001b", "", "\u0001d", "", "", "", "", "",
                "", "", "", "", "", "", "\u0001h", "",
                "", "\u0001m", "\u0001n", "\u0001o", "", "\u0001q", "\u0001r", "\u0001s",
                "\u0001t", "\u0001u", "\u0001v", "\u0001w", "\u0001x", "\u0001y", "\u0001z", "\u0001{",
                "\u0001|", "", "", "\u0001\u0082", "\u0001\u0083", "", "\u0001\u0086", "\u0001\u0087",
                "\u0001\u0088", "\u0001\u0089", "", "", "\u0001\u008D", "\u0001\u008E", "\u0001\u008F", "\u0001\u0090",
                "\u0001\u0091", "", "\u0001\u0094", "\u0001\u0095", "\u0001\u0096", "", "\u0001\u0099", "\u0001\u009A",
                "\u0001\u009B", "\u0001\u009C", "\u0001\u009D", "\u0001\u009E", "\u0001\u009F", "", "", "",
                "", "", "", "", "", "", "", "",
                "", "", "", "", "", "\u0001\u00A5", "", "\u0001\u00A7",
                "", "\u0001\u00A8", "\u0001\u00A9", "\u0001\u00AA", "\u0001\u00AB", "\u0001\u00AC", "\u0001\u00AD", "",
                "\u0001\u00AF", "\u0001\u00B0", "\u0001\u00B1", "\u0001\u00B2", "\u0001\u00B3", "\u0001\u00B4", "\u0001\u00B5", "",
                "", "", "\u0001\u00B7", "\u0001\u00B8", "\u0001\u00B9", "\u0001\u00BA", "", "",
                "", "\u0001\u00BE", "", "\u0001\u00BF", "", "\u0001\u00C0", "", "\u0001\u00C2",
                "\u0001\u00C3", "\u0001\u00C4", "\u0001\u00C5", "", "\u0001\u00C7", "", "\u0001\u00C9", "",
                "", "\u0001\u00CB", "\u0001\u00CC", "", "\u0001\u00CF", "", "\u0001\u00D1", "\u0001\u00D2",
                "", "", "", "\u0001\u00D3", "", "", "", "\u0001\u00D5",
                "", "\u0001\u00D7", "\u0001\u00D8", "", "\u0001\u00DB", "", "", "\u0001\u00DD",
                "\u0001\u00DE", "", "", "\u0001\u00E1", "\u0001\u00E2", "", "", "",
                "", "", "\u0001\u00E7", "", "", "", "", "\u0001\u00E9",
                "\u0001\u00EA", "", "\u0001\u00EB", "\u0001\u00EC", "", "\u0001\u00EE", "", "",
                "", "", "", "", "\u0001\u00F2", "", "\u0001\u00F4", "",
                "", "\u0001\u00F6", "\u0001\u00F7", "\u0001\u00F8", "", "\u0001\u00F9", "", "",
                "", "\u0001\u00FC", "", "\u0001\u00FD", "", "\u0001\u00FE", "", "",
                "", "\u0001\u0100", "", "", "", "", "", "\u0001\u0102",
                "", "", "", "\u0001\u0105", "", "", "\u0001\u0107", "",
                "", "", "", "", "", "", "", "\u0001\u010B",
                "\u0001\u010C", "\u0001\u010D", "", "", "\u0001\u010E", "\u0001\u010F", "", "",
                "", "", "\u0001\u0112", "", "", "", "", "",
                "", "", "", "\u0001\u0115", "\u0001\u0116", "", "\u0001\u0118", "\u0001\u0119",
                "", "", "\u0001\u011A", "", "", "", "\u0001\u011C", "",
                "\u0001\u011D", "", "\u0001\u011F", "", "", "\u0001\u0121", "", "\u0001\u0122",
                "", "", "", "", ""
            };

        private static readonly short[] DFA19_eot = DFA.UnpackEncodedString(DFA19_eotS);
        private static readonly short[] DFA19_eof = DFA.UnpackEncodedString(DFA19_eofS);
        private static readonly char[] DFA19_min = DFA.UnpackEncodedStringToUnsignedChars(DFA19_minS);
        private static readonly char[] DFA19_max = DFA.UnpackEncodedStringToUnsignedChars(DFA19_maxS);
        private static readonly short[] DFA19_accept = DFA.UnpackEncodedString(DFA19_acceptS);
        private static readonly short[] DFA19_special = DFA.UnpackEncodedString(DFA19_specialS);
        private static readonly short[][] DFA19_transition;

        static DFA19()
        {
            int numStates = DFA19_transitionS.Length;
            DFA19_transition = new short[numStates][];
            for ( int i=0; i < numStates; i++ )
            {
            	DFA19_transition[i] = DFA.UnpackEncodedString(DFA19_transitionS[i]);
            }
        }

        public DFA19( BaseRecognizer recognizer, SpecialStateTransitionHandler specialStateTransition)
            : base(specialStateTransition)
        {
            this.recognizer = recognizer;
            this.decisionNumber = 19;
            this.eot = DFA19_eot;
            this.eof = DFA19_eof;
            this.min = DFA19_min;
            this.max = DFA19_max;
            this.accept = DFA19_accept;
            this.special = DFA19_special;
            this.transition = DFA19_transition;
        }

        override public string Description { get { return "1:1: Tokens : ( ALL | AND | ANY | AS | ASCENDING | AUTO | AVG | BETWEEN | CASE | CLASS | COUNT | DESCENDING | DISTINCT | DOT | ELSE | END | EXISTS | FALSE | FROM | FULL | HAVING | IN | INNER | INTO | IS | ISA | JOIN | LEFT | LIKE | LIMITATION | MAX | MIN | NOT | NULL | ON | OR | OUTER | RAW | RETURN | RIGHT | ROWS | SELECT | SET | SOME | SUM | THEN | TO | TOP | TRUE | UNION | WHEN | WHERE | WITH | XML | T__121 | T__122 | T__123 | T__124 | T__125 | T__126 | EQ | LT | GT | NE | LE | GE | COMMA | OPEN | CLOSE | OPEN_BRACKET | CLOSE_BRACKET | CONCAT | PLUS | MINUS | STAR | DIV | MODULO | COLON | PARAM | BITWISENOT | BITWISEAND | BITWISEOR | IDENT | QUOTED_STRING | WS | COMMENT | NUM_INT | NUM_FLOAT );"; } }

        public override void Error(NoViableAltException nvae)
        {

        }
    }
 
    public SWQLLexer(String query) : this(new AntlrSupport.CaseInsensitiveStringStream(query))
    {
    }
}
}
