namespace  ValteMex.Data.SubscriptionSWQL.Parser  {
using System.Collections.Generic;
using Antlr.Runtime;

/// <summary>
/// Lexer of the subscription grammar (SWQLSub.g); its token types are those of SWQLSubParser.
/// It reads a CaseInsensitiveStringStream, so keywords are matched in lower case while token text
/// keeps the case it was written in.
/// </summary>
[System.CLSCompliant(false)]
public class SWQLSubLexer : Antlr.Runtime.Lexer {
	public const int EOF=-1;
	public const int ADDED=4;
	public const int AND=5;
	public const int AS=6;
	public const int AVG=7;
	public const int BY=8;
	public const int CHANGED=9;
	public const int CHANGES=10;
	public const int CLOSE=11;
	public const int COMMA=12;
	public const int COUNT=13;
	public const int DELETED=14;
	public const int DIGIT=15;
	public const int DIGITS=16;
	public const int DOT=17;
	public const int EQ=18;
	public const int ESCqs=19;
	public const int GE=20;
	public const int GROUP=21;
	public const int GT=22;
	public const int HAVING=23;
	public const int IDENT=24;
	public const int ID_ANY_LETTER=25;
	public const int ID_LETTER=26;
	public const int ID_START_LETTER=27;
	public const int IN=28;
	public const int INCLUDE=29;
	public const int IS=30;
	public const int ISA=31;
	public const int IS_NOT_NULL=32;
	public const int IS_NULL=33;
	public const int LE=34;
	public const int LIKE=35;
	public const int LT=36;
	public const int LiteralText=37;
	public const int MAX=38;
	public const int MIN=39;
	public const int MINUS=40;
	public const int NE=41;
	public const int NOT=42;
	public const int NOT_IN=43;
	public const int NOT_LIKE=44;
	public const int NULL=45;
	public const int NUM_FLOAT=46;
	public const int NUM_INT=47;
	public const int ON=48;
	public const int OPEN=49;
	public const int OR=50;
	public const int PREVIOUS=51;
	public const int QUOTED_IDENT=52;
	public const int QUOTED_STRING=53;
	public const int RETROACTIVE=54;
	public const int SECONDS=55;
	public const int SOURCE=56;
	public const int SUBSCRIBE=57;
	public const int SUM=58;
	public const int TO=59;
	public const int WHEN=60;
	public const int WHERE=61;
	public const int WITHIN=62;
	public const int WS=63;

	// The keyword literals of SWQLSub.g. A word is read as an identifier and then typed here.
	private static readonly Dictionary<string, int> keywords = new Dictionary<string, int> {
		{ "added", ADDED }, { "and", AND }, { "as", AS }, { "avg", AVG }, { "by", BY },
		{ "changed", CHANGED }, { "changes", CHANGES }, { "count", COUNT }, { "deleted", DELETED },
		{ "group", GROUP }, { "having", HAVING }, { "in", IN }, { "include", INCLUDE }, { "is", IS },
		{ "isa", ISA }, { "like", LIKE }, { "max", MAX }, { "min", MIN }, { "not", NOT }, { "null", NULL },
		{ "on", ON }, { "or", OR }, { "previous", PREVIOUS }, { "retroactive", RETROACTIVE },
		{ "seconds", SECONDS }, { "subscribe", SUBSCRIBE }, { "sum", SUM }, { "to", TO },
		{ "when", WHEN }, { "where", WHERE }, { "within", WITHIN }
	};

	public SWQLSubLexer() {
	}
	public SWQLSubLexer(ICharStream input)
		: this(input, new RecognizerSharedState()) {
	}
	public SWQLSubLexer(ICharStream input, RecognizerSharedState state)
		: base(input, state) {
	}

	public override string GrammarFileName { get { return ".\\SWQLSub.g";} }

