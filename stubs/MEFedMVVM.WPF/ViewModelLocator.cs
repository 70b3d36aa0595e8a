// Stand-in for MEFedMVVM's view-model locator (MEFedMVVM.ViewModelLocator): a view names its view model, which comes from the service locator.
using System.ComponentModel;
using System.Windows;
using CommonServiceLocator;

namespace MEFedMVVM.ViewModelLocator
{
    /// <summary>
    /// The attached property ViewModel: set on a view to the name a view model is exported under
    /// (ExportViewModel), it makes that view model the view's DataContext.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.RegisterAttached(
            "ViewModel", typeof(string), typeof(ViewModelLocator), new PropertyMetadata(null, OnViewModelChanged));

        public static string GetViewModel(DependencyObject element)
        {
            return (string)element.GetValue(ViewModelProperty);
        }

        public static void SetViewModel(DependencyObject element, string value)
        {
            element.SetValue(ViewModelProperty, value);
        }

        private static void OnViewModelChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var view = element as FrameworkElement;
            var name = e.NewValue as string;
            if (view == null || string.IsNullOrEmpty(name) || DesignerProperties.GetIsInDesignMode(view) || !ServiceLocator.IsLocationProviderSet)
            {
                return;
            }

            view.DataContext = ServiceLocator.Current.GetInstance(typeof(object), name);
        }
    }
}
