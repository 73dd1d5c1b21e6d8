/// <summary>
/// An object in the ending film that plays a named animation when its log comes up.
/// </summary>
public interface IEndingAnimation
{
    void AnimationOn(string AnimationName);
}
