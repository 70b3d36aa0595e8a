/*
 * Walks an XMLStorageHelperCollection by index: the position starts at -1, MoveNext advances it
 * before checking it against Count, and Current reads the helper at that index through the
 * collection's int indexer.
 */
using System.Collections;

namespace Callalor.DDP.ConfigurationManagement
{
    internal class XMLStorageHelperEnumerator : IEnumerator
    {
        private int _currentIndex;
        private readonly XMLStorageHelperCollection _xmlStorageHelperCollection;

        public XMLStorageHelperEnumerator(XMLStorageHelperCollection xmlStorageHelperCollection)
        {
            _xmlStorageHelperCollection = xmlStorageHelperCollection;
            _currentIndex = -1;
        }

        #region IEnumerator Members

        public bool MoveNext()
        {
            _currentIndex++;
            return _currentIndex < _xmlStorageHelperCollection.Count;
        }

        public object Current
        {
            // Valid only after MoveNext has returned true.
            get { return _xmlStorageHelperCollection[_currentIndex]; }
        }

        public void Reset()
        {
            _currentIndex = -1;
        }

        #endregion
    }
}
