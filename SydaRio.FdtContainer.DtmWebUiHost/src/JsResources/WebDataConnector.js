// The page's side of a DTM web user interface in WebUiHostControl: window.FdtWebDataConnector hands
// the page's calls to the host objects PrivateFdtWebDataConnector and PrivateFdtWebTrace.
(function () {
    'use strict';

    var hostObjects = window.chrome.webview.hostObjects;
    var lastInit = null;

    var connector = {
        webFrameId: null,

        init: function (wssUrl, systemTag, functionId, invokeId) {
            lastInit = [wssUrl, systemTag, functionId, invokeId];
            return hostObjects.PrivateFdtWebDataConnector.Init(wssUrl, systemTag, functionId, invokeId);
        },

        reInit: function () {
            return lastInit === null ? Promise.resolve(false) : connector.init.apply(connector, lastInit);
        },

        // Resolves with the response object; null when the user interface was closed.
        sendMessages: function (request) {
            return hostObjects.PrivateFdtWebDataConnector.SendMessagesAsync(JSON.stringify(request)).then(function (result) {
                return result ? JSON.parse(result) : null;
            });
        },

        cancelSendMessages: function (requestId) {
            return hostObjects.PrivateFdtWebDataConnector.CancelSendMessagesAsync(requestId).then(function (result) {
                return result ? JSON.parse(result) : null;
            });
        },

        setUiOpenFlag: function (opened) {
            return hostObjects.PrivateFdtWebDataConnector.SetUiOpenFlag(opened);
        },

        trace: function (level, context, message, error) {
            return hostObjects.PrivateFdtWebTrace.Trace(level, context, message, error || '');
        },

        isTraceLevelEnabled: function (level) {
            return hostObjects.PrivateFdtWebTrace.IsTraceLevelEnabled(level);
        },

        // The page listens to the 'fdtshowidentarea' event.
        showIdentArea: function (show) {
            window.dispatchEvent(new CustomEvent('fdtshowidentarea', { detail: show }));
        }
    };

    window.chrome.webview.addEventListener('message', function (event) {
        if (event.data && event.data.MessageId === 'init') {
            connector.webFrameId = event.data.Parameter;
            connector.setUiOpenFlag(true);
        }
    });

    window.addEventListener('unload', function () {
        connector.setUiOpenFlag(false);
    });

    window.FdtWebDataConnector = connector;
})();
