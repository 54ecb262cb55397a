namespace bravelia.Comm.ECUSimulator;

#region Using Directives

using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

using bravelia.Comm.XCP;

using bravelia.Helpers;
using bravelia.ASAP2;
using bravelia.ASAP2.XCP;

#endregion
public partial class Program
{
	private delegate bool ConsoleCtrlHandler(CtrlSignal signal);

	private enum SimType
	{
		Unknown,
		XCP,
		CCP,
		UDS,
		UDS_DOIP,
	}

	public static partial class XCPSim
	{
		#region Response Methods
		public static bool respClearDAQList(byte[] cmdData, ushort ctr)
		{
			cmdData.convertToReference<CmdList>(out var cmd);
			if (swapEndianness)
				cmd.changeEndianness();

			if (xcpDaq.isDAQDynamic())
			{
				// With a dynamic DAQ setup, list numbers at or above MinDAQ are refused with a
				// configuration error.
				if (cmd.ListNo >= xcpDaq.MinDAQ)
					return sendError(CmdResult.ERR_DAQ_CONFIG);
			}

			// Clearing needs a list that has already been created; unknown numbers get
			// OUT_OF_RANGE.
			if (!(daqLists.FirstOrDefault(l => l.DAQNo == cmd.ListNo) is DAQListXCP))
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			// The reply goes out first and the lists are reset after it.
			bool ret = sendResponse();

			ResetDaqLists(true, false);

			return ret;
		}

		public static bool respAllocDAQ(byte[] cmdData, ushort ctr)
		{
			// Only valid for dynamic DAQ. Nothing is allocated here; the list object is created by
			// ALLOC_ODT.
			if (!xcpDaq.isDAQDynamic())
				return sendError(CmdResult.ERR_DAQ_CONFIG);

			cmdData.convertToReference<CmdAllocateDAQ>(out var cmd);
			if (swapEndianness)
				cmd.changeEndianness();

			return sendResponse();
		}

		public static bool respAllocODT(byte[] cmdData, ushort ctr)
		{
			if (!xcpDaq.isDAQDynamic())
				return sendError(CmdResult.ERR_DAQ_CONFIG);

			cmdData.convertToReference<CmdAllocateODT>(out var cmd);
			if (swapEndianness)
				cmd.changeEndianness();

			if (!xcpDaq.DAQAndEvtMap.TryGetValue(cmd.DAQListNo, out var lst))
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			// The ODT count may not exceed the MaxODT configured for this list.
			if (lst.DAQList.MaxODT < cmd.ODTCount)
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			var curDAQL = daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) as DAQListXCP;

			if (curDAQL is null)
			{
				var evt_no = lst.DAQList.DAQNo;
				var evt = lst.Evt;
				// A FirstPID of 0xFF is treated as unset and becomes 0.
				var first_pid = (byte)(lst.DAQList.FirstPID != 0xFF ? lst.DAQList.FirstPID : 0);
				curDAQL = new DAQListXCP(evt_no, evt, first_pid);
				// A CAN id registered for this list number wins. Otherwise the transport's
				// response id is used. Without either, the id stays as the constructor left it.
				if (daqListsByCanId.ContainsKey(curDAQL.DAQNo))
					curDAQL.CANId = daqListsByCanId[curDAQL.DAQNo].CANId;
				else if (xcpOnCan is not null)
					curDAQL.CANId = xcpOnCan.CANIDResp;

				daqLists.Add(curDAQL);
			}
			else
			{
				// Reallocating ODTs for an existing list discards its previous ODTs and their
				// entries.
				curDAQL.ODTDict.Clear();
			}

			// The third argument is true only for ODT 0.
			for (byte j = 0; j < cmd.ODTCount; j++)
				curDAQL.ODTDict[j] = new ODT(curDAQL, j, j == 0);

			return sendResponse();
		}

		public static bool respAllocODTEntry(byte[] cmdData, ushort ctr)
		{
			if (!xcpDaq.isDAQDynamic())
				return sendError(CmdResult.ERR_DAQ_CONFIG);

			cmdData.convertToReference<CmdAllocateODTEntry>(out var cmd);
			if (swapEndianness)
				cmd.changeEndianness();

			var curDAQL = daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) as DAQListXCP;

			if (curDAQL is null)
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			if (!curDAQL.ODTDict.TryGetValue(cmd.ODTNo, out var lodt))
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			// No entries are allocated. The ODT is only selected as the target for the following
			// WRITE_DAQ commands.
			currentOdt = lodt;

