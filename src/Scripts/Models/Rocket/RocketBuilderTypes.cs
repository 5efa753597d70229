namespace Assets.Scripts.Models.Rocket
{
    /// <summary>
    /// States in the order a part moves through them, from grayed out to installed.
    /// </summary>
    public enum RocketPartStatus
    {
        GrayedOut,  //initial status for all parts that does not have correct letter yet
        ReadyToAttachPrefix,//when it becomes clear that it is correct part indeed, part becomes ungrayed, and can accept prefix
        HasCorrectLetter,//when correct letter is attached
        ReadyToDrag, //correct part that is ready (when player finished previous one)
        IsDragging, // when player is dragging the part
        IsAnimating, // when part is placed into rocket and animated on double-tap, also, during reset animation
        Installed  //when part is finished being animation on ready event
    }

    /// <summary>
    /// Colour of the countdown as time runs low, from gray to red.
    /// </summary>
    public enum TimerState
    {
        Gray, Green, Orange, Red
    }
}
