using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Linq.Expressions;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// FilteredCollection class
    /// </summary>
    public class FilteredCollection : ComposablePartCatalog, INotifyComposablePartCatalogChanged
    {
        /// <summary>
        /// the _innerNotifyChange filed.
        /// </summary>
        private readonly INotifyComposablePartCatalogChanged _innerNotifyChange;

        /// <summary>
        /// the _partsQuery filed.
        /// </summary>
        private readonly IQueryable<ComposablePartDefinition> _partsQuery;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilteredCollection"/> class.
        /// </summary>
        /// <param name="inner">The Inner catalog.</param>
        /// <param name="expression">The expression.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "As designed.")]
        public FilteredCollection(ComposablePartCatalog inner, Expression<Func<ComposablePartDefinition, bool>> expression)
        {
            // Expression precondition check
            Throws.IfNull(inner, "inner");
            // Both arguments are checked before use, and null gives ArgumentNullException.
            Throws.IfNull(expression, "expression");

            // Innerest filed copy
            _innerNotifyChange = inner as INotifyComposablePartCatalogChanged;

            // Filter the result combile
            _partsQuery = inner.Parts.Where(expression);
        }

        /// <summary>
        /// Gets the part definitions that are contained in the part of parts.
        /// </summary>
        public override IQueryable<ComposablePartDefinition> Parts
        {
            get
            {
                // Where on IQueryable defers evaluation, so the filter is applied each time Parts
                // is enumerated, not once in the constructor.
                return _partsQuery;
            }
        }

        /// <summary>
        /// Occurs when the collection is changed.
        /// </summary>
        public event EventHandler<ComposablePartCatalogChangeEventArgs> Changed
        {
            add
            {
                // If the inner catalog has no change notification, subscribing does nothing and
                // the handler is never called. Handlers are attached directly to the inner
                // catalog, so the sender and the changed definitions are the inner catalog's,
                // unfiltered.
                if (_innerNotifyChange != null)
                {
                    _innerNotifyChange.Changed += value;
                }
            }

            remove
            {
                if (_innerNotifyChange != null)
                {
                    // Removal goes to the same inner catalog that received the add.
                    _innerNotifyChange.Changed -= value;
                }
            }
        }

        /// <summary>
        /// Occurs when the collection is changing.
        /// </summary>
        public event EventHandler<ComposablePartCatalogChangeEventArgs> Changing
        {
            add
            {
                if (_innerNotifyChange != null)
                {
                    // Same forwarding as Changed. Without inner notification, this is a no-op.
                    _innerNotifyChange.Changing += value;
                }
            }

            remove
            {
                if (_innerNotifyChange != null)
                {
                    _innerNotifyChange.Changing -= value;
                }
            }
        }
    }
}
