namespace UXDivers.Mirimex.Animations;

/// <summary>
/// Something that can be run as an animation: on its own target, or on the element given.
/// </summary>
public interface IAnimatedAction
{
    Task Execute();

    /// <summary>
    /// Actions without a target of their own run as Execute().
    /// </summary>
    Task Execute(VisualElement target) => Execute();
}
