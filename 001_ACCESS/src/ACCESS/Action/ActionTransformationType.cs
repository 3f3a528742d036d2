/*
 * Selects which transform part an action changes: position, rotation, scale.
 */
namespace ACCESS.Action
{
    public enum ActionTransformationType
    {
        Position,
        Rotation,
        Scale,
    }
}
