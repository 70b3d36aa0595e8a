/*
 * Decorates an FDT communication object so that each call is recorded in a journal and then passed
 * on unchanged. Begin and Cancel calls log their arguments first and then forward them. End calls
 * forward first and then log the returned result. Any exception, whether from the wrapped object
 * or from the journal, is written with LogException and rethrown.
 */
using System;

/// <summary>
/// Wraps a communication object and writes every request, response and exception
/// to a journal file.
/// </summary>
internal sealed class LoggingCommunication : Fdt.Communication.ICommunication
{
    /// <summary>
    /// The wrapped communication object that does the actual work; every interface method delegates
    /// to it.
    /// </summary>
    private readonly Fdt.Communication.ICommunication _communication;
    private readonly CommunicationLogger _logger;

    public LoggingCommunication(Fdt.Communication.ICommunication communication, string journalDirectory, string journalFileNameExtension)
    {
        _communication = communication;
        // Creating the logger here creates the journal directory if needed and fixes the journal
        // file name at construction time.
        _logger = new CommunicationLogger(journalDirectory, journalFileNameExtension);
    }

    public IAsyncResult BeginConnect(Fdt.Communication.ConnectRequest request, Fdt.Communication.AbortCallback abortCallback, Fdt.ProgressCallback progressCallback, AsyncCallback asyncCallback, object state)
    {
        try
        {
            // Logging runs inside the try before the forward, so if writing the journal throws,
            // that exception is logged and rethrown and the wrapped BeginConnect is not called.
            _logger.LogConnectRequest(request);
            return _communication.BeginConnect(request, abortCallback, progressCallback, asyncCallback, state);
        }
        catch (Exception exception)
        {
            _logger.LogException(exception);
            // A bare throw rethrows the same exception object and keeps its stack trace for the
            // caller.
            throw;
        }
    }

    public void CancelConnect(IAsyncResult asyncResult)
    {
        try
        {
            _logger.LogConnectCancel();
            _communication.CancelConnect(asyncResult);
        }
        catch (Exception exception)
        {
            _logger.LogException(exception);
            throw;
        }
    }

    public Fdt.Communication.ConnectResponse EndConnect(IAsyncResult asyncResult)
    {
        try
        {
            // The response is logged only after EndConnect returns; if that call throws, only the
            // exception reaches the journal.
            Fdt.Communication.ConnectResponse response = _communication.EndConnect(asyncResult);
            _logger.LogConnectResponse(response);
            return response;
        }
        catch (Exception exception)
        {
            _logger.LogException(exception);
            throw;
        }
    }

    public IAsyncResult BeginCommunicationRequest(Fdt.FdtList<Fdt.Communication.TransactionRequest> requests, Guid ddId, Fdt.ProgressCallback<Fdt.FdtList<Fdt.Communication.TransactionResponse>> progressCallback, AsyncCallback asyncCallback, object state)
    {
        try
        {
            // The request list is logged even when null; the logger notes that case and skips the
            // end marker.
            _logger.LogCommunicationRequest(requests, ddId);
            return _communication.BeginCommunicationRequest(requests, ddId, progressCallback, asyncCallback, state);
        }
        catch (Exception exception)
        {
            _logger.LogException(exception);
            throw;
        }
    }

    public void CancelCommunicationRequest(IAsyncResult asyncResult)
    {
        try
        {
            _logger.LogCommunicationCancel();
            _communication.CancelCommunicationRequest(asyncResult);
        }
        catch (Exception exception)
        {
            _logger.LogException(exception);
            throw;
        }
    }

    public Fdt.FdtList<Fdt.Communication.TransactionResponse> EndCommunicationRequest(IAsyncResult asyncResult)
    {
        try
        {
            Fdt.FdtList<Fdt.Communication.TransactionResponse> responses = _communication.EndCommunicationRequest(asyncResult);
            _logger.LogCommunicationResponse(responses);
            return responses;
        }
        catch (Exception exception)
        {
            _logger.LogException(exception);
            throw;
        }
    }

    public IAsyncResult BeginDisconnect(Fdt.Communication.DisconnectRequest request, Fdt.ProgressCallback progressCallback, AsyncCallback asyncCallback, object state)
    {
        try
        {
            _logger.LogDisconnectRequest(request);
            return _communication.BeginDisconnect(request, progressCallback, asyncCallback, state);
        }
        catch (Exception exception)
        {
            _logger.LogException(exception);
            throw;
        }
    }

    public Fdt.Communication.DisconnectResponse EndDisconnect(IAsyncResult asyncResult)
    {
        try
        {
            Fdt.Communication.DisconnectResponse response = _communication.EndDisconnect(asyncResult);
            // Only the completion markers are written; the content of the DisconnectResponse is
            // not serialized into the journal.
            _logger.LogDisconnectComplete();
            return response;
        }
        catch (Exception exception)
        {
            _logger.LogException(exception);
            throw;
        }
    }
}
