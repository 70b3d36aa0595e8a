/*
 * Holds the catalogue matches from one channel's scan together with that channel's proxy, as one
 * entry of the list the scan results dialog receives.
 */
using MelmeNix.Runtime;
using System.Collections.Generic;

namespace MelmeNix.Application.Scanning
{
  public class MatchingResults
  {
    public MatchingResults( List<MatchingDeviceResult[]> queryResult, ICommChannelProxy proxy)
    {
      QueryResults = new List<MatchingDeviceResult[]>();
      QueryResults = queryResult;
      Proxy        = proxy;
    }

    public List<MatchingDeviceResult[]> QueryResults { get; private set ;}
    public ICommChannelProxy            Proxy { get; private set; }
  }
}
