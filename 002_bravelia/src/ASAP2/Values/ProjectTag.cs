using System.Collections.Generic;

namespace bravelia.ASAP2
{
    /// <summary>
    /// What the program keeps with a loaded A2L project (A2LPROJECT.Tag): its data files. The
    /// connection to the ECU (Master, createXCPMaster) is added with the communication master.
    /// </summary>
    public partial class ProjectTag
    {
        /// <summary>The data files loaded for the project, in the order of their tabs.</summary>
        public readonly List<IDataFile> DataFiles = new List<IDataFile>();
    }
}
