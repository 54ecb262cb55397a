using System.Globalization;
using bravelia.Helpers;

namespace bravelia.ASAP2
{
    /// <summary>
    /// The value of a characteristic: a number (VALUE), a text (ASCII), or an array of numbers
    /// with its axes (VAL_BLK, CURVE, MAP, CUBOID, CUBE_4, CUBE_5), physical or raw.
    /// </summary>
    public interface ICharValue
    {
        /// <summary>
        /// double (VALUE), string (ASCII), double[] (VAL_BLK, CURVE, CUBOID..), double[,] (MAP,
        /// indexed [x, y]).
        /// </summary>
        object Value { get; set; }
        /// <summary>Physical, or raw values (decimal, hex or binary display).</summary>
        ValueObjectFormat ValueFormat { get; }
        A2LCHARACTERISTIC Characteristic { get; }
        /// <summary>Raises a VALUE by steps raw units (within its limits) and writes it to dataFile.</summary>
        bool increment(IDataFile dataFile, int steps);
        /// <summary>Lowers a VALUE by steps raw units (within its limits) and writes it to dataFile.</summary>
        bool decrement(IDataFile dataFile, int steps);
        /// <summary>The values as tab separated text, one row a line (culture null: current).</summary>
        string toClipboardFormat(CultureInfo culture);
        /// <summary>Reads values from toClipboardFormat text and writes them to dataFile.</summary>
        bool pasteClipboardString(string text, IDataFile dataFile, CultureInfo culture);
    }
}
