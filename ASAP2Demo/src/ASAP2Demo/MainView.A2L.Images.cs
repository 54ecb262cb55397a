/*
 * Picks the icons shown for A2L nodes. Characteristics are chosen by CHAR_TYPE, references share
 * one icon, and every other node is looked up by A2LType in a static table, with an Unsupported
 * image for types it lacks. getImages appends an overlay for added or changed nodes. getSmallImage
 * and getOptionalValuesFor use only the base icon.
 */
using System.Collections.Generic;
using System.Drawing;
using bravelia.ASAP2;

namespace ASAP2Demo
{
    internal sealed partial class MainView
    {
        /// <summary>
        /// Built once and shared by every node. Several types map to one image: the four TYPEDEF
        /// kinds other than TYPEDEF_STRUCTURE, COMPU_TAB with both verbal tables, and
        /// MEMORY_SEGMENT with MEMORY_LAYOUT.
        /// </summary>
        private static readonly Dictionary<A2LType, Image> nodeImages = new Dictionary<A2LType, Image>
        {
            { A2LType.PROJECT, Properties.Resources.Project },
            { A2LType.HEADER, Properties.Resources.DocRevision },
            { A2LType.MODULE, Properties.Resources.Module },
            { A2LType.MOD_PAR, Properties.Resources.Parameter },
            { A2LType.MOD_COMMON, Properties.Resources.Default },
            { A2LType.MEASUREMENT, bravelia.VaMEditor.Properties.Resources.Measurement },
            { A2LType.AXIS_PTS, Properties.Resources.Array },
            { A2LType.COMPU_METHOD, Properties.Resources.CompuMethod },
            { A2LType.COMPU_TAB, Properties.Resources.CompuVTAB },
            { A2LType.COMPU_VTAB, Properties.Resources.CompuVTAB },
            { A2LType.COMPU_VTAB_RANGE, Properties.Resources.CompuVTAB },
            { A2LType.RECORD_LAYOUT, Properties.Resources.RecordLayout },
            { A2LType.FUNCTION, Properties.Resources.Function },
            { A2LType.GROUP, Properties.Resources.group },
            { A2LType.UNIT, Properties.Resources.Unit },
            { A2LType.TYPEDEF_AXIS, Properties.Resources.TypeDef },
            { A2LType.TYPEDEF_BLOB, Properties.Resources.TypeDef },
            { A2LType.TYPEDEF_CHARACTERISTIC, Properties.Resources.TypeDef },
            { A2LType.TYPEDEF_MEASUREMENT, Properties.Resources.TypeDef },
            { A2LType.TYPEDEF_STRUCTURE, Properties.Resources.Structure },
            { A2LType.INSTANCE, Properties.Resources.Object },
            { A2LType.BLOB, Properties.Resources.DataSource },
            { A2LType.TRANSFORMER, Properties.Resources.Transform },
            { A2LType.TRANSFORMER_IN_OBJECTS, Properties.Resources.TransformIn },
            { A2LType.TRANSFORMER_OUT_OBJECTS, Properties.Resources.TransformOut },
            { A2LType.FRAME, bravelia.VaMEditor.Properties.Resources.Frame },
            { A2LType.IF_DATA, Properties.Resources.IF_DATA },
            { A2LType.VARIANT_CODING, Properties.Resources.Variant },
            { A2LType.MEMORY_SEGMENT, Properties.Resources.Memory },
            { A2LType.MEMORY_LAYOUT, Properties.Resources.Memory },
            { A2LType.ANNOTATION, Properties.Resources.Annotation },
            { A2LType.ANNOTATION_TEXT, Properties.Resources.AnnotationText },
            { A2LType.CANAPE_ADDRESS_UPDATE, Properties.Resources.Synchronize },
        };

        /// <summary>
        /// The node's icon (characteristics by kind, references by the reference icon), then its
        /// change state.
        /// </summary>
        internal static Image[] getImages(A2LNODE node)
        {
            Image image;
            // Tested before the table because a characteristic's icon depends on its kind, not its
            // A2LType.
            if (node is A2LCHARACTERISTIC chr)
            {
                switch (chr.CharType)
                {
                    case CHAR_TYPE.ASCII: image = bravelia.VaMEditor.Properties.Resources.CharAscii; break;
                    case CHAR_TYPE.CURVE: image = bravelia.VaMEditor.Properties.Resources.CharCurve; break;
                    case CHAR_TYPE.MAP: image = bravelia.VaMEditor.Properties.Resources.CharMap; break;
                    case CHAR_TYPE.VAL_BLK: image = bravelia.VaMEditor.Properties.Resources.CharValueblock; break;
                    case CHAR_TYPE.VALUE: image = bravelia.VaMEditor.Properties.Resources.CharValue; break;
                    // CUBOID, CUBE_4, CUBE_5 and any kind not listed above all get the cuboid
                    // icon.
                    default: image = bravelia.VaMEditor.Properties.Resources.CharCuboid; break;
                }
            }
            else if (node is A2LREFERENCE)
                image = Properties.Resources.reference;
            else if (!nodeImages.TryGetValue(node.Type, out image))
                image = Properties.Resources.Unsupported;
            // The result has one or two entries, for example an added MEASUREMENT gives
            // Measurement followed by NodeAdded. Any other change state gives the icon alone.
            switch (node.ChangedType)
            {
                case A2LChangedType.Added: return new[] { image, Properties.Resources.NodeAdded };
                case A2LChangedType.Changed: return new[] { image, Properties.Resources.NodeChanged };
                default: return new[] { image };
            }
        }

        internal static Image getSmallImage(A2LNAMEDNODE node)
        {
            // Index 0 always exists, because every branch of getImages puts the base icon first.
            return getImages(node)[0];
        }

        /// <summary>
        /// The node's icon for the property grid's header.
        /// </summary>
        internal static object getOptionalValuesFor(A2LNODE node)
        {
            // Same base icon as getSmallImage, returned as object and accepting any A2LNODE.
            return getImages(node)[0];
        }
    }
}
