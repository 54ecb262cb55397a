/*
 * Presents one DAQ list paired with one event as a flat, mostly read-only row of properties. Every
 * getter reads straight from the two wrapped objects, and only Use writes back.
 */
using bravelia.ASAP2.XCP;

namespace ASAP2Demo.XCP
{
  public sealed class DAQToEvtMap
  {
    private A2LXCP_DAQ_LIST daqList;
    private A2LXCP_EVENT daqEvent;
    internal DAQToEvtMap(A2LXCP_DAQ_LIST daqList, A2LXCP_EVENT daqEvent)
    {
      this.daqList = daqList; this.daqEvent = daqEvent;
    }

    public ushort DaqNumber => this.daqList.DAQNo;

    /// <summary>
    /// The DAQ list numbers the row stands for (the master's lists are matched against it).
    /// </summary>
    public System.Collections.Generic.IList<ushort> DAQNoList => new[] { this.daqList.DAQNo };

    public string Type => this.daqList.DAQListType.ToString();

    public byte OdtCount => this.daqList.MaxODT;


    public byte ODTEntries => this.daqList.MaxODTEntries;


    public string EventName => this.daqEvent.NameShort;


    public ushort EventNo => this.daqEvent.Id;


    public string EventTC => A2LXCP_NODE.getCycleTime(this.daqEvent.TimeUnit, this.daqEvent.TimeCycle);

    public byte EventPrio => this.daqEvent.Priority;

    public byte EventMaxDAQ => this.daqEvent.MaxDAQList;

    public string EventDesc => this.daqEvent.NameLong;

    public string EventType => this.daqEvent.DAQListType.ToString();


    /// <summary>
    /// Writes straight through to the DAQ list's Active flag, so the change is shared by everything
    /// holding that list.
    /// </summary>
    public bool Use
    {
      get => this.daqList.Active;
      set => this.daqList.Active = value;
    }

    /// <summary>
    /// True unless EventFixed equals ushort.MaxValue.
    /// </summary>
    public bool FixedEvt => this.daqList.EventFixed!=ushort.MaxValue;

  }
}
