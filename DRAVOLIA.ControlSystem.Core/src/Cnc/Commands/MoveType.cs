/*
 * Kinds of tool motion: QuickMove, which is value 0 and the default, or Cut.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc.Commands {
    public enum MoveType {
        QuickMove,
        Cut
    }
}
