/*
 * Tables that drive block parsing: for each block keyword they give the number of fixed parameters
 * and which of them are numbers, and the set of optional keywords allowed in standard blocks.
 * createNode maps a keyword to its node class, and inside IF_DATA the interface name picks an XCP
 * or CCP factory instead. The counts and indexes agree with the default token strings of the
 * measurement, characteristic, axis point and axis description classes.
 */
using System;
using System.Collections.Generic;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.XCP;

namespace bravelia.ASAP2
{
    /// <summary>
    /// What the parser knows of the ASAP2 1.5-1.7 blocks: their fixed parameter counts, the
    /// optional keywords and the node class of each block.
    /// </summary>
    internal static class A2LKeywords
    {
        /// <summary>
        /// Fixed parameters of each block (blocks not listed hold parameters only).
        /// </summary>
        private static readonly Dictionary<string, int> FixedCounts = new Dictionary<string, int>
        {
            { "PROJECT", 2 }, { "HEADER", 1 }, { "MODULE", 2 }, { "MOD_PAR", 1 }, { "MOD_COMMON", 1 },
            { "MEASUREMENT", 8 }, { "CHARACTERISTIC", 9 }, { "AXIS_PTS", 10 }, { "AXIS_DESCR", 6 },
            { "COMPU_METHOD", 5 }, { "RECORD_LAYOUT", 1 }, { "FUNCTION", 2 }, { "GROUP", 2 },
            { "MEMORY_SEGMENT", 12 }, { "MEMORY_LAYOUT", 8 }, { "UNIT", 4 }, { "FORMULA", 1 },
            { "INSTANCE", 4 }, { "BLOB", 4 }, { "TRANSFORMER", 7 }, { "FRAME", 4 },
            { "TYPEDEF_MEASUREMENT", 8 }, { "TYPEDEF_CHARACTERISTIC", 8 }, { "TYPEDEF_AXIS", 9 },
            { "TYPEDEF_STRUCTURE", 3 }, { "TYPEDEF_BLOB", 3 }, { "STRUCTURE_COMPONENT", 3 },
            { "CALIBRATION_METHOD", 2 }, { "USER_RIGHTS", 1 }, { "OVERWRITE", 2 },
            { "VARIANT_CODING", 0 }, { "ANNOTATION", 0 }, { "BIT_OPERATION", 0 }, { "CALIBRATION_HANDLE", 0 },
        };

        /// <summary>
        /// Returns -1 for a keyword not in the table, which differs from the explicit 0 entries.
        /// </summary>
        internal static int getFixedCount(string keyword)
        {
            int count;
            return FixedCounts.TryGetValue(keyword, out count) ? count : -1;
        }

        /// <summary>
        /// The fixed parameters of each block that are numbers (addresses, sizes, limits).
        /// </summary>
        private static readonly Dictionary<string, int[]> NumberParameters = new Dictionary<string, int[]>
        {
            { "MEASUREMENT", new[] { 4, 5, 6, 7 } }, { "CHARACTERISTIC", new[] { 3, 5, 7, 8 } },
            { "AXIS_PTS", new[] { 2, 5, 7, 8, 9 } }, { "AXIS_DESCR", new[] { 3, 4, 5 } },
            { "MEMORY_SEGMENT", new[] { 5, 6, 7, 8, 9, 10, 11 } }, { "MEMORY_LAYOUT", new[] { 1, 2, 3, 4, 5, 6, 7 } },
            { "INSTANCE", new[] { 3 } }, { "BLOB", new[] { 2, 3 } }, { "FRAME", new[] { 2, 3 } },
            { "TYPEDEF_MEASUREMENT", new[] { 4, 5, 6, 7 } }, { "TYPEDEF_CHARACTERISTIC", new[] { 4, 6, 7 } },
            { "TYPEDEF_AXIS", new[] { 4, 6, 7, 8 } }, { "TYPEDEF_STRUCTURE", new[] { 2 } }, { "TYPEDEF_BLOB", new[] { 2 } },
            { "STRUCTURE_COMPONENT", new[] { 2 } },
        };

