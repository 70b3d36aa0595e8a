// Stand-in for the DevExpress WPF editors library (DevExpress.Xpf.Editors.Filtering): the filter editor control.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpf.Editors.Filtering
{
    /// <summary>
    /// Edits a filter criteria as text. ApplyFilter parses the text into FilterCriteria (which the
    /// owning grid binds to); text that does not parse is marked and leaves FilterCriteria as it was.
    /// </summary>
    public class FilterControl : Control
    {
        public static readonly DependencyProperty FilterCriteriaProperty =
            DependencyProperty.Register("FilterCriteria", typeof(CriteriaOperator), typeof(FilterControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFilterCriteriaChanged));

        private readonly TextBox _textBox;

        public FilterControl()
        {
            _textBox = new TextBox { AcceptsReturn = false, MinWidth = 300, MinHeight = 60, TextWrapping = TextWrapping.Wrap };
            var template = new ControlTemplate(typeof(FilterControl));
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(ContentPresenter.ContentProperty, _textBox);
            template.VisualTree = presenter;
            Template = template;
        }

        public CriteriaOperator FilterCriteria
        {
            get { return (CriteriaOperator)GetValue(FilterCriteriaProperty); }
            set { SetValue(FilterCriteriaProperty, value); }
        }

        /// <summary>
        /// The criteria the text now describes.
        /// </summary>
        public CriteriaOperator ActualFilterCriteria
        {
            get { return CriteriaOperator.Parse(_textBox.Text); }
        }

        public void ApplyFilter()
        {
            try
            {
                FilterCriteria = ActualFilterCriteria;
                _textBox.ClearValue(Control.BorderBrushProperty);
                _textBox.ToolTip = null;
            }
            catch (FormatException exception)
            {
                _textBox.BorderBrush = Brushes.Red;
                _textBox.ToolTip = exception.Message;
            }
        }

        private static void OnFilterCriteriaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (FilterControl)d;
            control._textBox.Text = CriteriaOperator.ToString((CriteriaOperator)e.NewValue);
        }
    }
}
