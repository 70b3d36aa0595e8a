/*
 * Sends all criteria patching through one shared PatchCriteriaVisitor, so each call to
 * PatchCriteriaByFieldName reuses the same visitor.
 */
namespace MelmeNix.Application.ApplicationViews.View.Helper
{
    using DevExpress.Data.Filtering;

    public class CriteriaHelper
    {
        private static PatchCriteriaVisitor _visitor;

        public static PatchCriteriaVisitor Visitor
        {
            // The visitor is built on first read and then kept in the static field.
            get { return _visitor ?? (_visitor = new PatchCriteriaVisitor()); }
        }

        public static CriteriaOperator PatchCriteriaByFieldName(string[] fieldToPatch, CriteriaOperator op)
        {
            return Visitor.PatchCriteriaByFieldName(fieldToPatch, op);
        }
    }
}
