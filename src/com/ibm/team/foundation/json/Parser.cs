/*
 * Turns the tokens from a Tokenizer into JSONObject, JSONArray and scalar values by recursive
 * descent. lastToken is a one-token lookahead shared by all methods: each method expects it to
 * hold the first token of its construct and leaves it on the token just after. Parse primes that
 * lookahead and must be the first call. ParseObject and ParseArray call ParseValue for their
 * members, which recurses back into them for nested containers. Errors surface as IOException
 * carrying the tokenizer's offset.
 */
using System.IO;
using com.ibm.team.foundation.json.resources;


namespace com.ibm.team.foundation.json
{
    public class Parser
    {
        private readonly Tokenizer tokenizer;
        private Token lastToken;

        public Parser(TextReader reader)
        {
            tokenizer = new Tokenizer(reader);
        }

        public object Parse()
        {
            // Tokens after the first complete value are never requested, so input such as "1 2"
            // yields 1.
            lastToken = tokenizer.Next();
            return ParseValue();
        }

        public JSONObject ParseObject()
        {
            JSONObject obj = new JSONObject();
            // ParseValue calls this only on TokenBraceL, so this check matters only for direct
            // calls from outside.
            if (lastToken != Token.TokenBraceL)
            {
                throw new IOException(string.Format(JSONResources.Parser_error_expect_lcurly, tokenizer.CurrentOffset()));
            }
            lastToken = tokenizer.Next();
            // A comma followed straight by the closing brace ends the object, so a trailing comma
            // as in {"a":1,} is accepted.
            while (true)
            {
                if (lastToken == Token.TokenEOF)
                {
                    throw new IOException(string.Format(JSONResources.Parser_error_unterminated_object, tokenizer.CurrentOffset()));
                }
                if (lastToken == Token.TokenBraceR)
                {
                    lastToken = tokenizer.Next();
                    return obj;
                }
                // Keys must be string tokens; the tokenizer allows either quote style.
                if (!lastToken.IsString())
                {
                    throw new IOException(string.Format(JSONResources.Parser_error_expect_key, tokenizer.CurrentOffset()));
                }
                string key = lastToken.GetString();
                lastToken = tokenizer.Next();
                if (lastToken != Token.TokenColon)
                {
                    throw new IOException(string.Format(JSONResources.Parser_error_expect_colon, tokenizer.CurrentOffset()));
                }
                lastToken = tokenizer.Next();
                object value = ParseValue();
                // Put overwrites on a repeated key, so in {"a":1,"a":2} the value 2 is kept.
                obj.Put(key, value);
                if (lastToken == Token.TokenComma)
                {
                    lastToken = tokenizer.Next();
                    continue;
                }
                // Anything other than a comma or closing brace after a value ends the loop and
                // falls through to the missing-brace error.
                if (lastToken != Token.TokenBraceR)
                {
                    break;
                }
            }
            throw new IOException(string.Format(JSONResources.Parser_error_expect_rcurly, tokenizer.CurrentOffset()));
        }

        public JSONArray ParseArray()
        {
            JSONArray arr = new JSONArray();
            if (lastToken != Token.TokenBrackL)
            {
                throw new IOException(string.Format(JSONResources.Parser_error_expect_lbrace, tokenizer.CurrentOffset()));
            }
            lastToken = tokenizer.Next();
            // As with objects, [1,] yields a one-element array and [] an empty one.
            while (true)
            {
                if (lastToken == Token.TokenEOF)
                {
                    throw new IOException(string.Format(JSONResources.Parser_error_unterminated_array, tokenizer.CurrentOffset()));
                }
                if (lastToken == Token.TokenBrackR)
                {
                    lastToken = tokenizer.Next();
                    return arr;
                }
                object value = ParseValue();
                arr.Add(value);
                if (lastToken == Token.TokenComma)
                {
                    lastToken = tokenizer.Next();
                    continue;
                }
                if (lastToken != Token.TokenBrackR)
                {
                    break;
                }
            }
            throw new IOException(string.Format(JSONResources.Parser_error_expect_rbrace, tokenizer.CurrentOffset()));
        }

        /// <summary>
        /// Scalars consume their token here. Containers are handed to ParseArray or ParseObject
        /// with the opening token still in lastToken. Numbers arrive as the boxed long or double
        /// built by the tokenizer.
        /// </summary>
        public object ParseValue()
        {
            if (lastToken == Token.TokenEOF)
            {
                throw new IOException(string.Format(JSONResources.Parser_error_expect_value, tokenizer.CurrentOffset()));
            }
            if (lastToken.IsNumber())
            {
                object result = lastToken.GetNumber();
                lastToken = tokenizer.Next();
                return result;
            }
            if (lastToken.IsString())
            {
                string result = lastToken.GetString();
                lastToken = tokenizer.Next();
                return result;
            }
            if (lastToken == Token.TokenFalse)
            {
                lastToken = tokenizer.Next();
                return false;
            }
            if (lastToken == Token.TokenTrue)
            {
                lastToken = tokenizer.Next();
                return true;
            }
            if (lastToken == Token.TokenNull)
            {
                lastToken = tokenizer.Next();
                return null;
            }
            if (lastToken == Token.TokenBrackL)
            {
                return ParseArray();
            }
            if (lastToken == Token.TokenBraceL)
            {
                return ParseObject();
            }
            // A colon, comma or closing bracket where a value belongs ends up here.
            throw new IOException(string.Format(JSONResources.Parser_error_expect_token, lastToken, tokenizer.CurrentOffset()));
        }
    }

}
