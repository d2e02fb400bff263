namespace com.ibm.team.foundation.json.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class JSONResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal JSONResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.foundation.json.resources.JSONResources", typeof(JSONResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string JSONArray_error_parse_wrong_result {
            get {
                return ResourceManager.GetString("JSONArray_error_parse_wrong_result", resourceCulture);
            }
        }
        
        internal static string JSONArray_error_while_serializing {
            get {
                return ResourceManager.GetString("JSONArray_error_while_serializing", resourceCulture);
            }
        }
        
        internal static string JSONObject_error_parse_wrong_result {
            get {
                return ResourceManager.GetString("JSONObject_error_parse_wrong_result", resourceCulture);
            }
        }
        
        internal static string JSONObject_error_while_serializing {
            get {
                return ResourceManager.GetString("JSONObject_error_while_serializing", resourceCulture);
            }
        }
        
        internal static string Parser_error_expect_colon {
            get {
                return ResourceManager.GetString("Parser_error_expect_colon", resourceCulture);
            }
        }
        
        internal static string Parser_error_expect_key {
            get {
                return ResourceManager.GetString("Parser_error_expect_key", resourceCulture);
            }
        }
        
        internal static string Parser_error_expect_lbrace {
            get {
                return ResourceManager.GetString("Parser_error_expect_lbrace", resourceCulture);
            }
        }
        
        internal static string Parser_error_expect_lcurly {
            get {
                return ResourceManager.GetString("Parser_error_expect_lcurly", resourceCulture);
            }
        }
        
        internal static string Parser_error_expect_rbrace {
            get {
                return ResourceManager.GetString("Parser_error_expect_rbrace", resourceCulture);
            }
        }
        
        internal static string Parser_error_expect_rcurly {
            get {
                return ResourceManager.GetString("Parser_error_expect_rcurly", resourceCulture);
            }
        }
        
        internal static string Parser_error_expect_token {
            get {
                return ResourceManager.GetString("Parser_error_expect_token", resourceCulture);
            }
        }
        
        internal static string Parser_error_expect_value {
            get {
                return ResourceManager.GetString("Parser_error_expect_value", resourceCulture);
            }
        }
        
        internal static string Parser_error_unterminated_array {
            get {
                return ResourceManager.GetString("Parser_error_unterminated_array", resourceCulture);
            }
        }
        
        internal static string Parser_error_unterminated_object {
            get {
                return ResourceManager.GetString("Parser_error_unterminated_object", resourceCulture);
            }
        }
        
        internal static string Serializer_error_array_element_invalid {
            get {
                return ResourceManager.GetString("Serializer_error_array_element_invalid", resourceCulture);
            }
        }
        
        internal static string Serializer_error_key_invalid {
            get {
                return ResourceManager.GetString("Serializer_error_key_invalid", resourceCulture);
            }
        }
        
        internal static string Serializer_error_unsupported_type {
            get {
                return ResourceManager.GetString("Serializer_error_unsupported_type", resourceCulture);
            }
        }
        
        internal static string Serializer_error_value_invalid {
            get {
                return ResourceManager.GetString("Serializer_error_value_invalid", resourceCulture);
            }
        }
        
        internal static string Tokenizer_error_invalid_number {
            get {
                return ResourceManager.GetString("Tokenizer_error_invalid_number", resourceCulture);
            }
        }
        
        internal static string Tokenizer_error_unexpected_character {
            get {
                return ResourceManager.GetString("Tokenizer_error_unexpected_character", resourceCulture);
            }
        }
        
        internal static string Tokenizer_error_unexpected_hex_digit {
            get {
                return ResourceManager.GetString("Tokenizer_error_unexpected_hex_digit", resourceCulture);
            }
        }
        
        internal static string Tokenizer_error_unexpected_identifier {
            get {
                return ResourceManager.GetString("Tokenizer_error_unexpected_identifier", resourceCulture);
            }
        }
        
        internal static string Tokenizer_error_unsupported_escape_sequence {
            get {
                return ResourceManager.GetString("Tokenizer_error_unsupported_escape_sequence", resourceCulture);
            }
        }
        
        internal static string Tokenizer_error_unterminated_string {
            get {
                return ResourceManager.GetString("Tokenizer_error_unterminated_string", resourceCulture);
            }
        }
        
        internal static string Tokenizer_on_offset {
            get {
                return ResourceManager.GetString("Tokenizer_on_offset", resourceCulture);
            }
        }
    }
}
