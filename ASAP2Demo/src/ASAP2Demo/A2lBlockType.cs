using System;
using System.ComponentModel;
using bravelia.ASAP2;

/// <summary>
/// Object kinds the object locator filters by. The values are those of A2LType (the locator
/// compares them as numbers); Typedef stands for the five TYPEDEF_* kinds from TYPEDEF_AXIS on.
/// </summary>
public enum A2lBlockType
{
    [Description("All")]
    All = 0,
    [Description("Measurements")]
    Measurements = A2LType.MEASUREMENT,
    [Description("Characteristics")]
    Characteristics = A2LType.CHARACTERISTIC,
    [Description("Axis points")]
    AxisPts = A2LType.AXIS_PTS,
    [Description("Verbal tables")]
    CompuVTabs = A2LType.COMPU_VTAB,
    [Description("Verbal range tables")]
    CompuVTabRanges = A2LType.COMPU_VTAB_RANGE,
    [Description("Record layouts")]
    RecordLayouts = A2LType.RECORD_LAYOUT,
    [Description("Functions")]
    Functions = A2LType.FUNCTION,
    [Description("Groups")]
    Groups = A2LType.GROUP,
    [Description("Typedefs")]
    Typedef = A2LType.TYPEDEF_AXIS,
    [Description("Instances")]
    Instances = A2LType.INSTANCE,
    [Description("Blobs")]
    Blobs = A2LType.BLOB,
    [Description("Transformers")]
    Transformers = A2LType.TRANSFORMER,
    [Description("Frames")]
    Frames = A2LType.FRAME,
}

/// <summary>
/// Characteristic kinds the object locator shows; the bits are those of CHAR_TYPE.
/// </summary>
[Flags]
public enum DataKindFlags
{
    NONE = 0,
    VALUE = CHAR_TYPE.VALUE,
    ASCII = CHAR_TYPE.ASCII,
    VAL_BLK = CHAR_TYPE.VAL_BLK,
    CURVE = CHAR_TYPE.CURVE,
    MAP = CHAR_TYPE.MAP,
    CUBOID = CHAR_TYPE.CUBOID | CHAR_TYPE.CUBE_4 | CHAR_TYPE.CUBE_5,
    ALL = VALUE | ASCII | VAL_BLK | CURVE | MAP | CUBOID,
}
