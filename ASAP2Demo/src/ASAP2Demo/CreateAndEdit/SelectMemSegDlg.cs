/*
 * Shows where an object's absolute address falls among the module's memory segments and lets the
 * user pick a segment plus an offset. The constructor fills a sorted segment list and preselects
 * the segment that holds the given address, which fires the change handler. Each change recomputes
 * the absolute address, lists other A2L addresses near it as warnings and flags an offset beyond
 * the segment size. GetSelectedAddress combines the chosen segment start and the offset.
 */
#region Using-Direktiven

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using AppBase;
using bravelia.ASAP2;

#endregion

namespace ASAP2Demo.CreateAndEdit
{
    /// <summary>
    /// Dient zum Anzeigen des Speicheradresse eines 
    /// Tabellenobjektes oder Austauschobjektes
    /// </summary>
    internal sealed partial class SelectMemSegDlg : DialogForm
    {
        #region private fields
        /// <summary>
        /// Enthält a2l-Speicheradressen
        /// </summary>
        private readonly List<A2LADDRESS> addressList;
        /// <summary>
        /// a2l-Speicheradresse der Tabelle
        /// </summary>
        private readonly A2LADDRESS tableAddress;
        #endregion

        #region contructors
        /// <summary>
        /// Konstruktor mit versteckten Parameter
        /// </summary>
        private SelectMemSegDlg()
        {
            // This wires segCBox and addrNUD to OnAddressChanged, so the preselection at the end
            // of the public constructor already runs the overlap check.
            InitializeComponent();
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="modPar">a2l-MOD_PAR</param>
        /// <param name="address">Adresse Byte im Speicher</param>
        /// <param name="tableAddress">a2l-Speicheradresse der Tabelle</param>
        public SelectMemSegDlg(A2LMOD_PAR modPar, uint address, A2LADDRESS tableAddress)
            : this()
        {
            // Kept so DetectOverlappings does not report the table's own address as a conflict.
            this.tableAddress = tableAddress;
            this.Icon = System.Drawing.Icon.FromHandle(Properties.Resources.Memory.GetHicon());
            this.errorProvider.Icon = System.Drawing.Icon.FromHandle(AppBase.Properties.Resources.warning.GetHicon());
            // temporäre Referenz auf Vorhandene Speicheradressenliste
            this.addressList = modPar.Parent.getNodeList<A2LADDRESS>(false);
            // in Hex erlauben
            this.addrNUD.Maximum = new decimal(uint.MaxValue);
            // The first entry wraps no segment and is selected when no segment start lies at or
            // below the address.
            List<MemorySegmentItem> itemList = new List<MemorySegmentItem>() { new MemorySegmentItem() };
            List<A2LMEMORY_SEGMENT> l = modPar.getNodeList<A2LMEMORY_SEGMENT>(false);
            // Sorting by start address lets LastOrDefault pick the highest start not above the
            // address, e.g. starts 0x1000 and 0x8000 with address 0x8010 choose 0x8000.
            l.Sort((a, b) => a.Address.CompareTo(b.Address));
            foreach (var seg in l)
            {
                itemList.Add(new MemorySegmentItem(seg));
            }
            this.segCBox.Items.AddRange(itemList.ToArray());
            // Skip(1) leaves out the first entry, which wraps no segment.
            var itemSeg = itemList.Skip(1).LastOrDefault(k => address >= k.Address());

            if (itemSeg != null)
            {
                segCBox.SelectedItem = itemSeg;
                // Shows the offset inside the segment: 0x8010 - 0x8000 gives 0x10.
                addrNUD.Value = address - itemSeg.Address();
            }
            else
            {
                segCBox.SelectedIndex = 0;
                addrNUD.Value = address;
            }
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Adresse Byte im Speicher
        /// </summary>
        internal uint GetSelectedAddress()
        {
            // The segment start plus the offset gives the absolute byte address that the
            // constructor split apart.
            return ((MemorySegmentItem)segCBox.SelectedItem).Address() + (uint)addrNUD.Value;
        }
        #endregion

        #region methodes
        private void OnAddressChanged(object sender, EventArgs e)
        {
            this.DetectOverlappings();
            MemorySegmentItem item = (MemorySegmentItem)this.segCBox.SelectedItem;
            // The long cast avoids uint overflow; the error shows when the offset reaches the
            // size, e.g. size 0x100 with offset 0x100.
            if (item.Address() + (long)addrNUD.Value >= item.Address() + item.Size())
            {
                ShowError(addrNUD, Properties.Resources.strEditAdrExceeds);
            }
            else
            {
                errorProvider.Clear();
            }
        }

        /// <summary>
        /// Ermittelt a2l-Adressen, die sich mit der gewählten Adresse überschneiden
        /// </summary>
        private void DetectOverlappings()
        {
            // The absolute address is kept in a long so the sum cannot wrap.
            long value = ((MemorySegmentItem)segCBox.SelectedItem).Address();
            value += (long)addrNUD.Value;

            List<A2LADDRESS> overlappedAddresses = new List<A2LADDRESS>();
            // a2l-ADDRESSEN durchlaufen
            foreach (var a in addressList)
            {
                if (a == tableAddress) continue;
                // The range checked runs from the start to start + size + 1 inclusive, e.g. start
                // 0x2000 with size 4 matches values 0x2000 through 0x2005.
                var aEnd = a.Address + a.getMemorySize() + 1;
                if (value >= a.Address && value <= aEnd)
                {
                    overlappedAddresses.Add(a);
                }
            }
            if (overlappedAddresses.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in overlappedAddresses)
                {
                    sb.Append(string.Format("{0}, {1:X8}{2}",
                        item.Name, item.Address, Environment.NewLine));
                }
                // Drops the newline after the last entry so the read-only box ends on a name line.
                sb.Remove(sb.Length - Environment.NewLine.Length, Environment.NewLine.Length);
                warningsTBox.Text = sb.ToString();
            }
            else
            {
                warningsTBox.Text = string.Empty;
            }
            // The label shows the absolute address in hex for every selection, whether or not
            // overlaps were found.
            tableAddressLbl.Text = value.ToString("X");
        }

        /// <summary>
        /// Puts the warning icon to the left of the control with 4 pixels of spacing before setting
        /// the message.
        /// </summary>
        private void ShowError(Control sender, string errorMsg)
        {
            errorProvider.SetIconAlignment(sender, ErrorIconAlignment.MiddleLeft);
            errorProvider.SetIconPadding(sender, 4);
            errorProvider.SetError(sender, errorMsg);
        }
        #endregion

        #region private types
        private sealed partial class MemorySegmentItem
        {
            #region fields
            private readonly A2LMEMORY_SEGMENT a2l;
            #endregion

            #region constructor
            /// <summary>
            /// Konstruktor
            /// </summary>
            public MemorySegmentItem()
            {
            }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public MemorySegmentItem(A2LMEMORY_SEGMENT a2l)
            {
                this.a2l = a2l;
            }
            #endregion

            #region override
            /// <summary>
            /// The combo box shows this text: name, program type with underscores as spaces, start
            /// and size in hex, or a resource text for the entry without a segment.
            /// </summary>
            public override string ToString()
            {
                if (a2l != null)
                {
                    return String.Format("{0}, {1}, 0x{2:X}, (0x{3:X})",
                        a2l.Name, EnumDescConverter.GetDescription(a2l.PrgType).Replace('_', ' '), a2l.Address, a2l.Size);
                }
                else
                {
                    return Properties.Resources.strKeinSegmentVerfugbar;
                }
            }
            #endregion
        }
        #endregion
    }
}
