using System;
using System.ComponentModel;

namespace bravelia.ASAP2
{
    /// <summary>
    /// A2L block types, named after their ASAP2 keywords. The five TYPEDEF_* values follow each
    /// other (a block type filter takes TYPEDEF_AXIS and the four after it).
    /// </summary>
    public enum A2LType
    {
        UNKNOWN = 0,
        PROJECT,
        HEADER,
        MODULE,
        MOD_PAR,
        MOD_COMMON,
        MEASUREMENT,
        CHARACTERISTIC,
        AXIS_PTS,
        COMPU_METHOD,
        COMPU_TAB,
        COMPU_VTAB,
        COMPU_VTAB_RANGE,
        RECORD_LAYOUT,
        FUNCTION,
        GROUP,
        UNIT,
        TYPEDEF_AXIS,
        TYPEDEF_BLOB,
        TYPEDEF_CHARACTERISTIC,
        TYPEDEF_MEASUREMENT,
        TYPEDEF_STRUCTURE,
        INSTANCE,
        BLOB,
        TRANSFORMER,
        FRAME,
        IF_DATA,
        A2ML,
        VARIANT_CODING,
        MEMORY_SEGMENT,
        MEMORY_LAYOUT,
        AXIS_DESCR,
        ANNOTATION,
        ANNOTATION_TEXT,
        FORMULA,
        CALIBRATION_METHOD,
        CALIBRATION_HANDLE,
        DEF_CHARACTERISTIC,
        REF_CHARACTERISTIC,
        IN_MEASUREMENT,
        OUT_MEASUREMENT,
        LOC_MEASUREMENT,
        REF_MEASUREMENT,
        SUB_FUNCTION,
        SUB_GROUP,
        FUNCTION_LIST,
        REF_GROUP,
        MAP_LIST,
        VIRTUAL,
        VIRTUAL_CHARACTERISTIC,
        DEPENDENT_CHARACTERISTIC,
        BIT_OPERATION,
        FIX_AXIS_PAR_LIST,
        VAR_CRITERION,
        VAR_CHARACTERISTIC,
        VAR_ADDRESS,
        VAR_FORBIDDEN_COMB,
        USER_RIGHTS,
        STRUCTURE_COMPONENT,
        OVERWRITE,
        TRANSFORMER_IN_OBJECTS,
        TRANSFORMER_OUT_OBJECTS,
        CANAPE_ADDRESS_UPDATE,
    }

    /// <summary>
    /// How a node was changed since it was read.
    /// </summary>
    public enum A2LChangedType
    {
        None,
        Changed,
        Added,
        Removed,
    }

    /// <summary>
    /// Characteristic kinds (bit flags, so a filter can hold several).
    /// </summary>
    [Flags]
    public enum CHAR_TYPE
    {
        VALUE = 1,
        ASCII = 2,
        VAL_BLK = 4,
        CURVE = 8,
        MAP = 16,
        CUBOID = 32,
        CUBE_4 = 64,
        CUBE_5 = 128,
    }

    public enum CONVERSION_TYPE
    {
        IDENTICAL,
        FORM,
        LINEAR,
        RAT_FUNC,
        TAB_INTP,
        TAB_NOINTP,
        TAB_VERB,
    }

    public enum INDEX_MODE
    {
        ALTERNATE_CURVES,
        ALTERNATE_WITH_X,
        ALTERNATE_WITH_Y,
        COLUMN_DIR,
        ROW_DIR,
    }

    public enum ADDR_TYPE
    {
        DIRECT,
        PBYTE,
        PWORD,
        PLONG,
        PLONGLONG,
    }

    /// <summary>
    /// Order in which the writer puts the children of a module.
    /// </summary>
    public enum WriterSortMode
    {
        [Description("As read")]
        None,
        [Description("By name")]
        ByName,
        [Description("By type and name")]
        ByTypeAndName,
    }
}
