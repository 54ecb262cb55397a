/*
 * Provides a tab page that hosts either an XCP data control or a CCP panel for one transport of an
 * A2L project. Each constructor sets the tab title from the transport's text and adds that single
 * control. GetCommMaster later reads the communication master back from that control.
 */
#region USING_DIRECTIVES

using System;
using System.Windows.Forms;

using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.XCP;
using ASAP2Demo.XCP;

#endregion

namespace ASAP2Demo
{
    #region TabVariant

    /// <summary>
    /// Class provides a TabPage for XCP and CCP variants
    /// </summary>
    internal sealed class A2lTabPage : TabPage
    {
        /// <summary>
        /// Builds an XCP tab around one XCP_MEDIA entry; simulated variants get the resource suffix
        /// appended to the title.
        /// </summary>
        internal A2lTabPage(
            ASAP2Demo.A2LView form1,
            A2LPROJECT project,
            A2LXCP_MEDIA xcpMedia,
            A2LXCP_PROTOCOL_LAYER protocolLayerX,
            A2LXCP_PAG pagProcessorX,
            A2LXCP_DAQ daqProcessorX,
            A2LXCP_PGM pgmProcessorX,
            A2LXCP_CHECKSUM checksumX,
            bool isVariant)
            : base(isVariant ? XName(xcpMedia.ToString()) + ASAP2Demo.Properties.Resources.strSimulated : XName(xcpMedia.ToString()))
        {
            XCPDataCtrl yen = new XCPDataCtrl(form1, this, project, xcpMedia, protocolLayerX, daqProcessorX, pgmProcessorX, checksumX);
            ImageIndex = 2;
            Controls.Add(yen);
        }

        /// <summary>
        /// Builds a CCP tab from the CCP transport-layer blob, with the same title and image rules
        /// as the XCP page.
        /// </summary>
        internal A2lTabPage(
            ASAP2Demo.A2LView form1,
            A2LPROJECT project,
            A2LCCP_TP_BLOB ccpTpBlob,
            bool isVariant)
            : base(isVariant ? XName(ccpTpBlob.ToString()) + ASAP2Demo.Properties.Resources.strSimulated : XName(ccpTpBlob.ToString()))
        {
            A2lCcpPanel yen = new A2lCcpPanel(form1, this, project, ccpTpBlob);
            ImageIndex = 2;
            Controls.Add(yen);
        }
        #region Accessor

        /// <summary>
        /// Method returns the communication master of this tab page
        /// </summary>
        /// <returns></returns>
        internal bravelia.Comm.CommMaster GetCommMaster()
        {
            // Controls[0] is the one control added by a constructor; any other control type in
            // that slot makes the cast below throw InvalidCastException.
            if(Controls[0] is XCPDataCtrl media)
                return media.GetMaster();
            else
                return ((A2lCcpPanel)Controls[0]).GetMaster();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Keeps the text before the first comma, e.g. "CAN, 500k" becomes "CAN"; text without a
        /// comma is returned whole.
        /// </summary>
        private static string XName(string name) => name.Split(new[] { ',' })[0];

        #endregion
    }
    #endregion

}
