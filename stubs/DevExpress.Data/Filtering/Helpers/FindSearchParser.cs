// Stand-in for the DevExpress data library (DevExpress.Data.Filtering.Helpers): the grid's search text as terms and as criteria.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.Data.Helpers;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>
    /// Splits a search text into terms: words separated by blanks, "quoted phrases" kept whole,
    /// and field:word (or field:"phrase") limited to one field.
    /// </summary>
    public class FindSearchParser
    {
        public FindSearchParserResults Parse(string text)
        {
            var results = new FindSearchParserResults(text);
            if (string.IsNullOrEmpty(text))
            {
                return results;
            }

            int position = 0;
            while (position < text.Length)
            {
                while (position < text.Length && char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
                if (position >= text.Length)
                {
                    break;
                }

                string field = null;
                var word = ReadWord(text, ref position);
                if (position < text.Length && text[position] == ':' && word.Length > 0)
                {
                    position++;
                    field = word;
                    word = position < text.Length && !char.IsWhiteSpace(text[position]) ? ReadWord(text, ref position) : string.Empty;
                }
                if (word.Length > 0)
                {
                    results.Terms.Add(new FindSearchTerm(field, word));
                }
            }
            return results;
        }

        private static string ReadWord(string text, ref int position)
        {
            var builder = new StringBuilder();
            if (text[position] == '"')
            {
                position++;
                while (position < text.Length && text[position] != '"')
                {
                    builder.Append(text[position++]);
                }
                if (position < text.Length)
                {
                    position++;
                }
                return builder.ToString();
            }

            while (position < text.Length && !char.IsWhiteSpace(text[position]) && text[position] != ':')
            {
                builder.Append(text[position++]);
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Turns search terms into criteria over the searched columns.
    /// </summary>
    public static class DxFtsContainsHelper
    {
        /// <summary>
        /// Each term must be contained in at least one of the columns (or in its own field when
        /// it names one); terms are joined with And. No terms give an empty group, which every
        /// row meets.
        /// </summary>
        public static CriteriaOperator Create(string[] columns, FindSearchParserResults parseResult)
        {
            var terms = new List<CriteriaOperator>();
            foreach (var term in parseResult.Terms)
            {
                if (term.FieldName != null)
                {
                    var field = columns.FirstOrDefault(c => string.Equals(c, term.FieldName, System.StringComparison.OrdinalIgnoreCase)) ?? term.FieldName;
                    terms.Add(Contains(field, term.Text));
                    continue;
                }
                terms.Add(new GroupOperator(GroupOperatorType.Or, columns.Select(c => Contains(c, term.Text))));
            }
            return new GroupOperator(GroupOperatorType.And, terms);
        }

        private static CriteriaOperator Contains(string field, string text)
        {
            return new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty(field), new OperandValue(text));
        }
    }
}
