/*
 * Represents one lexical unit produced by Tokenizer. Punctuation, the three literals and end of
 * input are shared static instances that Parser compares by reference, while strings and numbers
 * are fresh instances carrying their value. A token is a string if valueString is set and a number
 * if valueNumber is set. The constructor overload chosen by the argument's compile-time type
 * decides which, so a string argument always becomes a string token.
 */
using System;
using com.ibm.team.foundation.json.resources;

namespace com.ibm.team.foundation.json
{
    public class Token
    { 
        /// <summary>
        /// These instances set neither field, so IsString and IsNumber are false for all of them.
        /// </summary>
        public static readonly Token TokenEOF = new Token();
        public static readonly Token TokenBraceL = new Token();
        public static readonly Token TokenBraceR = new Token();
        public static readonly Token TokenBrackL = new Token();
        public static readonly Token TokenBrackR = new Token();
        public static readonly Token TokenColon = new Token();
        public static readonly Token TokenComma = new Token();
        public static readonly Token TokenTrue = new Token();
        public static readonly Token TokenFalse = new Token();
        public static readonly Token TokenNull = new Token();

        private readonly string valueString;
        private readonly object valueNumber;

        public Token()
        {

        }

        public Token(string value)
        {
            valueString = value;
        }

        public Token(object value)
        {
            valueNumber = value;
        }

        public string GetString()
        {
            return valueString;
        }

        public object GetNumber()
        {
            return valueNumber;
        }

        public bool IsString()
        {
            // An empty string is still a string token, so "" in the input gives a key or value of
            // length 0.
            return valueString != null;
        }

        public bool IsNumber()
        {
            return valueNumber != null;
        }

        public  override string ToString()
        {
            // Sentinels are checked before the value fields, and a token with neither field set is
            // reported as unknown.
            if (this == TokenEOF)
            {
                return "Token: EOF";
            }
            if (this == TokenBraceL)
            {
                return "Token: {";
            }
            if (this == TokenBraceR)
            {
                return "Token: }";
            }
            if (this == TokenBrackL)
            {
                return "Token: [";
            }
            if (this == TokenBrackR)
            {
                return "Token: ]";
            }
            if (this == TokenColon)
            {
                return "Token: :";
            }
            if (this == TokenComma)
            {
                return "Token: ,";
            }
            if (this == TokenTrue)
            {
                return "Token: true";
            }
            if (this == TokenFalse)
            {
                return "Token: false";
            }
            if (this == TokenNull)
            {
                return "Token: null";
            }
            if (IsNumber())
            {
                return string.Format("Token: Number - {0}", GetNumber());
            }
            if (IsString())
            {
                return string.Format("Token: String - \"{0}\"", GetString());
            }
            return "Token: unknown";
        }
    }
}
