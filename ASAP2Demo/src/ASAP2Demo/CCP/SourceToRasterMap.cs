/*
 * Exposes one CCP DAQ source and its event raster as display-ready properties, for example as the
 * row of a grid. The QP blob is looked up once when the object is built. Both it and the raster
 * may be null, and the properties then return an empty string or 0. Use writes through to the
 * source's Active flag, so toggling it changes the ASAP2 model directly.
 */
using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.Comm.CAN;

namespace ASAP2Demo.CCP
{
	public sealed class SourceToRasterMap
	{
		private readonly A2LCCP_SOURCE mSource;
		private readonly A2LCCP_QP_BLOB mSourceQP;
		private readonly A2LCCP_RASTER mSourceRaster;

		internal SourceToRasterMap(A2LCCP_SOURCE src, A2LCCP_RASTER raster)
		{
			this.mSource = src;
			// With false passed, a source without a QP blob is assumed to give null here, which
			// every property below handles.
			this.mSourceQP = src.getNode<A2LCCP_QP_BLOB>(false);
			this.mSourceRaster = raster;
		}

		public string Name
		{
			get
			{
				return this.mSource.NameLong;
			}
		}

		public ushort No
		{
			get
			{
				A2LCCP_QP_BLOB msourceQP = this.mSourceQP;
				// A missing blob gives 0, which cannot be told apart from a real DAQ list number
				// 0.
				return ((msourceQP != null) ? msourceQP.DAQNo : ((ushort)0));
			}
		}

		public string CANId
		{
			get
			{
				if (this.mSourceQP != null)
				{
					return CANProvider.toCANIDString((uint)this.mSourceQP.CANId);
				}
				return string.Empty;
			}
		}

		public string FirstPID
		{
			get
			{
				A2LCCP_QP_BLOB msourceQP = this.mSourceQP;
				string text = (msourceQP != null) ? msourceQP.FirstPID.ToString() : null;
				return (text ?? string.Empty);
			}
		}

		public string Length
		{
			get
			{
				A2LCCP_QP_BLOB msourceQP = this.mSourceQP;
				string text = (msourceQP != null) ? msourceQP.Length.ToString() : null;
				return (text ?? string.Empty);
			}
		}

		public string TC
		{
			get
			{
				return A2LCCP_NODE.getCycleTime(this.mSource.ScalingUnit, this.mSource.Rate);
			}
		}

		public string EvtChnNo
		{
			get
			{
				A2LCCP_RASTER msourceRaster = this.mSourceRaster;
				string text = (msourceRaster != null) ? msourceRaster.EvtChnNo.ToString() : null;
				return (text ?? string.Empty);
			}
		}

		public string EvtChnName
		{
			get
			{
				if (this.mSourceRaster == null)
				{
					return string.Empty;
				}

				// Falls back to the short name when the long name is null or empty, and may return
				// null if both are.
				if (string.IsNullOrEmpty(this.mSourceRaster.NameLong))
				{
					return this.mSourceRaster.NameShort;
				}
				return this.mSourceRaster.NameLong;
			}
		}

		public string EvtChnLong
		{
			get
			{
				// Unlike EvtChnName, this never falls back to the short name.
				return (this.mSourceRaster?.NameLong?.ToString() ?? string.Empty);
			}
		}

		public bool Use
		{
			get
			{
				return this.mSource.Active;
			}
			set
			{
				this.mSource.Active = value;
			}
		}
	}
}
