/// <summary>
/// A part of an animation clip AnimatorScript plays, from startTime to endTime.
/// </summary>
[System.Serializable]
public class AnimationKeys
{
    public float startTime;
    public float endTime;
}
