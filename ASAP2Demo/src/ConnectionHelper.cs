/*
 * Lets the user choose how to reach an ECU from the XCP transport descriptions and optional CCP
 * block of an A2L module, and can start a local ECU simulator first. SelectConnectionNode builds
 * one '|'-separated radio-dialog entry per usable connection. A parallel map records which CAN
 * provider belongs to each entry index, and the chosen index is turned back into an A2LNODE whose
 * Tag carries the transport object (CAN provider or opened serial port). Entries labelled "[sim]"
 * call simulateECU, which builds a command line and launches the simulator before the master side
 * is set up. For serial links, the simulator and the master each take a different COM port,
 * because queryComPort removes the port it returns from the shared list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.XCP;
using bravelia.Comm.XCP.SxI;
using bravelia.Comm.CAN;
using bravelia.Helpers;
using bravelia.Logging;

using AppBase;
using AppBase.TaskDialog;
using ASAP2Demo;
using Properties = ASAP2Demo.Properties;

static class ConnectionHelper
{
  static readonly ILog _log = LogManager.GetLogger(typeof(ConnectionHelper));

  #region intern
  /// <summary>
  /// Returns null when nothing can be offered, when the user cancels any dialog, when the simulator
  /// fails to start or when the COM port cannot be opened. pECUSim is set only when a simulator
  /// process was started.
  /// </summary>
  internal static A2LNODE SelectConnectionNode(MainView owner, A2LMODULE m, IList<A2LXCP_MEDIA> xcpConnections, A2LCCP_TP_BLOB a2lCCP_TP_BLOB, string strProjectFile, string strECUSimFile, out Process pECUSim, out string errmsg)
  {
    pECUSim = null;
    errmsg = null;

    if (a2lCCP_TP_BLOB == null && xcpConnections.Count == 0)
      return null;

    List<A2LXCP_MEDIA> availableConnections = new List<A2LXCP_MEDIA>();
    Dictionary<int, CANProviderConfiguration> canProvider = new Dictionary<int, CANProviderConfiguration>();
    // count grows with every entry added to availableConnections and then keeps counting CCP
    // entries. It is therefore always the dialog index of the next entry, and it serves as the key
    // into canProvider.
    int count = 0;
    // Simulator entries are offered only when the setting allows them and the project file is not
    // an .ELF file (compared case-insensitively).
    bool bAllowECUSimCon = Properties.Settings.Default.AllowSimulatorConnections && !Path.GetExtension(strProjectFile).Equals(".ELF", StringComparison.OrdinalIgnoreCase);
    IList<string> COMPorts = null;

    foreach (A2LXCP_MEDIA c in xcpConnections)
      switch (c)
      {
        case A2LXCP_ON_TCP_IP xcpOnTCP:
          availableConnections.Add(c);
          count++;
          if (bAllowECUSimCon)
          {
            // A copy of the same description becomes the simulator variant. The label loop decides
            // "[sim]" from StartLine == int.MaxValue.
            availableConnections.Add(new A2LXCP_ON_TCP_IP(xcpOnTCP));
            count++;
          }
          break;
        case A2LXCP_ON_UDP_IP xcpOnUDP:
          availableConnections.Add(c);
          count++;
          if (bAllowECUSimCon)
          {
            availableConnections.Add(new A2LXCP_ON_UDP_IP(xcpOnUDP));
            count++;
          }
          break;
        case A2LXCP_ON_SxI xcpOnSxI:
          // Serial needs at least one free COM port. The simulator copy needs a second port,
          // because the simulator and the master each take one.
          if ((COMPorts = bravelia.Helpers.Extensions.getAvailableCOMPorts(true)).Count > 0)
          {
            availableConnections.Add(c);
            count++;
            if (bAllowECUSimCon && COMPorts.Count > 1)
            {
              availableConnections.Add(new A2LXCP_ON_SxI(xcpOnSxI));
              count++;
            }
          }
          break;
        case A2LXCP_ON_CAN xcpOnCAN:
          // CAN is offered only with distinct command and response IDs or a broadcast ID other
          // than uint.MaxValue. One entry is added per activated provider, plus a simulator entry
          // when the provider allows it and broadcast ID use is off.
          if (xcpOnCAN.CANIDCmd != xcpOnCAN.CANIDResp || xcpOnCAN.CANIDBroadcast != uint.MaxValue)
          {
            foreach (CANProviderConfiguration can in Properties.Settings.Default.CANProviders)
              if (can.State == ProviderState.Activated)
              {
                canProvider[count++] = can;
                availableConnections.Add(c);
                if (can.AllowSimulator && bAllowECUSimCon && !UsesBroadcastId(xcpOnCAN))
                {
                  availableConnections.Add(new A2LXCP_ON_CAN(xcpOnCAN));
                  canProvider[count++] = can;
                }
              }
          }
          break;
      }

    if (availableConnections.Count == 0 && a2lCCP_TP_BLOB == null)
      return null;

    StringBuilder sb = new StringBuilder();

    // Entries are joined in list order, so dialog entry i is availableConnections[i]. CAN entries
    // also show the provider name from canProvider[i].
    for (int i = 0; i < availableConnections.Count; i++)
    {
      A2LXCP_MEDIA xcpM = availableConnections[i];
      string strProvider = string.Empty;
      if (xcpM is A2LXCP_ON_CAN)
        strProvider = string.Concat(" [", canProvider[i].UserName, "] ");
      sb.Append(string.Format("{0}{1} {2}|", xcpM, strProvider, xcpM.StartLine == int.MaxValue ? "[sim]" : string.Empty));
    }

    // CCP entries follow all XCP entries: one per activated provider plus an optional "[sim]"
    // variant, each keyed in canProvider by its dialog index.
    if (a2lCCP_TP_BLOB != null)
      foreach (CANProviderConfiguration can in Properties.Settings.Default.CANProviders)
        if (can.State == ProviderState.Activated)
        {
          canProvider[count++] = can;
          sb.Append(string.Format("CCP on {0} [{1}]|", a2lCCP_TP_BLOB, can.UserName));
          if (can.AllowSimulator && bAllowECUSimCon)
          {
            canProvider[count++] = can;
            sb.Append(string.Format("CCP on {0} [{1}] {2}|", a2lCCP_TP_BLOB, can.UserName, "[sim]"));
          }
        }

    if (sb.Length == 0)
      return null;

    string strECUName = string.Empty;
    if (!string.IsNullOrEmpty(m?.RefModPar?.ECU))
      strECUName = "for: " + m.RefModPar.ECU;

    // Drops the trailing '|' so that Split yields exactly one item per entry.
    sb.Remove(sb.Length - 1, 1);
    string s = sb.ToString();
    int selected = CommonTaskDialog.ShowRadioBox(owner, Properties.Resources.strConnectDlgTitle, 
      string.Format(Properties.Resources.strConnectDlgMain, strECUName), 
      availableConnections.Count > 1 ? Properties.Resources.strConnectDlgDesc : string.Empty, 
      string.Empty, bAllowECUSimCon ? Properties.Resources.strConnectDlgFooter : string.Empty, 
      AppBase.Properties.Resources.strDontAskAgain, s, eIcons.Information, eIcons.Warning, 0);
    // Ticking the dialog's "don't ask again" checkbox clears AskToConnectToECU.
    Properties.Settings.Default.AskToConnectToECU = !CommonTaskDialog.VerificationChecked;

    if (-1 == selected)
      return null;

    // Indexes past the XCP list are CCP entries, and all of them resolve to the same CCP block.
    // For example, with 2 XCP entries, selection 3 is the second CCP entry.
    A2LNODE a2lN = selected < availableConnections.Count ? (A2LNODE)availableConnections[selected] : a2lCCP_TP_BLOB;
    // Simulator mode is read back from the chosen label's text rather than from the node.
    bool bSPConSim = s.Split('|')[selected].EndsWith("[sim]");

    CANProviderConfiguration chosenProvider;
    // Every CAN or CCP index has an entry, so chosenProvider is set for those. Otherwise it stays null.
    if (canProvider.TryGetValue(selected, out chosenProvider))
    {
      a2lN.Tag = chosenProvider.Provider;

      // If the A2L gives a nonzero baudrate that differs from the provider's configured one, the
      // user is warned and the connection still proceeds.
      uint br = a2lN is A2LXCP_ON_CAN ? (a2lN as A2LXCP_ON_CAN).Baudrate : (a2lN as A2LCCP_TP_BLOB).Baudrate;

      if (br > 0 && (uint)chosenProvider.Configuration.Baudrate != br)
        MessageBox.Show(owner, string.Format(Properties.Resources.strChgBr, br), Application.ProductName,
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    // The simulator starts before the master side is prepared. If it cannot be started, the whole
    // selection is abandoned.
    if (bAllowECUSimCon && bSPConSim)
      if ((pECUSim = simulateECU(owner, a2lN, strProjectFile, strECUSimFile, chosenProvider, COMPorts)) == null)
        return null;

    if (a2lN is A2LXCP_ON_SxI)
    {
      string cp;
      // The master chooses from the ports left after the simulator may have taken one.
      if ((cp = queryComPort(owner, Properties.Resources.strXCPMaster, COMPorts)) == null)
        return null;

      SerialPortProvider sp = new SerialPortProvider(cp, a2lN as A2LXCP_ON_SxI, 
        Properties.Settings.Default.COMPortHandshake, 100);
      if (!sp.open())
      {
        MessageBox.Show(owner, string.Format(Properties.Resources.strFailedToConnectCOMPort, cp), Application.ProductName);
        return null;
      }
      a2lN.Tag = sp;
    }
    else if (a2lN is A2LXCP_ON_CAN xcpOnCAN && UsesBroadcastId(xcpOnCAN))
    {
      // With broadcast ID discovery, the scan dialog returns concrete CAN settings that replace
      // the node, so the provider Tag is set again on the new node.
      using (XcpCanScanDialog qsc = new XcpCanScanDialog(xcpOnCAN, chosenProvider.Provider))
      {
        if (DialogResult.OK != qsc.ShowDialog(owner))
          return null;

        a2lN = qsc.GetSelectedCanSettings();
        a2lN.Tag = chosenProvider.Provider;
      }
    }

    return a2lN;
  }

  /// <summary>
  /// Shows the ports as a radio list and removes the chosen one from comPorts, so a later call on
  /// the same list cannot return it again. Returns null on cancel.
  /// </summary>
  static string queryComPort(IWin32Window owner, string caption, IList<string> comPorts)
  {
    StringBuilder sb = new StringBuilder();

    foreach (string com in comPorts)
      sb.Append(com + "|");
    sb.Remove(sb.Length - 1, 1);

    int i = CommonTaskDialog.ShowRadioBox(owner, Application.ProductName, string.Format(Properties.Resources.strQueryCOMPortDlgTitle, caption), 
      string.Empty, string.Empty, string.Empty, string.Empty, sb.ToString(), eIcons.Information, eIcons.Information, 0);

    if (i >= 0)
    {
      string comPort = comPorts[i];
      comPorts.Remove(comPort);
      return comPort;
    }
    return null;
  }

  /// <summary>
  /// Returns the configured channel only for the two provider assemblies named here (compared
  /// lower-case); every other provider gets channel 1.
  /// </summary>
  static int getChannelForProvider(CANProviderConfiguration prvd)
  {
    string name = prvd.AssemblyName.ToLower();
    if (name == "vector" || name == "itedo080lite")
      return prvd.Configuration.Channel;

    return 1;
  }

  /// <summary>
  /// Builds the simulator command line and starts it. For example, project "p.a2l", no simulator
  /// file, provider "vector" on channel 2 gives "CAN:vector:2 \"p.a2l\"". Returns null if the
  /// port query is cancelled or no argument could be built.
  /// </summary>
  static Process simulateECU(MainView owner, A2LNODE a2lConnection, string strProjectFile, string strECUSimFile, CANProviderConfiguration prvd, IList<string> COMPorts)
  {
    // Maps the node type to the transport token that forms the first command-line field.
    string strCon = a2lConnection is A2LXCP_ON_SxI ? "SXI" : a2lConnection is A2LXCP_ON_CAN ? "CAN" : a2lConnection is A2LXCP_ON_TCP_IP ? "TCP" : a2lConnection is A2LXCP_ON_UDP_IP ? "UDP" : a2lConnection is A2LCCP_TP_BLOB ? "CCP" : "Unknown";
    // The simulator reads TYPE:target, then the project file and, if given, the simulator file.
    string strFmt = strECUSimFile == null ? "{0}:{1} \"{2}\"" : "{0}:{1} \"{2}\" \"{3}\"";

    string s = null;

    if (a2lConnection is A2LXCP_ON_CAN || a2lConnection is A2LCCP_TP_BLOB)
    {
      _log.Info(strCon + ": using prospective config of: " + strProjectFile + " [" + strECUSimFile + "]");
      // With no simulator file, string.Format ignores the surplus fourth argument.
      s = string.Format(strFmt, strCon, string.Format("{0}:{1}", 
        prvd.AssemblyName, getChannelForProvider(prvd)), strProjectFile, strECUSimFile);
    }
    else if (a2lConnection is A2LXCP_ON_ETHERNET xcpOnETH)
    {
      _log.InfoFormat("{0}: opening port {1} for: {2} [{3}]", strCon, xcpOnETH.Port, strProjectFile, strECUSimFile);
      // For Ethernet nodes the target is just the port number; for example, token UDP and port
      // 5555 give "UDP:5555 \"p.a2l\"".
      s = string.Format(strFmt, strCon, xcpOnETH.Port, strProjectFile, strECUSimFile);
    }
    else if (a2lConnection is A2LXCP_ON_SxI)
    {
      string cp;
      if ((cp = queryComPort(owner, Properties.Resources.strXCPSlave, COMPorts)) == null)
        return null;

      _log.InfoFormat("{0}: opening port {1} [{2}{3}] for: {4} [{5}]", strCon, cp, 
        Properties.Settings.Default.COMPortHandshake, Properties.Settings.Default.COMPortTimeout, strProjectFile, strECUSimFile);
      // The serial target packs the simulator's port, handshake and timeout settings as
      // port:handshake:timeout.
      string strAdd = string.Format("{0}:{1}:{2}", cp, Properties.Settings.Default.COMPortHandshake, Properties.Settings.Default.COMPortTimeout);
      s = string.Format(strFmt, strCon, strAdd, strProjectFile, strECUSimFile);
    }

    if (s != null)
    {
      // A null result from executeProcess makes the caller abandon the connection.
      return AppBase.Extensions.executeProcess(owner, AppState.ConfigFilePath, s, Properties.Settings.Default.ECUSimProcessMode);
    }

    return null;
  }

  internal static bool UsesBroadcastId(A2LXCP_ON_CAN xcpOnCAN)
  {
    // && binds tighter than ||, so an explicit broadcast request is enough on its own. A
    // configured broadcast ID counts only when the XCPUseBroadcastID setting is on.
    return xcpOnCAN.RequestIDsByBroadcast || xcpOnCAN.CANIDBroadcast != uint.MaxValue && Properties.Settings.Default.XCPUseBroadcastID;
  }
  #endregion
}
