using bravelia.ASAP2;
using bravelia.Helpers;

namespace bravelia.VaMEditor
{
    /// <summary>
    /// The view that hosts the value editors: it holds the data file the edited values are
    /// written to and the measured values of arrays. The editors find it among their parents.
    /// </summary>
    public interface IDataProviderCtrl
    {
        IDataFile GetDataFile();
        /// <summary>The measured value of element arrayIndex of q, NaN when none is measured.</summary>
        double GetMeasurementValue(A2LMEASUREMENT q, ValueObjectFormat valueFormat, int scalarIndex, int arrayIndex);
    }
}
