/*
 * Reads and writes JSON text. JSONEncode writes dictionaries as objects (keys as strings), other
 * collections as arrays, strings, numbers (invariant culture), bools and null; any other value is
 * written as the string of its ToString. JSONDecode returns Hashtable for objects, ArrayList for
 * arrays, string, double, bool or null, and null for text that is not valid JSON.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public static class NoJSON
{
	public static string JSONEncode(object inValue)
	{
		StringBuilder builder = new StringBuilder();
		Encode(inValue, builder);
		return builder.ToString();
	}

	public static object JSONDecode(string inJSON)
	{
		if (inJSON == null)
		{
			return null;
		}

		try
		{
			return new Parser(inJSON).ParseDocument();
		}
		catch (FormatException)
		{
			return null;
		}
	}

	static void Encode(object inValue, StringBuilder inBuilder)
	{
		if (inValue == null)
		{
			inBuilder.Append("null");
		}
		else if (inValue is string || inValue is char)
		{
			EncodeString(inValue.ToString(), inBuilder);
		}
		else if (inValue is bool)
		{
			inBuilder.Append((bool)inValue ? "true" : "false");
		}
		else if (inValue is IDictionary)
		{
			bool isFirst = true;
			inBuilder.Append('{');
			foreach (DictionaryEntry entry in (IDictionary)inValue)
			{
				if (!isFirst)
				{
					inBuilder.Append(',');
				}
				isFirst = false;
				EncodeString(entry.Key.ToString(), inBuilder);
				inBuilder.Append(':');
				Encode(entry.Value, inBuilder);
			}
			inBuilder.Append('}');
		}
		else if (inValue is IEnumerable)
		{
			bool isFirst = true;
			inBuilder.Append('[');
			foreach (object item in (IEnumerable)inValue)
			{
				if (!isFirst)
				{
					inBuilder.Append(',');
				}
				isFirst = false;
				Encode(item, inBuilder);
			}
			inBuilder.Append(']');
		}
		else if (inValue is float || inValue is double)
		{
			// JSON has no NaN or infinity.
			double d = Convert.ToDouble(inValue);
			if (double.IsNaN(d) || double.IsInfinity(d))
			{
				inBuilder.Append("null");
			}
			else
			{
				inBuilder.Append(((IFormattable)inValue).ToString("R", CultureInfo.InvariantCulture));
			}
		}
		else if (inValue is int || inValue is long || inValue is short || inValue is byte || inValue is sbyte
			|| inValue is uint || inValue is ulong || inValue is ushort || inValue is decimal)
		{
			inBuilder.Append(Convert.ToString(inValue, CultureInfo.InvariantCulture));
		}
		else
		{
			EncodeString(inValue.ToString(), inBuilder);
		}
	}

	static void EncodeString(string inString, StringBuilder inBuilder)
	{
		inBuilder.Append('"');
		foreach (char c in inString)
		{
			switch (c)
			{
				case '"': inBuilder.Append("\\\""); break;
				case '\\': inBuilder.Append("\\\\"); break;
				case '\b': inBuilder.Append("\\b"); break;
				case '\f': inBuilder.Append("\\f"); break;
				case '\n': inBuilder.Append("\\n"); break;
				case '\r': inBuilder.Append("\\r"); break;
				case '\t': inBuilder.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						inBuilder.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						inBuilder.Append(c);
					}
					break;
			}
		}
		inBuilder.Append('"');
	}

	// Recursive descent over one text; every syntax error throws FormatException.
	class Parser
	{
		string mText;
		int mIndex;

		public Parser(string inText)
		{
			mText = inText;
		}

		public object ParseDocument()
		{
			object value = ParseValue();
			SkipWhitespace();
			if (mIndex != mText.Length)
			{
				throw Error();
			}
			return value;
		}

		object ParseValue()
		{
			SkipWhitespace();
			if (mIndex >= mText.Length)
			{
				throw Error();
			}

			switch (mText[mIndex])
			{
				case '{': return ParseObject();
				case '[': return ParseArray();
				case '"': return ParseString();
				case 't': ExpectWord("true"); return true;
				case 'f': ExpectWord("false"); return false;
				case 'n': ExpectWord("null"); return null;
				default: return ParseNumber();
			}
		}

		Hashtable ParseObject()
		{
			Hashtable table = new Hashtable();
			mIndex++;
			if (Accept('}'))
			{
				return table;
			}

			do
			{
				SkipWhitespace();
				if (mIndex >= mText.Length || mText[mIndex] != '"')
				{
					throw Error();
				}
				string key = ParseString();
				if (!Accept(':'))
				{
					throw Error();
				}
				table[key] = ParseValue();
			}
			while (Accept(','));

			if (!Accept('}'))
			{
				throw Error();
			}
			return table;
		}

		ArrayList ParseArray()
		{
			ArrayList list = new ArrayList();
			mIndex++;
			if (Accept(']'))
			{
				return list;
			}

			do
			{
				list.Add(ParseValue());
			}
			while (Accept(','));

			if (!Accept(']'))
			{
				throw Error();
			}
			return list;
		}

		string ParseString()
		{
			StringBuilder builder = new StringBuilder();
			mIndex++;
			while (true)
			{
				if (mIndex >= mText.Length)
				{
					throw Error();
				}

				char c = mText[mIndex++];
				if (c == '"')
				{
					return builder.ToString();
				}
				if (c < ' ')
				{
					throw Error();
				}
				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}

				if (mIndex >= mText.Length)
				{
					throw Error();
				}
				c = mText[mIndex++];
				switch (c)
				{
					case '"':
					case '\\':
					case '/': builder.Append(c); break;
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'u':
						if (mIndex + 4 > mText.Length)
						{
							throw Error();
						}
						// int.Parse throws FormatException itself on non-hex digits.
						builder.Append((char)int.Parse(mText.Substring(mIndex, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
						mIndex += 4;
						break;
					default:
						throw Error();
				}
			}
		}

		// -?(0|[1-9][0-9]*)(.[0-9]+)?([eE][+-]?[0-9]+)?
		double ParseNumber()
		{
			int start = mIndex;
			Next('-');
			if (!Next('0') && SkipDigits() == 0)
			{
				throw Error();
			}
			if (Next('.') && SkipDigits() == 0)
			{
				throw Error();
			}
			if (Next('e') || Next('E'))
			{
				if (!Next('+'))
				{
					Next('-');
				}
				if (SkipDigits() == 0)
				{
					throw Error();
				}
			}
			return double.Parse(mText.Substring(start, mIndex - start), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		void ExpectWord(string inWord)
		{
			if (mText.Length - mIndex < inWord.Length || string.CompareOrdinal(mText, mIndex, inWord, 0, inWord.Length) != 0)
			{
				throw Error();
			}
			mIndex += inWord.Length;
		}

		// Skips whitespace, then consumes inChar if it is next.
		bool Accept(char inChar)
		{
			SkipWhitespace();
			return Next(inChar);
		}

		bool Next(char inChar)
		{
			if (mIndex < mText.Length && mText[mIndex] == inChar)
			{
				mIndex++;
				return true;
			}
			return false;
		}

		int SkipDigits()
		{
			int start = mIndex;
			while (mIndex < mText.Length && mText[mIndex] >= '0' && mText[mIndex] <= '9')
			{
				mIndex++;
			}
			return mIndex - start;
		}

		void SkipWhitespace()
		{
			while (mIndex < mText.Length && (mText[mIndex] == ' ' || mText[mIndex] == '\t' || mText[mIndex] == '\n' || mText[mIndex] == '\r'))
			{
				mIndex++;
			}
		}

		FormatException Error()
		{
			return new FormatException("NoJSON: invalid text at " + mIndex);
		}
	}
}
