namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using MelmeNix.Application.Infrastructure;

    /// <summary>
    /// <see cref="ProgressBarFactory"/> provides the capability to create the instance of <see cref="IProgressBar"/>.
    /// </summary>
    [Export(typeof(IProgressBarFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProgressBarFactory : IProgressBarFactory, IDisposable
    {
        private readonly ICompositionContainerProvider _compositionContainerProvider;

        /// <summary>
        /// Each progress bar gets its own child container, keyed by its lazy export, so that
        /// container can be released and disposed with it.
        /// </summary>
        private Dictionary<Lazy<IProgressBar>, CompositionContainer> _progressBarContainers;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressBarFactory"/> class.
        /// </summary>
        /// <param name="compositionContainerProvider">The composition container provider.</param>
        [ImportingConstructor]
        public ProgressBarFactory(ICompositionContainerProvider compositionContainerProvider)
        {
            _compositionContainerProvider = compositionContainerProvider;
            _progressBarContainers = new Dictionary<Lazy<IProgressBar>, CompositionContainer>();
        }

        /// <summary>
        /// Creates the progress bar, created progress bar instance is not shared.
        /// </summary>
        /// <returns><see cref="IProgressBar"/>.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "We need to dispose it later.")]
        public IProgressBar CreateProgressBar()
        {
            var container = new CompositionContainer(_compositionContainerProvider.GetNonsharedPartCatalog, _compositionContainerProvider.MainCompositionContainer);
            var progressBar = container.GetExport<IProgressBar>();
            if (progressBar != null)
            {
                _progressBarContainers.Add(progressBar, container);
                return progressBar.Value;
            }

            return null;
        }

        /// <summary>
        /// Disposes the progress bar.
        /// </summary>
        /// <param name="progressBar">The progress bar.</param>
        public void DisposeProgressBar(IProgressBar progressBar)
        {
            // Matching is by reference to the bar's value. A bar not made by this factory, or one
            // already disposed, is ignored.
            if (_progressBarContainers.Any(x => x.Key.Value == progressBar))
            {
                var lazyProgressBar = _progressBarContainers.First(x => x.Key.Value == progressBar).Key;
                // The export is released before its container is disposed, and the entry is
                // removed last so the lookups above stay valid.
                _progressBarContainers[lazyProgressBar].ReleaseExport(lazyProgressBar);
                _progressBarContainers[lazyProgressBar].Dispose();
                _progressBarContainers.Remove(lazyProgressBar);
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="dispose"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        private void Dispose(bool dispose)
        {
            // Only the managed child containers are held, so there is nothing to free when called
            // with false.
            if (!dispose)
            {
                return;
            }

            foreach (var item in _progressBarContainers)
            {
                item.Value.Dispose();
            }
        }
    }
}
