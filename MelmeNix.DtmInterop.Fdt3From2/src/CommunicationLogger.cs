/*
 * Appends a plain-text journal of connection, transaction and disconnection traffic to one file
 * per logger instance. The constructor picks a file name from the current time and a caller-given
 * prefix, and adds a counter when that name is already taken. Each Log method writes a begin
 * marker, the serialized payloads and an end marker through WriteSerializedEntry, WriteXmlEntry
 * and WriteLine. These open the file in append mode and close it after every write. Writes are
 * serialized by locking on the path string held in the readonly field. Payloads that fail to
 * serialize or to parse as XML are recorded as a message instead of being thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using MelmeNix.Runtime.Utilities;

/// <summary>
/// This class provides functionality to write all comminicated data to the file
/// system. The journal is not meant to be used in productive systems, but it
/// helps during development of bridging functionality between different FDT
/// releases. By means of this journal it is possible to find the cause of an
/// error quickly, without relying on assertions or breakpoints.
/// </summary>
[SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules",
    "SA1600:ElementsMustBeDocumented", Justification = "Self talking code or Not necessary for ILDASM Extention")]
internal sealed class CommunicationLogger
{
    /// <summary>
    /// Full path of the journal file; it is fixed after construction and also serves as the lock
    /// object for every write.
    /// </summary>
    private readonly string _learningChannelJournalFile;
    public CommunicationLogger(string journalDirectory, string journalFileNameExtension)
    {
        if (!System.IO.Directory.Exists(journalDirectory))
        {
            System.IO.Directory.CreateDirectory(journalDirectory);
        }

        DateTime now = DateTime.Now;
        // Fields are not zero-padded, so with prefix "Chan" a time of 9:05:07 yields a name ending
        // in "_9_5_7.txt".
        string fileName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}_{4}_{5}_{6}.txt", journalFileNameExtension, now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
        _learningChannelJournalFile = System.IO.Path.Combine(journalDirectory, fileName);
        // The time is read once, so every candidate shares the same stamp; the first collision
        // appends "_2", the next "_3", until an unused name is found.
        long counter = 2;
        while (File.Exists(_learningChannelJournalFile))
        {
            string additionalFileName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}.txt", journalFileNameExtension, now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, counter);
            _learningChannelJournalFile = System.IO.Path.Combine(journalDirectory, additionalFileName);
            counter++;
        }
    }

    public void LogConnectRequest(Fdt.Communication.ConnectRequest request)
    {
        WriteLine("BeginConnect.request");
        this.WriteSerializedEntry<Fdt.Communication.ConnectRequest>("ConnectRequest", request);
        WriteLine("End of BeginConnect.request");
    }

    public void LogConnectCancel()
    {
        WriteLine("CancelConnect.request");
        WriteLine("End of CancelConnect.request");
    }

    public void LogConnectResponse(Fdt.Communication.ConnectResponse response)
    {
        WriteLine("EndConnect.response");
        this.WriteSerializedEntry<Fdt.Communication.ConnectResponse>("ConnectResponse", response);
        WriteLine("End of EndConnect.response");
    }

    /// <summary>
    /// ddId is written before the null check, so it appears even when requests is null; in that
    /// case no end marker follows.
    /// </summary>
    public void LogCommunicationRequest(Fdt.FdtList<Fdt.Communication.TransactionRequest> requests, Guid ddId)
    {
        WriteLine("BeginCommunicate.request");
        WriteLine("BeginCommunicate.request. DeviceDtm ID: " + ddId);
        if (requests == null)
        {
            WriteLine("BeginCommunicate.request requests are null");
            return;
        }

        foreach (Fdt.Communication.TransactionRequest request in requests)
        {
            this.WriteSerializedEntry<Fdt.Communication.TransactionRequest>("TransactionRequest", request);
        }

        WriteLine("End of BeginCommunicate.request");
    }

    public void LogCommunicationCancel()
    {
        WriteLine("CancelCommunicate.request");
        WriteLine("End of CancelCommunicate.request");
    }

    public void LogCommunicationResponse(Fdt.FdtList<Fdt.Communication.TransactionResponse> response)
    {
        WriteLine("EndCommunicate.response");
        foreach (Fdt.Communication.TransactionResponse fdtTransactionResponse in response)
        {
            this.WriteSerializedEntry<Fdt.Communication.TransactionResponse>("TransactionResponse", fdtTransactionResponse);
        }

        WriteLine("End of EndCommunicate.response");
    }

    public void LogDisconnectRequest(Fdt.Communication.DisconnectRequest request)
    {
        WriteLine("BeginDisconnect.request");
        this.WriteSerializedEntry<Fdt.Communication.DisconnectRequest>("DisconnectRequest", request);
        WriteLine("End of BeginDisconnect.request");
    }

    public void LogDisconnectComplete()
    {
        WriteLine("EndDisconnect.response");
        WriteLine("End of EndDisconnect.response");
    }

    public void WriteSerializedEntry<T>(string header, Fdt.FdtDatatype<T> request)
    {
        if (string.IsNullOrEmpty(_learningChannelJournalFile))
        {
            return;
        }

        // Holds the lock across the whole entry so that header and payload from concurrent callers
        // don't interleave; the nested lock taken in WriteLine is on the same object and is
        // reentrant, so it does not block.
        lock (_learningChannelJournalFile)
        {
            if (request == null)
            {
                this.WriteLine(header);
                this.WriteLine("Request is null.");
                return;
            }

            try
            {
                // Any exception from serializing the payload to XML text is caught below and
                // recorded under the header rather than propagated.
                string requestToFile = DataContractHelper.Serialize(request);
                this.WriteXmlEntry(header, requestToFile);
            }
            catch (Exception exception)
            {
                this.WriteLine(header);
                this.WriteLine("Failed to serialize the request of type '" + exception.Message + "'.");
            }
        }
    }

    /// <summary>
    /// Takes no lock itself; WriteSerializedEntry calls it while holding the lock.
    /// </summary>
    public void WriteXmlEntry(string header, string content)
    {
        if (string.IsNullOrEmpty(_learningChannelJournalFile))
        {
            return;
        }

        // Append mode keeps earlier entries, and the finally block closes the writer so the file
        // is not left open between entries.
        var file = new StreamWriter(_learningChannelJournalFile, true);
        try
        {
            file.WriteLine(header);
            file.WriteLine();
            try
            {
                // Re-parses the XML only to indent it for reading; if the content is not
                // well-formed, the header is still written, followed by the parse error message.
                string formattedXml = XElement.Parse(content).ToString(SaveOptions.None);
                file.WriteLine(formattedXml);
                file.WriteLine();
                file.WriteLine();
            }
            catch (Exception exception)
            {
                file.WriteLine("Failed to parse the content to the file '" + exception.Message + "'.");
            }
        }
        finally
        {
            file.Close();
        }
    }

    /// <summary>
    /// Every line is followed by a blank line, so entries in the journal are separated by an empty
    /// line.
    /// </summary>
    public void WriteLine(string content)
    {
        if (string.IsNullOrEmpty(_learningChannelJournalFile))
        {
            return;
        }

        lock (_learningChannelJournalFile)
        {
            var file = new StreamWriter(_learningChannelJournalFile, true);
            try
            {
                file.WriteLine(content);
                file.WriteLine();
            }
            finally
            {
                file.Close();
            }
        }
    }

    /// <summary>
    /// Writes the exception and then each InnerException in turn, with name, message and stack
    /// trace where present, between start and end banners.
    /// </summary>
    public void LogException(Exception exception)
    {
        using (StreamWriter file = new StreamWriter(_learningChannelJournalFile, true))
        {
            lock (_learningChannelJournalFile)
            {
                try
                {
                    file.WriteLine("############### START OF EXCEPTION HANDLING ###############");
                    file.WriteLine();

                    file.WriteLine("Exception caught.");
                    while (exception != null)
                    {
                        file.WriteLine("Name: " + exception.GetType().Name);
                        file.WriteLine("Message:" + exception.Message);

                        if (!string.IsNullOrEmpty(exception.StackTrace))
                        {
                            file.WriteLine("StackTrace for: " + exception.Message);
                            file.WriteLine(exception.StackTrace);
                        }

                        // Moving to the inner exception ends the loop once the chain runs out; the
                        // "Inner Exception:" heading is written only when another level follows.
                        exception = exception.InnerException;
                        if (exception != null)
                        {
                            file.WriteLine();
                            file.WriteLine("Inner Exception:");
                        }
                    }

                    file.WriteLine();
                    file.WriteLine("### END OF EXCEPTION HANDLING ###");
                }
                finally
                {
                    file.Close();
                }
            }
        }
    }
}
