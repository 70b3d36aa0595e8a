// Stand-in for the DevExpress data library (DevExpress.Data.Helpers): the parsed terms of a grid search text.
using System.Collections.Generic;

namespace DevExpress.Data.Helpers
{
    /// <summary>
    /// One term of a search text: the words to find and, for "field:words", the field it is
    /// limited to (null for all searched columns).
    /// </summary>
    public class FindSearchTerm
    {
        public FindSearchTerm(string fieldName, string text)
        {
            FieldName = fieldName;
            Text = text;
        }

        public string FieldName { get; private set; }

        public string Text { get; private set; }
    }

    /// <summary>
    /// The terms of a search text in the order written; every term must be found in a row.
    /// </summary>
    public class FindSearchParserResults
    {
        private readonly List<FindSearchTerm> _terms = new List<FindSearchTerm>();

        public FindSearchParserResults(string sourceText)
        {
            SourceText = sourceText;
        }

        public string SourceText { get; private set; }

        public IList<FindSearchTerm> Terms
        {
            get { return _terms; }
        }
    }
}
