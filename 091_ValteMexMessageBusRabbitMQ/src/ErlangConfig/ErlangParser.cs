/*
 * Turns Erlang term text into ErlangValue trees in two stages. Lex is a lazy character state
 * machine that yields tokens. The parser pulls those tokens one at a time through a single shared
 * enumerator, so a lexing error appears only when the parser reaches it. ParseToken dispatches on
 * each token and recurses through ParseList for brackets, braces and <<>>, so the nesting of the
 * result follows the text. ParseValue reads one term, and ParseStatements reads period-terminated
 * terms until the input runs out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace ValteMex.MessageBus.RabbitMQ.ErlangConfig
{
	class ErlangParser
	{
		class ErlangToken
		{
			public ErlangToken(TokenType tokenType, string value = null)
			{
				TokenType = tokenType;
				Value = value;
			}

			public TokenType TokenType { get; }
			public string Value { get; }

			public override string ToString()
			{
				return $"{TokenType}({Value})";
			}
		}

		enum TokenType
		{
			LeftBracket,
			RightBracket,
			LeftBrace,
			RightBrace,
			Comma,
			Identifier,
			SingleQuotedString,
			DoubleQuotedString,
			Number,
			Period,
			LeftAngleBracketPair,
			RightAngleBracketPair
		}

		enum LexerState
		{
			Whitespace,
			Comment,
			Identifier,
			Number,
			SingleQuotedString,
			SingleQuotedStringEscapedChar,
			DoubleQuotedString,
			DoubleQuotedStringEscapedChar,
			LeftAngleBracket,
			RightAngleBracket,
			Map
		}

		/// <summary>
		/// Shared by every parse method; each GetToken call advances it, so the methods consume
		/// tokens strictly in text order.
		/// </summary>
		readonly IEnumerator<ErlangToken> _tokenEnumerator;

		public ErlangParser(string erlangText)
		{
			_tokenEnumerator = Lex(new StringReader(erlangText)).GetEnumerator();
		}

		public ErlangParser(TextReader reader)
		{
			// Lex is an iterator, so nothing is read here; the reader must stay open until parsing
			// is finished.
			_tokenEnumerator = Lex(reader).GetEnumerator();
		}

		public ErlangValue ParseValue()
		{
			// Reads just one term; any tokens after it are left unread.
			return ParseToken(GetToken());
		}

		/// <summary>
		/// Each statement is a term followed by a period, so "[{rabbit, []}]." gives one statement.
		/// Input that ends cleanly between statements ends the loop, while a term without its
		/// period throws.
		/// </summary>
		public List<ErlangStatement> ParseStatements()
		{
			var statements = new List<ErlangStatement>();

			while (true)
			{
				var token = GetToken();
				if (token == null)
					break;

				var value = ParseToken(token);

				var next = GetToken();
				if (next == null || next.TokenType != TokenType.Period)
					throw new InvalidOperationException($"Expected period, got {next} instead.");

				statements.Add(new ErlangStatement
				{
					Value = value
				});
			}

			return statements;
		}

		/// <summary>
		/// Identifiers and single-quoted text both become atoms, so 'rabbit' and rabbit parse
		/// alike. A period token matches no case and reaches the default branch, which throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		ErlangValue ParseToken(ErlangToken token)
		{
			switch (token.TokenType)
			{
				case TokenType.LeftBracket:
					return ParseList(new ErlangList(), TokenType.RightBracket);
				case TokenType.LeftBrace:
					return ParseList(new ErlangTuple(), TokenType.RightBrace);
				case TokenType.RightBracket:
				case TokenType.RightBrace:
				case TokenType.Comma:
				case TokenType.RightAngleBracketPair:
					throw new InvalidOperationException($"Unexpected token {token}");
				case TokenType.Identifier:
				case TokenType.SingleQuotedString:
					return new ErlangAtom(token.Value);
				case TokenType.DoubleQuotedString:
					return new ErlangString(token.Value);
				case TokenType.Number:
					// Only digit runs reach here, and they are parsed as int; a value outside the
					// int range makes int.Parse throw.
					return new ErlangInt(int.Parse(token.Value));
				case TokenType.LeftAngleBracketPair:
					return ParseList(new ErlangBitString(), TokenType.RightAngleBracketPair);
				default:
				{
					throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Reads comma-separated elements until closingToken. Trace for {a, 1}: a is added, the
		/// comma fetches 1, which is added, then } matches closingToken and the next pass returns.
		/// A comma directly before the closer, as in [a,], is accepted, and [] returns an empty
		/// list. In [a b] the token b is neither a comma nor the closer, so the loop breaks and
		/// throws.
		/// </summary>
		ErlangValue ParseList(ErlangList list, TokenType closingToken)
		{
			var token = GetToken();
			while (true)
			{
				if (token.TokenType == closingToken)
					return list;

				list.Values.Add(ParseToken(token));

				token = GetToken();
				if (token.TokenType == TokenType.Comma)
				{
					token = GetToken();
				}
				else if (token.TokenType != closingToken)
				{
					break;
				}
			}

			throw new InvalidOperationException($"Expected {closingToken} or {TokenType.Comma}, got {token} instead");
		}

		/// <summary>
		/// Returns null at end of input, which ParseStatements treats as the end of the statements.
		/// </summary>
		ErlangToken GetToken()
		{
			if (!_tokenEnumerator.MoveNext())
				return null;

			return _tokenEnumerator.Current;
		}

		static IEnumerable<ErlangToken> Lex(TextReader reader)
		{
			var state = LexerState.Whitespace;

			var buffer = new StringBuilder();

			// Holds the one character that ended an identifier or number, so it is processed again
			// in Whitespace state; '\0' marks the slot as empty.
			var backtrack = '\0';

			while (true)
			{
				char c;
				if (backtrack != '\0')
				{
					c = backtrack;
					backtrack = '\0';
				}
				else
				{
					var read = reader.Read();
					if (read == -1)
						break;

					c = (char)read;
				}

				switch (state)
				{
					case LexerState.Whitespace:
						switch (c)
						{
							case '\'':
								state = LexerState.SingleQuotedString;
								break;
							case '"':
								state = LexerState.DoubleQuotedString;
								break;
							case '{':
								yield return new ErlangToken(TokenType.LeftBrace);
								break;
							case '}':
								yield return new ErlangToken(TokenType.RightBrace);
								break;
							case '[':
								yield return new ErlangToken(TokenType.LeftBracket);
								break;
							case ']':
								yield return new ErlangToken(TokenType.RightBracket);
								break;
							case ',':
								yield return new ErlangToken(TokenType.Comma);
								break;
							case '.':
								yield return new ErlangToken(TokenType.Period);
								break;
							case '%':
								state = LexerState.Comment;
								break;
							case '<':
								state = LexerState.LeftAngleBracket;
								break;
							case '>':
								state = LexerState.RightAngleBracket;
								break;
							// Maps are not tokenized: everything from '#' up to the first '}' is
							// dropped.
							case '#':
								state = LexerState.Map;
								break;
							default:
								if (IsIdentifierStartCharacter(c))
								{
									state = LexerState.Identifier;
									buffer.Append(c);
								}
								else if (char.IsNumber(c))
								{
									state = LexerState.Number;
									buffer.Append(c);
								}
								else if (char.IsWhiteSpace(c))
								{
									//skip
								}
								else
								{
									throw new InvalidOperationException($"Unexpected character '{c}'");
								}
								break;
						}

						break;
					case LexerState.Comment:
						// The newline that ends a comment is consumed along with it.
						if (c == '\n')
						{
							state = LexerState.Whitespace;
						}
						break;
					case LexerState.Identifier:
						if (IsIdentifierCharacter(c))
						{
							buffer.Append(c);
						}
						else
						{
							yield return new ErlangToken(TokenType.Identifier, buffer.ToString());
							buffer.Clear();
							state = LexerState.Whitespace;
							// Pushing c back lets "rabbit," yield Identifier and then Comma
							// without losing the comma.
							backtrack = c;
						}
						break;
					case LexerState.Number:
						if (char.IsDigit(c))
						{
							buffer.Append(c);
						}
						else
						{
							yield return new ErlangToken(TokenType.Number, buffer.ToString());
							buffer.Clear();
							state = LexerState.Whitespace;
							backtrack = c;
						}
						break;
					case LexerState.SingleQuotedString:
						if (c == '\'')
						{
							yield return new ErlangToken(TokenType.SingleQuotedString, buffer.ToString());
							buffer.Clear();
							state = LexerState.Whitespace;
						}
						else if (c == '\\')
						{
							state = LexerState.SingleQuotedStringEscapedChar;
						}
						else
						{
							buffer.Append(c);
						}
						break;
					// The character after a backslash goes through EscapedCharacter, which throws
					// on anything but a quote or a backslash.
					case LexerState.SingleQuotedStringEscapedChar:
						buffer.Append(EscapedCharacter(c));
						state = LexerState.SingleQuotedString;
						break;
					case LexerState.DoubleQuotedString:
						if (c == '"')
						{
							yield return new ErlangToken(TokenType.DoubleQuotedString, buffer.ToString());
							buffer.Clear();
							state = LexerState.Whitespace;
						}
						else if (c == '\\')
						{
							state = LexerState.DoubleQuotedStringEscapedChar;
						}
						else
						{
							buffer.Append(c);
						}
						break;
					case LexerState.DoubleQuotedStringEscapedChar:
						buffer.Append(EscapedCharacter(c));
						state = LexerState.DoubleQuotedString;
						break;
					// A single < must be followed by another one; << becomes one token.
					case LexerState.LeftAngleBracket:
						if (c == '<')
						{
							yield return new ErlangToken(TokenType.LeftAngleBracketPair);
							state = LexerState.Whitespace;
						}
						else
						{
							throw new InvalidOperationException($"Unexpected character '{c}' expecting <");
						}
						break;
					case LexerState.RightAngleBracket:
						if (c == '>')
						{
							yield return new ErlangToken(TokenType.RightAngleBracketPair);
							state = LexerState.Whitespace;
						}
						else
						{
							throw new InvalidOperationException($"Unexpected character '{c}' expecting >");
						}
						break;
					case LexerState.Map:
						if (c == '}')
						{
							state = LexerState.Whitespace;
						}
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			// Flushes a pending identifier or number at end of input. Ending inside a string or
			// after a lone angle bracket throws, and ending inside a map falls to the default
			// branch and throws.
			switch (state)
			{
				case LexerState.Identifier:
					yield return new ErlangToken(TokenType.Identifier, buffer.ToString());
					goto case LexerState.Whitespace;
				case LexerState.Number:
					yield return new ErlangToken(TokenType.Number, buffer.ToString());
					goto case LexerState.Whitespace;
				case LexerState.Whitespace:
				case LexerState.Comment:
					yield break;
				case LexerState.SingleQuotedString:
				case LexerState.SingleQuotedStringEscapedChar:
				case LexerState.DoubleQuotedString:
				case LexerState.DoubleQuotedStringEscapedChar:
					throw new InvalidOperationException("Text ended in the middle of a string");
				case LexerState.LeftAngleBracket:
				case LexerState.RightAngleBracket:
					throw new InvalidOperationException("Text ended in the middle of an angle bracket pair");
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		static bool IsIdentifierStartCharacter(char c)
		{
			return char.IsLetter(c);
		}

		static bool IsIdentifierCharacter(char c)
		{
			// Besides letters, continuation characters include digits, @ and _, so rabbit@node_1
			// lexes as one identifier.
			return IsIdentifierStartCharacter(c) || char.IsNumber(c) || c == '@' || c == '_';
		}

		/// <summary>
		/// Reverses the escaping that ErlangValue.Escape writes; only \' \" and \\ are accepted.
		/// </summary>
		static char EscapedCharacter(char c)
		{
			switch (c)
			{
				case '\'':
					return '\'';
				case '"':
					return '"';
				case '\\':
					return '\\';
				default:
					throw new InvalidOperationException($@"Unsupported escape sequence \{c}");
			}
		}
	}
}