        internal static int[] getNumberParameters(string keyword)
        {
            int[] indexes;
            // An unknown keyword gets an empty array rather than null, so callers can loop over it
            // without a null check.
            return NumberParameters.TryGetValue(keyword, out indexes) ? indexes : new int[0];
        }

        /// <summary>
        /// The optional keywords of the standard blocks.
        /// </summary>
        internal static readonly HashSet<string> Std = new HashSet<string>(expand(
            "ADDR_EPK ALIGNMENT_BYTE ALIGNMENT_FLOAT16_IEEE ALIGNMENT_FLOAT32_IEEE ALIGNMENT_FLOAT64_IEEE ALIGNMENT_INT64 ALIGNMENT_LONG ALIGNMENT_WORD " +
            "ANNOTATION_LABEL ANNOTATION_ORIGIN ARRAY_SIZE ADDRESS_TYPE AXIS_PTS_REF AXIS_PTS_# AXIS_RESCALE_# BIT_MASK BYTE_ORDER " +
            "CALIBRATION_ACCESS CALIBRATION_HANDLE_TEXT COEFFS COEFFS_LINEAR COMPARISON_QUANTITY COMPU_TAB_REF CONSISTENT_EXCHANGE " +
            "CONVERSION CPU_TYPE CURVE_AXIS_REF CUSTOMER CUSTOMER_NO DATA_SIZE DEFAULT_VALUE DEFAULT_VALUE_NUMERIC DEPOSIT DISCRETE " +
            "DISPLAY_IDENTIFIER DIST_OP_# ECU ECU_ADDRESS ECU_ADDRESS_EXTENSION ECU_CALIBRATION_OFFSET ENCODING EPK ERROR_MASK " +
            "EXTENDED_LIMITS FIX_AXIS_PAR FIX_AXIS_PAR_DIST FIX_NO_AXIS_PTS_# FNC_VALUES FORMAT FORMULA_INV FRAME_MEASUREMENT " +
            "FUNCTION_VERSION GUARD_RAILS IDENTIFICATION LAYOUT LEFT_SHIFT LIMITS MATRIX_DIM MAX_GRAD MAX_REFRESH MODEL_LINK " +
            "MONOTONY NO_AXIS_PTS_# NO_OF_INTERFACES NO_RESCALE_# NUMBER OFFSET_# PHONE_NO PHYS_UNIT PROJECT_NO READ_ONLY " +
            "READ_WRITE REF_MEMORY_SEGMENT REF_UNIT RESERVED RIGHT_SHIFT RIP_ADDR_W RIP_ADDR_# ROOT SHIFT_OP_# SIGN_EXTEND " +
            "SI_EXPONENTS SRC_ADDR_# STATIC_ADDRESS_OFFSETS STATIC_RECORD_LAYOUT STATUS_STRING_REF STEP_SIZE SUPPLIER " +
            "SYMBOL_LINK SYMBOL_TYPE_LINK SYSTEM_CONSTANT UNIT_CONVERSION USER VAR_MEASUREMENT VAR_NAMING VAR_SELECTION_CHARACTERISTIC " +
            "VAR_SEPARATOR VERSION ASAP2_VERSION A2ML_VERSION"));

        /// <summary>
        /// "#" stands for the axes X, Y, Z, 4 and 5.
        /// </summary>
        internal static IEnumerable<string> expand(string words)
        {
            // Words are split on spaces, and the empty entries left by repeated spaces are
            // dropped.
            foreach (string word in words.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A word ending in "#" is emitted once per name in A2LRECORD_LAYOUT.AxisNames,
                // with the "#" replaced; for example, "AXIS_PTS_#" yields AXIS_PTS_ plus each axis
                // name.
                if (word.EndsWith("#", StringComparison.Ordinal))
                {
                    foreach (string axis in A2LRECORD_LAYOUT.AxisNames)
                        yield return word.Substring(0, word.Length - 1) + axis;
                }
                else
                    yield return word;
            }
        }