	// Tokens : ( keywords | IDENT | QUOTED_STRING | NUM_INT | NUM_FLOAT | EQ | NE | LT | LE | GT | GE
	//          | OPEN | CLOSE | COMMA | DOT | WS );
	public override void mTokens() {
		int c = input.LA(1);
		switch (c) {
		case ' ': case '\t': case '\r': case '\n':
			mWS(); break;
		case '(':
			MatchSingle(OPEN); break;
		case ')':
			MatchSingle(CLOSE); break;
		case ',':
			MatchSingle(COMMA); break;
		case '.':
			MatchSingle(DOT); break;
		case '=':
			MatchSingle(EQ); break;
		case '!':
			Match("!="); state.type = NE; break;
		case '<':
			Match('<');
			if (input.LA(1) == '=') { Match('='); state.type = LE; }
			else if (input.LA(1) == '>') { Match('>'); state.type = NE; }
			else state.type = LT;
			break;
		case '>':
			Match('>');
			if (input.LA(1) == '=') { Match('='); state.type = GE; }
			else state.type = GT;
			break;
		case '\'':
			mQUOTED_STRING(); break;
		case '[':
			mQUOTED_IDENT(); break;
		default:
			if (c == '-' || (c >= '0' && c <= '9'))
				mNUMBER();
			else if (IsIdStartLetter(c))
				mIDENT();
			else
				throw new NoViableAltException("", 0, 0, input);
			break;
		}
	}

	private void MatchSingle(int type) {
		MatchAny();
		state.type = type;
	}

	// WS : ( ' ' | '\t' | '\r' | '\n' )+ { Skip(); } ;
	private void mWS() {
		while (input.LA(1) == ' ' || input.LA(1) == '\t' || input.LA(1) == '\r' || input.LA(1) == '\n')
			MatchAny();
		state.type = WS;
		Skip();
	}

	// IDENT : ID_START_LETTER ( ID_LETTER )* ;  a keyword literal takes precedence over IDENT.
	private void mIDENT() {
		MatchAny();
		while (IsIdStartLetter(input.LA(1)) || (input.LA(1) >= '0' && input.LA(1) <= '9'))
			MatchAny();
		int type;
		state.type = keywords.TryGetValue(Text.ToLowerInvariant(), out type) ? type : IDENT;
	}

	// QUOTED_IDENT : '[' ( ID_ANY_LETTER | ']' ']' )* ']' ;  typed IDENT, text without the brackets.
	private void mQUOTED_IDENT() {
		Match('[');
		while (true) {
			int c = input.LA(1);
			if (c == EOF) throw new MismatchedTokenException(']', input);
			if (c == ']') {
				if (input.LA(2) != ']') break;
				MatchAny();
			}
			MatchAny();
		}
		Match(']');
		string raw = Text;
		Text = raw.Substring(1, raw.Length - 2).Replace("]]", "]");
		state.type = IDENT;
	}

	// QUOTED_STRING : '\'' ( LiteralText | ESCqs )* '\'' ;  ESCqs : '\'' '\'' ;  text without the quotes.
	private void mQUOTED_STRING() {
		Match('\'');
		while (true) {
			int c = input.LA(1);
			if (c == EOF) throw new MismatchedTokenException('\'', input);
			if (c == '\'') {
				if (input.LA(2) != '\'') break;
				MatchAny();
			}
			MatchAny();
		}
		Match('\'');
		string raw = Text;
		Text = raw.Substring(1, raw.Length - 2).Replace("''", "'");
		state.type = QUOTED_STRING;
	}

	// NUM_INT : ( MINUS )? DIGITS ;  NUM_FLOAT : ( MINUS )? DIGITS '.' DIGITS ;  DIGITS : ( DIGIT )+ ;
	private void mNUMBER() {
		if (input.LA(1) == '-') Match('-');
		mDIGITS();
		state.type = NUM_INT;
		if (input.LA(1) == '.' && input.LA(2) >= '0' && input.LA(2) <= '9') {
			Match('.');
			mDIGITS();
			state.type = NUM_FLOAT;
		}
	}

	private void mDIGITS() {
		MatchRange('0', '9');
		while (input.LA(1) >= '0' && input.LA(1) <= '9')
			MatchAny();
	}

	// ID_START_LETTER : 'a'..'z' | 'A'..'Z' | '_' | '\u0080'..'\ufffe' ;
	private static bool IsIdStartLetter(int c) {
		return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_' || (c >= '\u0080' && c <= '\uFFFE');
	}
}
}
