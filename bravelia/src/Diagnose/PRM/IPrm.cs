/*
 * Declares a single step that runs through its parameterless execute method.
 */
namespace bravelia.Diagnose.PRM
{
    public interface IPrm
    {
        void execute();
    }
}
