/*
 * Edits the nominal and data bit timing of a CAN channel, plus either the FD clock or the Non ISO
 * flag. The constructor builds BitRate from the given configuration or from defaults, then sets
 * ranges, tooltips and visibility and loads BitRate into the controls. OnButtonClicked writes the
 * controls back into BitRate only for the OK button.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using AppBase;
using ASAP2Demo.Properties;

sealed partial class CanFdBitRateDialog : DialogForm
{
    private const ButtonsType OkButton = (ButtonsType)2;

    private string _protocol;

    public readonly bravelia.Comm.CAN.CANConfiguration.BitRateConfig BitRate;

    private CanFdBitRateDialog()
    {
        InitializeComponent();
        
        // Both bit-rate fields accept 1,000 to 20,000,000 and step by 1,000,000.
        m_iCntNominalBrp.Minimum = m_iCntDataBrp.Minimum = 1000;
		m_iCntNominalBrp.Maximum = m_iCntDataBrp.Maximum = 20000000;			
		m_iCntNominalBrp.Increment = m_iCntDataBrp.Increment = 1000000;

		// Segment and SJW fields are capped at 0xffff (65535).
		m_iCntNominalTSeg1.Maximum = m_iCntNominalTSeg2.Maximum =
		m_iCntNominalSjw.Maximum = m_iCntDataTSeg1.Maximum = m_iCntDataTSeg2.Maximum = m_iCntDataSjw.Maximum = 0xffff;

		m_lbCANFDClock.Items.AddRange(new object[] { 20, 40, 80 });
        // Index 1 preselects 40 MHz. The protocol-specific constructor may replace this with the
        // configured clock.
        m_lbCANFDClock.SelectedIndex = 1;
    }

    public CanFdBitRateDialog(string protocol, bravelia.Comm.CAN.CANConfiguration.BitRateConfig bitRate) : this()
    {
        // Lowercasing makes the protocol check case-insensitive, so "VCTP" counts as CAN FD. A
        // null protocol throws here.
        _protocol = protocol.ToLower();

        // With no configuration given, both phases default to a bit rate of 1,000,000 with TSeg1,
        // TSeg2 and SJW of 1, and a 40 MHz clock.
        if (bitRate == null)
        {
            BitRate = new bravelia.Comm.CAN.CANConfiguration.BitRateConfig() 
            {
                Clock = 40,
                Nominal = new bravelia.Comm.CAN.CANConfiguration.BitRatePar() { Brp = 1000000, TSeg1 = 1, TSeg2 = 1, Sjw = 1 },
                Data = new bravelia.Comm.CAN.CANConfiguration.BitRatePar() { Brp = 1000000, TSeg1 = 1, TSeg2 = 1, Sjw = 1 }
			};
        }
        else
            BitRate = new bravelia.Comm.CAN.CANConfiguration.BitRateConfig(bitRate);

		var s = string.Format(Resources.strTTCANFD_TS, 1);
		m_tpTips.SetToolTip(m_iCntNominalTSeg1, s);
		m_tpTips.SetToolTip(m_iCntDataTSeg1, s);

		s = string.Format(Resources.strTTCANFD_TS, 2);
		m_tpTips.SetToolTip(m_iCntNominalTSeg2, s);
		m_tpTips.SetToolTip(m_iCntDataTSeg2, s);

		m_tpTips.SetToolTip(m_iCntNominalSjw, Resources.strTTCANFD_SJW);
		m_tpTips.SetToolTip(m_iCntDataSjw, Resources.strTTCANFD_SJW);
		m_tpTips.SetToolTip(m_chNonISO, Resources.strTTCANFDNonISO);
		m_tpTips.SetToolTip(m_lbCANFDClock, Resources.strTTCANFDClock);

		// Only "vctp" shows the clock controls and hides Non ISO. Every other protocol shows Non
		// ISO and hides the clock.
		m_chNonISO.Visible = 
		(m_lbCANFDClock.Visible = label7.Visible = m_lbCANFDClock_l.Visible = IsCANFD) == false;
		if (IsCANFD)
			m_lbCANFDClock.SelectedItem = BitRate.Clock;

		if (IsCanFDNonIso)
			m_chNonISO.Checked = BitRate.NonISO;

		m_iCntNominalBrp.Value = BitRate.Nominal.Brp;
		m_iCntNominalTSeg1.Value = BitRate.Nominal.TSeg1;
		m_iCntNominalTSeg2.Value = BitRate.Nominal.TSeg2;
		m_iCntNominalSjw.Value = BitRate.Nominal.Sjw;
		
		m_iCntDataBrp.Value = BitRate.Data.Brp;
		m_iCntDataTSeg1.Value = BitRate.Data.TSeg1;
		m_iCntDataTSeg2.Value = BitRate.Data.TSeg2;
		m_iCntDataSjw.Value = BitRate.Data.Sjw;
	}

	private bool IsCANFD => _protocol == "vctp";

	private bool IsCanFDNonIso => _protocol != "vctp";

    private void OnButtonClicked(object sender, EventArgs e)
    {
		if ((ButtonsType)((Button)sender).Tag == OkButton)
        {
            // Hidden controls are skipped, so the clock or NonISO value that was not shown keeps
            // whatever BitRate held.
            if (m_lbCANFDClock.Visible)
                BitRate.Clock = (int)m_lbCANFDClock.SelectedItem;
			if (m_chNonISO.Visible)
				BitRate.NonISO = m_chNonISO.Checked;
			// The decimal values fit in int because every field's maximum is at most 20,000,000.
			BitRate.Nominal.Brp = (int)m_iCntNominalBrp.Value;
            BitRate.Nominal.TSeg1 = (int)m_iCntNominalTSeg1.Value;
            BitRate.Nominal.TSeg2 = (int)m_iCntNominalTSeg2.Value;
            BitRate.Nominal.Sjw   = (int)m_iCntNominalSjw.Value;

			BitRate.Data.Brp = (int)m_iCntDataBrp.Value;
			BitRate.Data.TSeg1 = (int)m_iCntDataTSeg1.Value;
			BitRate.Data.TSeg2 = (int)m_iCntDataTSeg2.Value;
			BitRate.Data.Sjw   = (int)m_iCntDataSjw.Value;
		}
    }
}