        /// <summary>
        /// The node class for a block; inside IF_DATA the interface (XCP or CCP) decides.
        /// </summary>
        internal static A2LNODE createNode(string keyword, A2LIF_DATA ifData)
        {
            if (ifData != null)
            {
                string name = ifData.InterfaceName;
                // Both the XCP and the XCPplus interface names use the XCP factory; a keyword that
                // factory does not know becomes a generic node.
                if (name == "XCP" || name == "XCPplus")
                    return A2LXCP_NODE.create(keyword) ?? new A2LNODE(keyword);
                if (name == "ASAP1B_CCP")
                    return A2LCCP_NODE.create(keyword) ?? new A2LNODE(keyword);
                // IF_DATA of any other interface is kept as generic nodes.
                return new A2LNODE(keyword);
            }
            switch (keyword)
            {
                case "PROJECT": return new A2LPROJECT();
                case "HEADER": return new A2LHEADER();
                case "MODULE": return new A2LMODULE();
                case "MOD_PAR": return new A2LMOD_PAR();
                case "MOD_COMMON": return new A2LMOD_COMMON();
                case "MEMORY_SEGMENT": return new A2LMEMORY_SEGMENT();
                case "MEASUREMENT": return new A2LMEASUREMENT();
                case "CHARACTERISTIC": return new A2LCHARACTERISTIC();
                case "AXIS_PTS": return new A2LAXIS_PTS();
                case "AXIS_DESCR": return new A2LAXIS_DESCR();
                case "COMPU_METHOD": return new A2LCOMPU_METHOD();
                case "COMPU_TAB": return new A2LCOMPU_TAB();
                case "COMPU_VTAB": return new A2LCOMPU_VTAB();
                case "COMPU_VTAB_RANGE": return new A2LCOMPU_VTAB_RANGE();
                case "RECORD_LAYOUT": return new A2LRECORD_LAYOUT();
                case "FUNCTION": return new A2LFUNCTION();
                case "GROUP": return new A2LGROUP();
                case "UNIT": return new A2LUNIT();
                case "INSTANCE": return new A2LINSTANCE();
                case "BLOB": return new A2LBLOB();
                case "TRANSFORMER": return new A2LTRANSFORMER();
                case "FRAME": return new A2LFRAME();
                case "IF_DATA": return new A2LIF_DATA();
                case "A2ML": return new A2LA2ML();
                case "VARIANT_CODING": return new A2LVARIANT_CODING();
                case "CANAPE_ADDRESS_UPDATE": return new A2LCANAPE_ADDRESS_UPDATE();
                case "ANNOTATION": return new A2LANNOTATION();
                case "ANNOTATION_TEXT": return new A2LANNOTATION_TEXT();
                case "DEF_CHARACTERISTIC": return new A2LDEF_CHARACTERISTIC();
                case "REF_CHARACTERISTIC": return new A2LREF_CHARACTERISTIC();
                case "IN_MEASUREMENT": return new A2LIN_MEASUREMENT();
                case "OUT_MEASUREMENT": return new A2LOUT_MEASUREMENT();
                case "LOC_MEASUREMENT": return new A2LLOC_MEASUREMENT();
                case "REF_MEASUREMENT": return new A2LREF_MEASUREMENT();
                case "SUB_FUNCTION": return new A2LSUB_FUNCTION();
                case "SUB_GROUP": return new A2LSUB_GROUP();
                case "FUNCTION_LIST": return new A2LFUNCTION_LIST();
                case "TYPEDEF_AXIS":
                case "TYPEDEF_BLOB":
                case "TYPEDEF_CHARACTERISTIC":
                case "TYPEDEF_MEASUREMENT":
                case "TYPEDEF_STRUCTURE":
                    // The five TYPEDEF blocks share one class; the node type is taken from the
                    // A2LType member with the keyword's name.
                    return new A2LTYPEDEF((A2LType)Enum.Parse(typeof(A2LType), keyword));
            }
            // Any other keyword gets a generic A2LNODE.
            return new A2LNODE(keyword);
        }
    }
}
