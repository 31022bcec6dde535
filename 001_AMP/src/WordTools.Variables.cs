using System;
using Microsoft.Office.Interop.Word;

namespace AMP {
    // The other half of WordTools: the active document's variables and Word's schema library.
    public partial class WordTools {

        /**
         * Returns the value of the active document's variable name, or defaultValue when there is
         * no active document or no such variable
         */
        public static string GetVariable(string name, string defaultValue) {
            Document doc = GetActiveDocument();
            return doc == null ? defaultValue : GetVariable(doc, name, defaultValue);
        }

        /**
         * Returns the value of doc's variable name, or defaultValue when there is no such variable
         */
        public static string GetVariable(Document doc, string name, string defaultValue) {
            foreach (Variable v in doc.Variables) {
                if (v.Name == name) {
                    return v.Value;
                }
            }
            return defaultValue;
        }

        /**
         * Stores value in the active document's variable name, adding the variable when it does
         * not exist yet
         */
        public static void SetVariable(string name, string value) {
            Document doc = GetActiveDocument();
            foreach (Variable v in doc.Variables) {
                if (v.Name == name) {
                    v.Value = value;
                    return;
                }
            }
            object val = value;
            doc.Variables.Add(name, ref val);
        }

        /**
         * Returns the schema installed in Word's schema library under the namespace uri, or null
         * when none is installed
         */
        public static XMLNamespace GetNamespace(string uri) {
            foreach (XMLNamespace ns in WordApp.XMLNamespaces) {
                if (ns.URI == uri) {
                    return ns;
                }
            }
            return null;
        }
    }
}