			return sendResponse();
		}

		public static bool respSetDAQPtr(byte[] cmdData, ushort ctr)
		{
			cmdData.convertToReference<CmdSetDAQPtr>(out var cmd);
			if (swapEndianness)
				cmd.changeEndianness();

			var curDAQL = daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) as DAQListXCP;

			if (curDAQL is null)
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			// A missing ODT is created on demand, but the list itself must already exist.
			if (!curDAQL.ODTDict.TryGetValue(cmd.ODTNo, out currentOdt))
				currentOdt =
				curDAQL.ODTDict[cmd.ODTNo] = new ODT(curDAQL, cmd.ODTNo, cmd.ODTNo == 0);

			return sendResponse();
		}
		public static bool respWriteDAQ(byte[] cmdData, ushort ctr)
		{
			cmdData.convertToReference<CmdWriteDAQ>(out var cmd);
			if (swapEndianness)
				cmd.changeEndianness();

			// SET_DAQ_PTR or ALLOC_ODT_ENTRY must have selected an ODT first.
			if (currentOdt is null)
				return sendError(CmdResult.ERR_DAQ_CONFIG);

			A2LMEASUREMENT measurement = FindMeasurement(cmd.Address, out int offset);
			if (measurement is null)
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			if (log.IsInfoEnabled)
				log.Info(Properties.Resources.I2015, cmd.Address, measurement.Name);

			int off = (int)(cmd.Address - offset - measurement.Address);
			currentOdt.addMeasurement(measurement, off, cmd.ElementSize, offset);

			return sendResponse();
		}

		public static bool respWriteDAQMultiple(byte[] cmdData, ushort ctr)
		{
			if (currentOdt is null)
				return sendError(CmdResult.ERR_DAQ_CONFIG);

			cmdData.convertToReference<CmdWriteDAQMultiple>(out var cmd);
			// Each record is 8 bytes after a 2-byte header, so 3 records need at least 26 bytes.
			if (cmd.RecordCount * 8 + 2 > cmdData.Length)
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			int i = 2;
			int ii = 0;
			while (ii++ < cmd.RecordCount)
			{
				var bitOffset = (sbyte)cmdData[i++];
				var elementSize = cmdData[i++];
				// The address is read in host order and then swapped if the peer uses the other
				// byte order.
				uint address = BitConverter.ToUInt32(cmdData, i);
				if (swapEndianness)
					address = address.changeEndianess();
				i += 4;
				var ext = (sbyte)cmdData[i++];     // address extension
				i++;        // not used

				A2LMEASUREMENT measurement = FindMeasurement(address, out int offset);

				if (measurement is null)
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				int off = (int)(address - measurement.Address);
				currentOdt.addMeasurement(measurement, off, elementSize, offset);

				if (log.IsInfoEnabled)
					log.Info(Properties.Resources.I2042, address, measurement.Name);
			}

			return sendResponse();
		}

		public static bool respGetDAQListMode(byte[] cmdData, ushort ctr)
		{
			cmdData.convertToReference<CmdList>(out var cmd);
			if (swapEndianness)
				cmd.changeEndianness();

			var lst = daqLists.FirstOrDefault(l => l.DAQNo == cmd.ListNo) as DAQListXCP;
			if (lst is null)
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			var resp = new RespGetDAQListMode
			{
				Mode = lst.Mode,
				EventChannelNo = lst.Evt.Id,
				Priority = lst.Evt.Priority
			};

			if (swapEndianness)
				resp.changeEndianness();

			return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, resp));
		}

		public static bool respSetDAQListMode(byte[] cmdData, ushort ctr)
		{
			cmdData.convertToReference<CmdSetDAQListMode>(out var cmd);
			if (swapEndianness)
				cmd.changeEndianness();

			if (!xcpDaq.DAQAndEvtMap.TryGetValue(cmd.DAQListNo, out var lst))
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			DAQListProperties prop = (DAQListProperties)lst.DAQList.DAQListType;
			if ((prop | DAQListProperties.SUPPORTED_DIRECTION_DAQ) == 0 && (prop | DAQListProperties.SUPPORTED_DIRECTION_STIM) == 0)
				return sendError(CmdResult.ERR_DAQ_CONFIG);

			if (!Events.TryGetValue(cmd.EventChannelNo, out var evt))
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			// The mode is stored only on a list that already exists; otherwise the command is
			// validated and acknowledged.
			if (daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) is DAQListXCP daql)
			{
				daql.Mode = cmd.Mode;
			}
			return sendResponse();
		}

		public static bool respStartStopDAQList(byte[] cmdData, ushort ctr)
		{
			cmdData.convertToReference<CmdStartStopDAQList>(out var cmd);
			if (swapEndianness)
				cmd.changeEndianness();

			var lst = daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) as DAQListXCP;
			if (lst is null)
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			// SELECT only marks the list. It is started or stopped later by START_STOP_SYNCH.
			lst.State = cmd.Mode;

			byte pid = 0;
			// The first PID is reported only for absolute identification; otherwise 0 is sent.
			if (xcpDaq.IDField == XCP_ID_FIELD_TYPE.ABSOLUTE)
				pid = daqLists.getFirstPID(lst);

			var ret = SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespStartStopDAQList(pid)));

			if (cmd.Mode != StartStopMode.SELECT)
				UpdateDaqActiveState();

			return ret;
		}

		public static bool respGetDAQClock(byte[] cmdData, ushort ctr)
		{
			var resp = new RespGetDAQClock(timestamp);

			if (swapEndianness)
				resp.changeEndianness();

			return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, resp));
		}

		public static bool respStartStopSynch(byte[] cmdData, ushort ctr)
		{
			cmdData.convertToReference<CmdStartStopSynch>(out var cmd);

			foreach (DAQListXCP _l in daqLists)
			{
				// STOP halts every list. Any other mode changes only selected lists: START starts
				// them and any other mode stops them. Lists that are not selected keep their
				// state.
				if (cmd.Mode == StartStopMode.STOP)
					_l.State = StartStopMode.STOP;
				else if (_l.State == StartStopMode.SELECT)
					_l.State = cmd.Mode == StartStopMode.START ? StartStopMode.START : StartStopMode.STOP;
			}

			bool ret = sendResponse();
			UpdateDaqActiveState();
			return ret;
		}

		public static bool respPGMProcessorInfo(byte[] cmdData, ushort ctr)
		{
			if (xcpPgm is not null)
			{
				ProgramProperties prop = 0;
				switch (xcpPgm.Mode)
				{
					case XCP_PGM_MODE.ABSOLUTE:
						prop |= ProgramProperties.ABSOLUTE; break;
					case XCP_PGM_MODE.FUNCTIONAL:
						prop |= ProgramProperties.FUNCTIONAL; break;
				}

				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespGetPGMProcessorInfo(prop, xcpPgm.MaxSectors)));
			}
			else
			{
				return sendError(CmdResult.ERR_CMD_UNKNOWN);
			}
		}

		public static bool respSectorInfo(byte[] cmdData, ushort ctr)
		{
			return sendError(CmdResult.ERR_CMD_UNKNOWN);
		}

		public static bool respProgram(byte[] cmdData, ushort ctr)
		{
			if (xcpPgm is not null)
			{
				return respDownload(cmdData, ctr);
			}
			return sendError(CmdResult.ERR_CMD_UNKNOWN);
		}

		public static bool respProgramMax(byte[] cmdData, ushort ctr)
		{
			if (xcpPgm is not null)
			{
				cmdData.convertToReference<CmdBase>(out var cmd);
				// Padding is reduced to either 2 or 0 bytes. With a 2-byte base, a 40-byte command
				// and padding 2 give 36 data bytes.
				int padding = XCPMasterBase.getPaddingSize(unusedCounter);   // same as in master!
				padding = padding > 1 ? 2 : 0;
				int size = cmdData.Length - commandBaseSize - padding;
				if (log.IsDebugEnabled)
					log.Debug(Properties.Resources.I2129, size, epkAddressBuffer[0]);
				// The address is advanced so the next PROGRAM_MAX continues right after this
				// block.
				epkAddressBuffer[0] += (uint)size;
				return sendResponse();
			}
			return sendError(CmdResult.ERR_CMD_UNKNOWN);
		}

		public static bool respProgramClear(byte[] cmdData, ushort ctr)
		{
			if (xcpPgm is not null)
			{
				return sendResponse();
			}
			return sendError(CmdResult.ERR_CMD_UNKNOWN);
		}

		public static bool respProgramFormat(byte[] cmdData, ushort ctr)
		{
			if (xcpPgm is not null)
			{
				return sendResponse();
			}
			return sendError(CmdResult.ERR_CMD_UNKNOWN);
		}

		public static bool respProgramPrepare(byte[] cmdData, ushort ctr)
		{
			if (xcpPgm is not null)
			{
				if (!isConnected)
					return sendError(CmdResult.ERR_SEQUENCE);

				return sendResponse();
			}
			return sendError(CmdResult.ERR_CMD_UNKNOWN);
		}

		public static bool respProgramReset(byte[] cmdData, ushort ctr)
		{
			// CMD_UNKNOWN means no programming section and doubles as "no error". RESET always
			// disconnects, but it answers SEQUENCE if there was no connection before.
			var error = CmdResult.ERR_CMD_UNKNOWN;
			if (xcpPgm is not null)
			{
				if (!isConnected)
					error = CmdResult.ERR_SEQUENCE;

				isConnected = false;
				if (error == CmdResult.ERR_CMD_UNKNOWN)
					return sendResponse();
			}
			return sendError(error);
		}

		public static bool respProgramStart(byte[] cmdData, ushort ctr)
		{
			if (xcpPgm is not null)
			{
				CommModeProgram prog = 0;
				if ((xcpPgm.CommModesSupported.CommMode & XCP.CommMode.Slave_Interleaved_Mode) > 0)
					prog |= CommModeProgram.Interlaved;
				if ((xcpPgm.CommModesSupported.CommMode & XCP.CommMode.Master_Block_Mode) > 0)
					prog |= CommModeProgram.Master;
				if ((xcpPgm.CommModesSupported.CommMode & XCP.CommMode.Slave_Block_Mode) > 0)
					prog |= CommModeProgram.Slave;
				// PREPARE, VERIFY and RESET require the connection set here.
				isConnected = true;
				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespProgramStart(prog, xcpPgm.MaxCTO, xcpPgm.CommModesSupported.MaxBS, xcpPgm.CommModesSupported.MinST, xcpPgm.CommModesSupported.QueueSize)));
			}
			return sendError(CmdResult.ERR_CMD_UNKNOWN);
		}

		public static bool respProgramVerify(byte[] cmdData, ushort ctr)
		{
			if (xcpPgm is not null)
			{
				if (!isConnected)
					return sendError(CmdResult.ERR_SEQUENCE);

				return sendResponse();
			}
			return sendError(CmdResult.ERR_CMD_UNKNOWN);
		}

		public static bool respUserCmd(byte[] cmdData, ushort ctr)
		{
			// At least the command byte and the sub-command byte are needed. The log shows the
			// sub-command and the payload length.
			if (cmdData.Length < 2)
				return sendError(CmdResult.ERR_OUT_OF_RANGE);

			if (log.IsDebugEnabled)
				log.Info(Properties.Resources.I2014, cmdData[1], cmdData.Length - 2);
			return sendResponse();
		}

		public static bool respTransportLayerCmd(byte[] cmdData, ushort ctr)
		{
			// Transport commands that are too short, mismatched or unknown get no reply at all.
			if (cmdData.Length < 2)
				return true;

			cmdData.convertToReference<CmdUserTransCmd>(out var cmd);
			switch ((XCPonCAN)cmd.SubCommand)
			{
				case XCPonCAN.GET_SLAVE_ID:
					// Bytes 2 to 4 must match the identification bytes; byte 5 selects the mode.
					if (cmdData.Length < 6 || cmdData[2] != idBytes[0] || cmdData[3] != idBytes[1] || cmdData[4] != idBytes[2])
						return true;
					var getSlaveIDMode = (GetSlaveIDMode)cmdData[5];
					System.Collections.Generic.List<byte> tmp;
					switch (getSlaveIDMode)
					{
						case GetSlaveIDMode.UPPER:
							tmp = new System.Collections.Generic.List<byte>(idBytes);
							break;
						case GetSlaveIDMode.LOWER:
							// LOWER answers with every identification byte bit-inverted.
							var lower = idBytes.ToArray();
							for (int i = 0; i < lower.Length; i++)
								lower[i] = (byte)~lower[i];
							tmp = new System.Collections.Generic.List<byte>(lower);
							break;
						default:
							return true;
					}
					// The command CAN id is always appended little-endian, whatever the host byte
					// order.
					var bytes = BitConverter.GetBytes(BitConverter.IsLittleEndian ? xcpOnCan.CANIDCmd : xcpOnCan.CANIDCmd.changeEndianess());
					tmp.AddRange(bytes);

					sendResponse(tmp.ToArray());
					break;
			}
			return true;
		}
		#endregion

		#region Service Methods

		static bool SendService(ServiceRequestCode src, string text)
		{
			var resp = new RespService(src);
			byte[] txt = null;
			if (src == ServiceRequestCode.DISPLAY_TEXT_REQUEST)
			{
				if (!string.IsNullOrEmpty(text))
				{
					// Encoding.ASCII turns characters outside ASCII into '?'.
					var lst = new List<byte>(Encoding.ASCII.GetBytes(text));
					// The text is cut to MaxDTO - 2 bytes, so MaxDTO 8 leaves 6 characters. Other
					// request codes carry no text.
					int max = protocolLayer.MaxDTO - 2;
					if (lst.Count > max)
						lst.RemoveRange(max, lst.Count - max);
					txt = lst.ToArray();
				}
			}
			return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, resp, txt));
		}
		#endregion

		#region Types

		internal delegate bool CommandHandler(byte[] cmdData, ushort ctr);

		/// <summary>
		/// Pairs a command handler with the resource type it belongs to.
		/// </summary>
		internal sealed class CommandEntry
		{
			internal CommandHandler Handler;
			internal ResourceType ResourceType;

			internal CommandEntry(CommandHandler handler, ResourceType resourceType = ResourceType.NONE)
			{
				Handler = handler;
				ResourceType = resourceType;
			}
		}
		#endregion
	}
}
