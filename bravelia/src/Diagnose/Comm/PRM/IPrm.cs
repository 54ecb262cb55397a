/*
 * Declares one parameterless execute operation that implementations carry out.
 */
namespace bravelia.Diagnose.Comm.PRM {
    public interface IPrm {
        void execute();
    }
}
