/*
 * Adapts calls from the Fdt100 communication interface onto an FDT 3 communication channel taken
 * from a channel container. Incoming FDT 1.0 transaction XML is deserialized and then dispatched
 * by type. Transaction requests go to the channel's Communication, and subscribe and unsubscribe
 * requests go to its Subscription, each started on a thread-pool worker. Completions and
 * subscription notifications come back through callbacks that carry a NameInfoPair or look up a
 * CommunicationHandler in the lock-guarded context list. Abort handling and container disposal
 * remove entries from that list. When a setting allows it, container disposal also disconnects the
 * removed contexts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Fdt;
using Fdt.Communication;
using Fdt.Transformers;
using MelmeNix.DtmInterop;
using MelmeNix.DtmInterop.Utilities;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;
using MelmeNix.Runtime.Utilities.Fdt3;
using AbortCallback = Fdt.Communication.AbortCallback;
using SubscriptionCallback = Fdt.Communication.SubscriptionCallback;

/// <summary>
/// This is the class for making Fdt 3  to Fdt 1 adaptations. 
/// </summary>
internal sealed partial class FdtCommunicationHandler : CommunicationHandlerBase, Jigfdt.Fdt100.IFdtCommunication
{
    #region Fields
    /// <summary>
    /// Source of the FDT 3 communication and subscription interfaces and of the container's
    /// protocol list; its Disposed event is handled by CommChannelContainerDisposed.
    /// </summary>
    private readonly ICommChannelContainerFdt3 fCommChannelContainer;
    /// <summary>
    /// String form of the constructor's GUID, used as the key into the runtime DTM list when
    /// protocols are negotiated.
    /// </summary>
    private readonly string fDtmId;
    private readonly IReadOnlyCollection<BusProtocol> fSupportedProtocols;
    /// <summary>
    /// Handlers matched by communication reference; every read, removal and clear goes through
    /// fLock because callbacks arrive on other threads.
    /// </summary>
    private readonly List<CommunicationHandler> fCommunicationContexts;
    private readonly object fLock;
    /// <summary>
    /// May be null after resolution, so every logging call uses the null-conditional operator.
    /// </summary>
    private readonly IInteropLogger fLogger;

    private readonly ICommunication fCommunication;
    private readonly ISubscription fSubscription;

    #endregion

    #region Methods
    #region Constructors

    public FdtCommunicationHandler(IBaseAspects baseAspects, ICommChannelContainerFdt3 commChannelContainer, Guid dtmId)
        : base(baseAspects)
    {
        this.fCommChannelContainer = commChannelContainer ?? throw new ArgumentNullException(nameof(commChannelContainer));
        this.fCommChannelContainer.Disposed += this.CommChannelContainerDisposed;
        this.fDtmId = GuidConverter.GuidToString(dtmId);
        // Runs after fCommChannelContainer is set, because GetSupportedProtocols reads the
        // container's protocols and the IoC container from the base class.
        this.fSupportedProtocols = this.GetSupportedProtocols(commChannelContainer, dtmId);
        this.fCommunication = this.fCommChannelContainer.Fdt3CommunicationChannel.Communication;
        this.fSubscription = this.fCommChannelContainer.Fdt3CommunicationChannel.Subscription;

        this.fCommunicationContexts = new List<CommunicationHandler>();
        this.fLock = new object();
        this.fLogger = base.IocContainer.Resolve<IInteropLogger>(false);
    }

    #endregion

    #region Implementation of IFdtCommunication


    /// <summary>
    /// Returns false, instead of throwing, on blank input, an unknown communication context, XML
    /// that fails to deserialize, an unsupported message type or any other exception. True only
    /// means the request was queued.
    /// </summary>
    bool Jigfdt.Fdt100.IFdtCommunication.TransactionRequest(string dtmId, string tRqXml)
    {
        this.fLogger?.LogInfo("Jigfdt.Fdt100.IFdtCommunication.TransactionRequest called");

        try
        {
            if (string.IsNullOrWhiteSpace(dtmId))
            {
                this.fLogger?.LogInfo("TransactionRequest stops since DTM ID is null or white space.");
                return false;
            }
            if (string.IsNullOrWhiteSpace(tRqXml))
            {
                this.fLogger?.LogInfo("TransactionRequest stops since FDT 1.0 transaction xml is null or white space.");
                return false;
            }

            this.fLogger?.LogXml("Jigfdt.Fdt100.IFdtCommunication.TransactionRequest Id", tRqXml);
            this.fLogger?.LogInfo("Jigfdt.Fdt100.IFdtCommunication.TransactionRequest TRqXML:" + Environment.NewLine + tRqXml + Environment.NewLine + "End of TransactionRequest." + Environment.NewLine);

            // If the XML has no behavior-namespace element, a fresh random GUID is returned, which
            // will normally match no context and end the call with false.
            var id = GetTransactionRequestId(tRqXml);
            var context = this.GetFdtCommunicationContext(id);
            if (context == null)
            {
                this.fLogger?.LogInfo(string.Format("TransactionRequest stops since no FdtCommunicationSchemaTransfomer found for dtmId: {0}", id));
                return false;
            }

            object meObj;
            try
            {
                // The context supplies the type register, so the same XML may deserialize to
                // different types depending on which handler owns the communication reference.
                meObj = tRqXml.DeserializeFromArbitraryXmlText(context.CustomizeDataRegister());
            }
            catch (Exception e)
            {
                this.fLogger?.LogException(e);
                return false;
            }

            if (meObj is TransactionRequest fdt3Request)
            {
                return this.InternalTransactionRequest(tRqXml, dtmId, id, context, fdt3Request);
            }

            if (meObj is SubscribeRequest subscribeRequest)
            {
                return this.SubscribeSend(subscribeRequest, dtmId, context);
            }

            if (meObj is UnsubscribeRequest unsubscribeRequest)
            {
                return this.UnsubscribeSend(unsubscribeRequest, dtmId, context);
            }

            // Thrown only so the outer catch logs it and the method returns false.
            throw new NotSupportedException("Not supported FDT 1.0 communication message: " + meObj.GetType().Name);
        }
        catch (Exception e)
        {
            this.fLogger?.LogException(e);
            return false;
        }
        finally
        {
            this.fLogger?.LogInfo("Jigfdt.Fdt100.IFdtCommunication.TransactionRequest call exiting.");
        }
    }

    /// <summary>
    /// Builds the FDT 1.0 CommunicationDeclaration XML from the container's protocols, with each
    /// CommunicationIndex written as xsi:nil.
    /// </summary>
    string Jigfdt.Fdt100.IFdtCommunication.GetSupportedProtocols()
    {
        var supportedProtocols = this.fCommChannelContainer.SupportedProtocols.ToList();

        // Fallback example: the DTM requires only HART Basic and the container offers only HART
        // FSK. GetMatches finds nothing, so the first required HART Basic protocol is appended and
        // both protocols are declared.
        if (BaseAspects.HartBasicAndFskInteroperabilityEnabled)
        {
            var requiredProtocols = this.IocContainer
                .Resolve<IDtmRuntimeProject>()
                .RuntimeDtmList[fDtmId]
                .DTMTypeInfo
                .RequiredProtocols;

            var dtmRequiredProtocols = requiredProtocols
                ?.GetMatches(supportedProtocols)
                ?.ToList();

            //If no required protocol matches, the container supports FSK and the DTM requires HART Basic, HART Basic is added to the Supported Protocols list
            if (dtmRequiredProtocols == null || !dtmRequiredProtocols.Any())
            {
                if (requiredProtocols != null
                    && supportedProtocols.Any(x => x.IsHartFsk())
                    && requiredProtocols.Any(x => x.IsHartBasic()))
                {
                    var hartBasic = requiredProtocols.First(x => x.IsHartBasic());

                    supportedProtocols.Add(hartBasic);
                }
            }
        }

        using var sw = new StringWriter(CultureInfo.InvariantCulture);
        
        using var xmlTextWriter = new XmlTextWriter(sw)
        {
            Formatting = Formatting.Indented
        };

        xmlTextWriter.WriteRaw(@"<?xml version=""1.0""?>");
        xmlTextWriter.WriteStartElement("CommunicationDeclaration");
        // An empty local name with the xmlns prefix makes this the default namespace declaration;
        // the next line binds the xsi prefix used by the nil attributes.
        xmlTextWriter.WriteAttributeString("xmlns", string.Empty, null, "urn:IEC62453-305-CommunicationDeclaration1-0-0_Interface");
        xmlTextWriter.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
        xmlTextWriter.WriteStartElement("SupportedProtocols");
        foreach (var protocol in supportedProtocols)
        {
            xmlTextWriter.WriteStartElement("SupportedProtocol");
            xmlTextWriter.WriteAttributeString("ProtocolId", GuidConverter.GuidToString(protocol.ProtocolId));
            xmlTextWriter.WriteAttributeString("ProtocolName", protocol.ProtocolName);
            xmlTextWriter.WriteStartElement("CommunicationIndex");
            xmlTextWriter.WriteAttributeString("xsi:nil", "true");
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteEndElement();
        // Close also ends the still-open CommunicationDeclaration element and flushes into the
        // StringWriter, so it must come before sw.ToString.
        xmlTextWriter.Close();

        return sw.ToString();
    }

    /// <summary>
    /// Sequence calls are not adapted; these three methods return false without looking at the
    /// argument.
    /// </summary>
    bool Jigfdt.Fdt100.IFdtCommunication.SequenceBegin(string sBstring)
    {
        return false;
    }

    bool Jigfdt.Fdt100.IFdtCommunication.SequenceStart(string sBstring)
    {
        return false;
    }

    bool Jigfdt.Fdt100.IFdtCommunication.SequenceEnd(string sBstring)
    {
        return false;
    }
    #endregion
    #region Private Methods
    /// <summary>
    /// Captures the text between the start tag declaring the behavior namespace and the next angle
    /// bracket. A captured value that is not a GUID makes the Guid constructor throw, which the
    /// caller turns into false.
    /// </summary>
    private static Guid GetTransactionRequestId(string tRqXml)
    {
        Match match = Regex.Match(tRqXml, @"(?:xmlns=""urn:IEC62453-301-Behavior1-0-0_Interface"">)([^<>]*)");
        return match.Value.Length == 0 ? Guid.NewGuid() : new Guid(match.Groups[1].Value);
    }

    /// <summary>
    /// Selects the FF H1 specific handler when the given GUID equals the FF H1 protocol id, and the
    /// general handler otherwise.
    /// </summary>
    private static CommunicationHandler CreateCommunicationContext(Jigfdt.Fdt100.IFdtCommunicationEvents communicationEvents, Guid dtmId, FdtCommunicationSchemaTransformer schemaTransformer)
    {
        return dtmId == FFOperations.FFH1ProtocolId ? 
            new FfH1CommunicationHandler(communicationEvents, schemaTransformer) : 
            new CommunicationHandler(communicationEvents, schemaTransformer);
    }

    /// <summary>
    /// Completion callback that finishes an asynchronous disconnect; any exception is logged and
    /// not passed on.
    /// </summary>
    private void BeginDisconnect(IAsyncResult asyncResult)
    {
        this.fLogger?.LogInfo("EndDisconnect");
        try
        {
            this.fCommunication.EndDisconnect(asyncResult);
        }
        catch (Exception e)
        {
            this.fLogger?.LogException(e);
        }
        finally
        {
            this.fLogger?.LogInfo("EndDisconnect finished.");
        }
    }

    /// <summary>
    /// Returns the first handler whose communication reference equals the given GUID, or null when
    /// none matches.
    /// </summary>
    private CommunicationHandler GetFdtCommunicationContext(Guid communicationReference)
    {
        lock (this.fLock)
        {
            return this.fCommunicationContexts.FirstOrDefault(context => context.IsCommunicationReferenceEqualTo(communicationReference));
        }
    }
    private FdtCommunicationSchemaTransformer GetTransformerByCommunicationReference(Guid communicationReference)
    {
        return this.IocContainer.Resolve<IFdtTransformerManager>().GetFdtCommunicationSchemaTransformer(communicationReference);
    }

    /// <summary>
    /// Forwards an FDT 3 abort to the FDT 1.0 side and then drops the context. A stale abort whose
    /// reference is no longer registered is ignored.
    /// </summary>
    private void InternalAbort(AbortMessage abortMessage)
    {
        this.fLogger?.LogInfo("InternalAbort");
        try
        {
            this.fLogger?.LogDataType3("abortMessage send to fdt 1.0:", abortMessage);

            var context = this.GetFdtCommunicationContext(abortMessage.CommunicationReference);
            if (context == null)
            {
                this.fLogger?.LogInfo("abortMessage does not belongs to valid communication context any more, returns.");
                return;
            }

            this.fLogger?.LogInfo("Communication context found. Communication reference: " + abortMessage.CommunicationReference.ToString("B"));
            // The message is written before the context is removed, so the FDT 1.0 side is told
            // while the handler is still known.
            context.WriteMessageToFdt1(GuidConverter.GuidToString(abortMessage.CommunicationReference));

            lock (this.fLock)
            {
                this.fCommunicationContexts.Remove(context);
            }
        }
        catch (Exception e)
        {
            this.fLogger?.LogException(e);
        }
        finally
        {
            this.fLogger?.LogInfo("InternalAbort exiting.");
        }
    }
    /// <summary>
    /// The id argument is replaced by the out value from the type-mapping update, so the GUID
    /// parsed from the XML is not what gets sent.
    /// </summary>
    private bool InternalTransactionRequest(string tRqXml, string dtmId, Guid id, CommunicationHandler schemaTransformer, TransactionRequest fdt3TransactionRequest)
    {
        try
        {
            fdt3TransactionRequest = schemaTransformer.UpdateTransactionRequestWithTypeMappingXml(tRqXml, fdt3TransactionRequest, out id);
        }
        catch (Exception e)
        {
            this.fLogger?.LogException(e);
            return false;
        }
        this.fLogger?.LogDataType3("InternalTransactionRequest to fdt 3.0: " + string.Format("DtmId = {0}", schemaTransformer.DtmId), fdt3TransactionRequest);

        try
        {
            // The FDT 3 call starts on a pool thread, so the FDT 1.0 caller gets true as soon as
            // the work is queued. Errors raised inside the worker are only logged.
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    // The NameInfoPair carries the caller's DTM id and handler to
                    // EndTransactionRequest through AsyncState, because no context lookup happens
                    // there.
                    this.fCommunication.BeginCommunicationRequest(new FdtList<TransactionRequest> { fdt3TransactionRequest }, id, null, this.EndTransactionRequest, new NameInfoPair(dtmId, schemaTransformer));
                }
                catch (Exception e)
                {
                    this.fLogger?.LogException(e);
                }
            });

            return true;
        }
        catch (Exception e)
        {
            this.fLogger?.LogException(e);
            return false;
        }
        finally
        {
            this.fLogger?.LogInfo("Jigfdt.Fdt100.IFdtCommunication.TransactionRequest call exiting.");
        }
    }

    /// <summary>
    /// Completes a communication request and forwards the first response to the handler stored in
    /// AsyncState.
    /// </summary>
    private void EndTransactionRequest(IAsyncResult asyncResult)
    {
        this.fLogger?.LogInfo("EndTransactionRequest");
        try
        {
            var korreleate = asyncResult.AsyncState as NameInfoPair;
            if (korreleate == null)
            {
                // This exception is not caught here; only the finally block's log line runs.
                throw new Fdt.FdtInvalidReferenceException("FdtCommunicationAdapter.EndTransactionRequest: asyncResult.AsyncState is null.");
            }

            var cmc = korreleate.GetInfo();
            TransactionResponse response = null;
            try
            {
                var responses = this.fCommunication.EndCommunicationRequest(asyncResult);
                // Only the first entry is used, matching the single-item list sent in
                // InternalTransactionRequest.
                response = responses[0];
            }
            catch (Exception e)
            {
                this.fLogger?.LogException(e);
            }

            // Still runs when EndCommunicationRequest failed, in which case the response passed on
            // is null.
            HandleTransactionResponseMessage(response, korreleate.GetName(), cmc);
        }
        finally
        {
            this.fLogger?.LogInfo("EndTransactionRequest finished.");
        }
    }

    private bool SubscribeSend(SubscribeRequest subscribeRequest, string dtmId, CommunicationHandler context)
    {
        this.fLogger?.LogDataType3("SubscribeSend to fdt 3.0: " + string.Format(" communication reference = {0}", subscribeRequest.CommunicationReference), subscribeRequest);
        try
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    // SubscriptionCallback receives later notifications for this subscription,
                    // while EndSubscribeSend receives the completion of the initialization itself.
                    this.fSubscription.BeginSubscriptionInitialization(subscribeRequest, null, this.SubscriptionCallback, this.EndSubscribeSend, new NameInfoPair(dtmId, context));
                }
                catch (Exception e)
                {
                    this.fLogger?.LogException(e);
                }
            });
            return true;
        }
        catch (Exception e)
        {
            this.fLogger?.LogException(e);
            return false;
        }
    }

    /// <summary>
    /// Unlike EndTransactionRequest, finds the handler by the response's communication reference,
    /// so notifications for a removed context are logged and dropped.
    /// </summary>
    private void SubscriptionCallback(TransactionResponse transactionResponse)
    {
        // A null response id is replaced by an empty string before lookup and forwarding.
        var id = transactionResponse.Id ?? string.Empty;
        var cmc = this.GetFdtCommunicationContext(transactionResponse.CommunicationReference);
        if (cmc == null)
        {
            this.fLogger?.LogInfo(string.Format("CommunicationContext not found in CommunicationPostProcessor.GetResponse() for corrId:{0} and id:{1}", transactionResponse.CommunicationReference, id));
            return;
        }

        this.HandleTransactionResponseMessage(transactionResponse, id, cmc);
    }

    private bool UnsubscribeSend(UnsubscribeRequest unsubscribeRequest, string dtmId, CommunicationHandler context)
    {
        this.fLogger?.LogDataType3("UnsubscribeSend to fdt 3.0: " + string.Format(" communication reference = {0}", unsubscribeRequest.CommunicationReference), unsubscribeRequest);
        try
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    // Termination passes no notification callback; only EndUnsubscribeSend
                    // receives the outcome, with the DTM id and context in the state object.
                    this.fSubscription.BeginSubscriptionTermination(unsubscribeRequest, null, this.EndUnsubscribeSend, new NameInfoPair(dtmId, context));
                }
                catch (Exception e)
                {
                    this.fLogger?.LogException(e);
                }
            });
            return true;
        }
        catch (Exception e)
        {
            this.fLogger?.LogException(e);
            return false;
        }
    }

    /// <summary>
    /// Copies and clears the context list under the lock, then works on the copy, so disconnects
    /// run without holding fLock.
    /// </summary>
    private void CommChannelContainerDisposed(ICommChannelContainer container)
    {
        List<CommunicationHandler> contexts;
        lock (this.fLock)
        {
            contexts = new List<CommunicationHandler>(this.fCommunicationContexts);
            this.fCommunicationContexts.Clear();
        }

        if (contexts.Count == 0)
        {
            return;
        }

        // Disconnecting is opt-in; the setting defaults to false, in which case the contexts are
        // only forgotten.
        if (Settings.GetSetting(SettingConstants.PerformDisconnectAndCloseConnectionOnContainerDispose, false))
        {
            this.DisconnectAndCloseActiveConnections(contexts, this.fCommunication);
        }
    }

    /// <summary>
    /// Disconnects each context synchronously by calling EndDisconnect right after BeginDisconnect.
    /// A failure on one context is logged and the loop moves on to the next.
    /// </summary>
    private void DisconnectAndCloseActiveConnections(List<CommunicationHandler> contexts, ICommunication communication)
    {
        this.fLogger?.LogInfo("DisonnectActiveConnections");
        foreach (var context in contexts)
        {
            try
            {
                var request = context.CreateDisconnect();
                this.fLogger?.LogInfo(string.Format("DisonnectActiveConnections: {0}", request.CommunicationReference));
                var asyncResult = communication.BeginDisconnect(request, null, null, null);
                communication.EndDisconnect(asyncResult);
            }
            catch (Exception e)
            {
                this.fLogger?.LogException(e);
            }
        }
        this.fLogger?.LogInfo("DisonnectActiveConnections finished.");
    }


    /// <summary>
    /// Negotiates protocols as the intersection of the DTM's required protocols, the container's
    /// protocols and the transformer manager's protocols. The result is null when the DTM declares
    /// no required protocols and the HART fallback does not apply.
    /// </summary>
    private IReadOnlyCollection<BusProtocol> GetSupportedProtocols(ICommChannelContainer commChannelContainer, Guid dtmId)
    {
        // only a negotiation between the FDT 1.0 and the related DTM is necessary ,
        // as the schemTransformer will previously manage its negotiation.
        var transformerSupportedProtocols = base.IocContainer.Resolve<IFdtTransformerManager>().SupportedProtocols;

        var requiredProtocols = this.IocContainer.Resolve<IDtmRuntimeProject>().RuntimeDtmList[dtmId].DTMTypeInfo.RequiredProtocols;
        var containerSupportedProtocols = commChannelContainer.SupportedProtocols;

        var dataTypeProtocols = requiredProtocols?.GetMatches(containerSupportedProtocols)?.GetMatches(transformerSupportedProtocols)?.ToList();

        //VE-14743: If DTM requires HART Basic, FSK will also be added to Supported Protocols list.
        //VE-14913: limited to Basic If DTM requires HART Basic, FSK will be added to Supported Protocols list.
        if (BaseAspects.HartBasicAndFskInteroperabilityEnabled)
        {
            if (dataTypeProtocols == null || !dataTypeProtocols.Any())
            {
                if (containerSupportedProtocols != null
                    && requiredProtocols != null
                    && containerSupportedProtocols.Any(x => x.IsHartFsk())
                    && requiredProtocols.Any(x => x.IsHartBasic()))
                {
                    // Fallback example: the container offers HART FSK, the DTM requires HART Basic
                    // and the intersection is empty, so the result becomes the container's FSK
                    // protocols rather than the HART Basic entry.
                    dataTypeProtocols = containerSupportedProtocols.Where(x => x.IsHartFsk()).ToList();
                }
            }
        }

        return dataTypeProtocols;
    }
    #endregion
    #endregion
}
